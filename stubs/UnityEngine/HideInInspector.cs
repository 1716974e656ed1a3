// Stand-in for the Unity engine's HideInInspector attribute (headless): editor-only, no effect here.
using System;

namespace UnityEngine
{
	public class HideInInspector : Attribute
	{
	}
}
