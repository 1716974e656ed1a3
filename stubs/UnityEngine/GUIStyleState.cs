// Stand-in for the Unity engine's GUIStyleState (headless): keeps a style state's background and text colour.
using System;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; } = Color.black;
	}
}
