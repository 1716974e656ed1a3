// Stand-in for the Unity engine's Animation (headless): a legacy animation component holding no clips, so nothing plays.
using System;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public int GetClipCount()
		{
			return 0;
		}

		/// <summary>No clip of that name exists in the stand-in: false, as in the engine.</summary>
		public bool Play(string animation)
		{
			return false;
		}

		public void Rewind(string name)
		{
		}
	}
}
