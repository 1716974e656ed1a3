// Stand-in for the Unity engine's GUI (headless): immediate-mode controls; nothing is shown and no control is clicked.
using System;

namespace UnityEngine
{
	public class GUI
	{
		static GUISkin s_Skin;

		public static GUISkin skin
		{
			get
			{
				if (s_Skin == null) s_Skin = new GUISkin();
				return s_Skin;
			}
			set { s_Skin = value; }
		}

		public static void Box(Rect position, string text)
		{
		}

		/// <summary>Nobody clicks it headless: the value is returned unchanged.</summary>
		public static bool Toggle(Rect position, bool value, string text)
		{
			return value;
		}
	}
}
