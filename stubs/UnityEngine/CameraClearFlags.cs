// Stand-in for the Unity engine's CameraClearFlags enum (headless).

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}
}
