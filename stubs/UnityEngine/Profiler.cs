// Stand-in for the Unity engine's Profiler (headless): the memory the stand-in itself holds for an object's data.
using System;

namespace UnityEngine
{
	public class Profiler
	{
		/// <summary>Bytes of mesh channels or texture pixels kept by the stand-in; 0 for other objects.</summary>
		public static int GetRuntimeMemorySize(Object o)
		{
			Mesh mesh = o as Mesh;
			if (mesh != null) return mesh.ByteSize;
			Texture2D tex = o as Texture2D;
			if (tex != null) return tex.PixelCount * 16;
			return 0;
		}
	}
}
