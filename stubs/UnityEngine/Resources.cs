// Stand-in for the Unity engine's Resources (headless): text assets from Host.ResourcesRoot, blank placeholders for missing art, null for missing prefabs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Path-based asset loader that caches each result by path and type, ignoring case; text files
	/// are found by walking folders in FindPath, and LoadAll loads each text file under a folder
	/// through Load.
	/// </summary>
	public static class Resources
	{
		private static readonly string[] s_TextExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
		private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			path = path.Replace('\\', '/').Trim('/');
			string key = path + "|" + type.FullName;
			Object cached;
			if (s_Cache.TryGetValue(key, out cached) && cached)
			{
				return cached;
			}
			Object asset = null;
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = FindTextFile(path);
				if (file != null)
				{
					asset = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
				}
			}
			if ((object)asset == null)
			{
				asset = MakePlaceholder(type, path);
			}
			if ((object)asset != null)
			{
				s_Cache[key] = asset;
			}
			return asset;
		}

		// Missing art (texture, material, audio clip) is a blank asset named after its path; anything else is null.
		private static Object MakePlaceholder(Type zType, string zPath)
		{
			Type make = null;
			if (zType == typeof(Texture) || zType == typeof(Texture2D))
			{
				make = typeof(Texture2D);
			}
			else if ((typeof(Texture).IsAssignableFrom(zType) || typeof(Material).IsAssignableFrom(zType) || typeof(AudioClip).IsAssignableFrom(zType)) && !zType.IsAbstract)
			{
				make = zType;
			}
			if (make == null)
			{
				return null;
			}
			Object placeholder = (Object)Activator.CreateInstance(make, true);
			int slash = zPath.LastIndexOf('/');
			placeholder.name = slash >= 0 ? zPath.Substring(slash + 1) : zPath;
			return placeholder;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return (T[])LoadAll(path, typeof(T));
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			List<Object> found = new List<Object>();
			string dir = FindPath(path.Replace('\\', '/').Trim('/'), true);
			// Only text files are gathered, so any type TextAsset does not fit gives an empty
			// array, unlike the engine, which loads every asset of that type in the folder.
			if (dir != null && type.IsAssignableFrom(typeof(TextAsset)))
			{
				List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
				files.Sort(StringComparer.Ordinal);
				string root = Path.GetFullPath(Host.ResourcesRoot);
				foreach (string file in files)
				{
					if (Array.IndexOf(s_TextExtensions, Path.GetExtension(file).ToLowerInvariant()) < 0)
					{
						continue;
					}
					string rel = Path.GetRelativePath(root, file).Replace('\\', '/');
					rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
					Object asset = Load(rel, typeof(TextAsset));
					if ((object)asset != null)
					{
						found.Add(asset);
					}
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, Object> pair in s_Cache)
			{
				if (ReferenceEquals(pair.Value, assetToUnload))
				{
					keys.Add(pair.Key);
				}
			}
			foreach (string key in keys)
			{
				s_Cache.Remove(key);
			}
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Nothing is unloaded and the cache is untouched, unlike the engine, which frees
			// assets that nothing references.
			return new AsyncOperation();
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> found = new List<Object>(EngineLoop.CollectObjects(type, true));
			foreach (Object asset in s_Cache.Values)
			{
				if (type.IsInstanceOfType(asset) && !found.Contains(asset))
				{
					found.Add(asset);
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}

		internal static void Reset()
		{
			s_Cache.Clear();
		}

		private static string FindTextFile(string zPath)
		{
			foreach (string ext in s_TextExtensions)
			{
				string file = FindPath(zPath + ext, false);
				if (file != null)
				{
					return file;
				}
			}
			return null;
		}

		// A file or folder under the resources root; names match without regard to case, as in the engine.
		private static string FindPath(string zRelative, bool zDirectory)
		{
			string current = Host.ResourcesRoot;
			if (!Directory.Exists(current))
			{
				return null;
			}
			string[] parts = zRelative.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < parts.Length; i++)
			{
				bool last = i == parts.Length - 1;
				string exact = Path.Combine(current, parts[i]);
				bool wantDir = !last || zDirectory;
				if (wantDir ? Directory.Exists(exact) : File.Exists(exact))
				{
					current = exact;
					continue;
				}
				string match = null;
				foreach (string entry in wantDir ? Directory.GetDirectories(current) : Directory.GetFiles(current))
				{
					if (string.Equals(Path.GetFileName(entry), parts[i], StringComparison.OrdinalIgnoreCase))
					{
						match = entry;
						break;
					}
				}
				if (match == null)
				{
					return null;
				}
				current = match;
			}
			return current;
		}
	}
}
