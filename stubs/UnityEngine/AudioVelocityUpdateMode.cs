// Stand-in for the Unity engine's AudioVelocityUpdateMode enum (headless).

namespace UnityEngine
{
	public enum AudioVelocityUpdateMode
	{
		Auto = 0,
		Fixed = 1,
		Dynamic = 2
	}
}
