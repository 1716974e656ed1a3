// Stand-in for the Unity engine's Texture2D (headless): a real pixel array read and written by GetPixel/SetPixel; Apply uploads nothing.
using System;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color[] m_Pixels;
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
			m_Pixels = new Color[Math.Max(0, width * height)];
		}

		public TextureFormat format { get { return m_Format; } }
		public int mipmapCount { get { return m_MipmapCount; } }

		/// <summary>Coordinates outside the texture are clamped or wrapped by wrapMode.</summary>
		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat)
			{
				x = ((x % width) + width) % width;
				y = ((y % height) + height) % height;
			}
			else
			{
				x = Mathf.Clamp(x, 0, width - 1);
				y = Mathf.Clamp(y, 0, height - 1);
			}
			return y * width + x;
		}

		public Color GetPixel(int x, int y)
		{
			if (m_Pixels.Length == 0) return new Color(0f, 0f, 0f, 0f);
			return m_Pixels[Index(x, y)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (m_Pixels.Length == 0) return;
			m_Pixels[Index(x, y)] = color;
		}

		/// <summary>Nothing to upload in the stand-in.</summary>
		public void Apply()
		{
		}

		internal int PixelCount { get { return m_Pixels.Length; } }
	}
}
