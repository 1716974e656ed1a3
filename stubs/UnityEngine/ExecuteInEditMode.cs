// Stand-in for the Unity engine's ExecuteInEditMode attribute (headless): editor-only, no effect here.
using System;

namespace UnityEngine
{
	public class ExecuteInEditMode : Attribute
	{
	}
}
