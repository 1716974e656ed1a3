// Stand-in for the Unity engine's PhysicMaterialCombine enum (headless).

namespace UnityEngine
{
	public enum PhysicMaterialCombine
	{
		Average = 0,
		Multiply = 1,
		Minimum = 2,
		Maximum = 3
	}
}
