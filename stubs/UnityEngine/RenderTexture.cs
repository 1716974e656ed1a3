// Stand-in for the Unity engine's RenderTexture (headless): keeps its size, depth and cubemap flag; nothing renders into it.
using System;

namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public int depth { get; set; }
		public bool isCubemap { get; set; }
	}
}
