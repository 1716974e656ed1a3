// Stand-in for the Unity engine's UnityException (headless): thrown where the engine would throw.
using System;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException()
		{
		}

		public UnityException(string message) : base(message)
		{
		}
	}
}
