// Stand-in for the Prime31 plug-ins' debug helpers (headless stand-in): prints a result tree of dictionaries and lists.
using System.Collections;
using System.Text;
using UnityEngine;

namespace Prime31
{
	/// <summary>
	/// Logs an object as text indented two spaces per level: dictionaries in braces, non-string
	/// lists in brackets, other values by ToString.
	/// </summary>
	public static class Utils
	{
		public static void logObject(object zObject)
		{
			StringBuilder sb = new StringBuilder();
			Append(sb, zObject, 0);
			Debug.Log(sb.ToString());
		}

		private static void Append(StringBuilder zOut, object zValue, int zDepth)
		{
			IDictionary dict = zValue as IDictionary;
			if (dict != null)
			{
				zOut.Append("{");
				foreach (DictionaryEntry entry in dict)
				{
					zOut.Append('\n').Append(' ', (zDepth + 1) * 2).Append(entry.Key).Append(": ");
					Append(zOut, entry.Value, zDepth + 1);
				}
				zOut.Append('\n').Append(' ', zDepth * 2).Append("}");
				return;
			}
			IList list = zValue as IList;
			if (list != null && !(zValue is string))
			{
				zOut.Append("[");
				foreach (object item in list)
				{
					zOut.Append('\n').Append(' ', (zDepth + 1) * 2);
					Append(zOut, item, zDepth + 1);
				}
				zOut.Append('\n').Append(' ', zDepth * 2).Append("]");
				return;
			}
			zOut.Append(zValue == null ? "null" : zValue.ToString());
		}
	}
}
