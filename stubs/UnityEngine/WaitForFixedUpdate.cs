// Stand-in for the Unity engine's WaitForFixedUpdate (headless): a coroutine resumes after the next fixed step.
namespace UnityEngine
{
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
