// Stand-in for the Unity engine's TouchScreenKeyboard (headless): there is no on-screen keyboard; an opened one keeps its text.
using System;

namespace UnityEngine
{
	public class TouchScreenKeyboard
	{
		public string text { get; set; }

		public static TouchScreenKeyboard Open(string text)
		{
			TouchScreenKeyboard k = new TouchScreenKeyboard();
			k.text = text;
			return k;
		}
	}
}
