// Stand-in for the Unity engine's SerializeField attribute (headless): a non-public field Instantiate copies.
using System;

namespace UnityEngine
{
	public class SerializeField : Attribute
	{
	}
}
