// Stand-in for the Unity engine's ScriptableObject (headless): a data object that is no component.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public ScriptableObject()
		{
			EngineLoop.s_ScriptableObjects.Add(this);
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			EngineLoop.CallMessage(so, "Awake");
			EngineLoop.CallMessage(so, "OnEnable");
			return so;
		}
	}
}
