// Stand-in for the Unity engine's SendMessageOptions (headless): whether a message needs a receiver.
namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
