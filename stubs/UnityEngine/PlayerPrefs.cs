// Stand-in for the Unity engine's PlayerPrefs (headless): key/value preferences kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string FILE_NAME = "PlayerPrefs.txt";
		private static Dictionary<string, object> s_Values;
		private static string s_LoadedFrom;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
		}

		// One line a key: type letter (i/f/s), tab, key, tab, value; key and value escaped.
		private static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (s_Values != null && s_LoadedFrom == path)
				{
					return s_Values;
				}
				s_Values = new Dictionary<string, object>();
				s_LoadedFrom = path;
				if (File.Exists(path))
				{
					foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
					{
						string[] parts = line.Split('\t');
						if (parts.Length != 3)
						{
							continue;
						}
						string key = Unescape(parts[1]);
						string raw = Unescape(parts[2]);
						switch (parts[0])
						{
							case "i": s_Values[key] = int.Parse(raw, CultureInfo.InvariantCulture); break;
							case "f": s_Values[key] = float.Parse(raw, CultureInfo.InvariantCulture); break;
							default: s_Values[key] = raw; break;
						}
					}
				}
				return s_Values;
			}
		}

		private static string Escape(string zText)
		{
			return zText.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string zText)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < zText.Length; i++)
			{
				char c = zText[i];
				if (c == '\\' && i + 1 < zText.Length)
				{
					char n = zText[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		private static void Set(string zKey, object zValue)
		{
			Values[zKey] = zValue;
			Save();
		}

		private static T Get<T>(string zKey, T zDefault)
		{
			object v;
			return Values.TryGetValue(zKey, out v) && v is T ? (T)v : zDefault;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
			{
				Save();
			}
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string raw = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(raw)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}
	}
}
