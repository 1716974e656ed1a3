// Stand-in for the Unity engine's AnimatorStateInfo (headless): the state an Animator layer is in, by name.
using System;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string m_Name;

		public bool IsName(string name)
		{
			return m_Name != null && m_Name == name;
		}
	}
}
