// Stand-in for the Unity engine's AnisotropicFiltering enum (headless).

namespace UnityEngine
{
	public enum AnisotropicFiltering
	{
		Disable = 0,
		Enable = 1,
		ForceEnable = 2
	}
}
