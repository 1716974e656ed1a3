// Stand-in for the Unity engine's AsyncOperation (headless): scene loads and unloads finish at once.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone
		{
			get { return true; }
		}
	}
}
