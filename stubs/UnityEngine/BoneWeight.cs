// Stand-in for the Unity engine's BoneWeight (headless): one vertex's skinning weights; the stand-in skins nothing.
using System;

namespace UnityEngine
{
	public struct BoneWeight
	{
		public float weight0;
		public float weight1;
		public float weight2;
		public float weight3;
		public int boneIndex0;
		public int boneIndex1;
		public int boneIndex2;
		public int boneIndex3;
	}
}
