// Stand-in for the Unity engine's Texture (headless): keeps its size and wrap mode; nothing is uploaded or drawn.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		public Texture()
		{
		}

		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}
}
