// Stand-in for the Unity engine's Shader (headless): a named shader; global keywords and values are kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly HashSet<string> s_Keywords = new HashSet<string>();
		static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();

		public Shader()
		{
		}

		/// <summary>Every shader name is taken to exist in the stand-in: a shader of that name.</summary>
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}

		public static void EnableKeyword(string keyword) { s_Keywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { s_Keywords.Remove(keyword); }

		public static void SetGlobalColor(string propertyName, Color color) { s_Globals[propertyName] = color; }
		public static void SetGlobalFloat(string propertyName, float value) { s_Globals[propertyName] = value; }
		public static void SetGlobalTexture(string propertyName, Texture tex) { s_Globals[propertyName] = tex; }
		public static void SetGlobalVector(string propertyName, Vector4 vec) { s_Globals[propertyName] = vec; }
	}
}
