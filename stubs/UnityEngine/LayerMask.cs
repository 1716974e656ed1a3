// Stand-in for the Unity engine's LayerMask (headless): a layer bit mask; only the engine's built-in layers have names.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		int m_Mask;

		/// <summary>The layers every project has; the project's own layer names live in its settings, which this build has not.</summary>
		static readonly string[] s_BuiltinNames = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		/// <summary>The layer index of a name, or -1 when no layer has that name.</summary>
		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < s_BuiltinNames.Length; i++)
			{
				if (s_BuiltinNames[i] != null && s_BuiltinNames[i] == layerName) return i;
			}
			return -1;
		}
	}
}
