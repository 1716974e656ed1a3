// Stand-in for the Unity engine's AsyncOperation (headless): scene loads and unloads finish at once.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done = true;

		public bool isDone
		{
			get { return m_Done; }
		}

		public float progress
		{
			get { return m_Done ? 1f : 0f; }
		}

		public bool allowSceneActivation { get; set; } = true;
	}
}
