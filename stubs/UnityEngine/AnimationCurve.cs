// Stand-in for the Unity engine's AnimationCurve (headless): its keys, sorted by time.
using System;

namespace UnityEngine
{
	public class AnimationCurve
	{
		Keyframe[] m_Keys = new Keyframe[0];

		/// <summary>A copy of the keys; setting stores a copy sorted by time.</summary>
		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Keys.Clone(); }
			set
			{
				Keyframe[] copy = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
				m_Keys = copy;
			}
		}
	}
}
