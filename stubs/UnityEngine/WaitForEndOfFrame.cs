// Stand-in for the Unity engine's WaitForEndOfFrame (headless): a coroutine resumes at the end of the frame.
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
