// Stand-in for the Unity engine's KeyCode (headless): the key codes the game names, with the engine's numbering.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}
}
