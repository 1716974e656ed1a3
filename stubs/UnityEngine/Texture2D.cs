// Stand-in for the Unity engine's Texture2D (headless): keeps its size, format and mipmap count; no pixels are kept and Apply uploads nothing.
using System;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		TextureFormat m_Format;
		int m_MipmapCount;

		/// <summary>A blank placeholder (what a missing image loads as).</summary>
		public Texture2D() : this(1, 1)
		{
		}

		/// <summary>ARGB32 with a full mipmap chain, as in the engine.</summary>
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_Format = TextureFormat.ARGB32;
			m_MipmapCount = 1;
			int size = Math.Max(width, height);
			while (size > 1)
			{
				size >>= 1;
				m_MipmapCount++;
			}
		}

		public TextureFormat format { get { return m_Format; } }
		public int mipmapCount { get { return m_MipmapCount; } }

		/// <summary>No pixels are kept: nothing reads them back.</summary>
		public void SetPixel(int x, int y, Color color)
		{
		}

		/// <summary>Nothing to upload in the stand-in.</summary>
		public void Apply()
		{
		}

		internal int PixelCount { get { return Math.Max(0, width * height); } }
	}
}
