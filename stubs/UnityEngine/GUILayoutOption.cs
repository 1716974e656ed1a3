// Stand-in for the Unity engine's GUILayoutOption (headless): one layout hint for an immediate-mode GUI element.
using System;

namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal readonly string m_Kind;
		internal readonly object m_Value;

		internal GUILayoutOption(string kind, object value)
		{
			m_Kind = kind;
			m_Value = value;
		}
	}
}
