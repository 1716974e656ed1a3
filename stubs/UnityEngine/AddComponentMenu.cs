// Stand-in for the Unity engine's AddComponentMenu attribute (headless): editor-only, no effect here.
using System;

namespace UnityEngine
{
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
