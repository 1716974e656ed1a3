// Stand-in for the Unity engine's GUIStyle (headless): keeps the look settings of an immediate-mode GUI element.
using System;

namespace UnityEngine
{
	public class GUIStyle
	{
		public GUIStyle()
		{
		}

		/// <summary>A copy of another style.</summary>
		public GUIStyle(GUIStyle other)
		{
			fixedWidth = other.fixedWidth;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			normal = new GUIStyleState();
			normal.background = other.normal.background;
			normal.textColor = other.normal.textColor;
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
		}

		public float fixedWidth { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public RectOffset padding { get; set; } = new RectOffset();
	}
}
