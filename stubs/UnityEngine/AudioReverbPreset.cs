// Stand-in for the Unity engine's AudioReverbPreset enum (headless).

namespace UnityEngine
{
	public enum AudioReverbPreset
	{
		Off = 0,
		Room = 3,
		Hangar = 11,
		Alley = 15
	}
}
