// Stand-in for the Unity engine's TextAlignment enum (headless).

namespace UnityEngine
{
	public enum TextAlignment
	{
		Left = 0,
		Center = 1,
		Right = 2
	}
}
