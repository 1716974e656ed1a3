// Stand-in for NGUI's Localization (headless, with this game's AddLocalisation): per-language key → text tables; a missing key answers itself.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	// language code → (key → text)
	static Dictionary<string, Dictionary<string, string>> s_tables = new Dictionary<string, Dictionary<string, string>>();
	static string s_language = "en-GB";
	static bool s_loaded = false;

	/// <summary>
	/// The language Get answers in. Setting another one tells every UI root to re-localise (OnLocalize).
	/// </summary>
	public static string language
	{
		get
		{
			return s_language;
		}
		set
		{
			if (s_language == value)
			{
				return;
			}
			s_language = value;
			UIRoot.Broadcast("OnLocalize");
		}
	}

	/// <summary>
	/// The text of the key in the current language, or the key itself when there is none.
	/// </summary>
	public static string Get(string zKey)
	{
		if (zKey == null)
		{
			return null;
		}
		LoadOnce();
		Dictionary<string, string> table;
		string text;
		if (s_language != null && s_tables.TryGetValue(s_language, out table) && table.TryGetValue(zKey, out text))
		{
			return text;
		}
		return zKey;
	}

	/// <summary>
	/// This game's addition: adds or replaces the text of a key for one language (remote-config strings).
	/// </summary>
	public static void AddLocalisation(string zLanguage, string zKey, string zText)
	{
		if (zLanguage == null || zKey == null)
		{
			return;
		}
		LoadOnce();
		Dictionary<string, string> table;
		if (!s_tables.TryGetValue(zLanguage, out table))
		{
			table = new Dictionary<string, string>();
			s_tables[zLanguage] = table;
		}
		table[zKey] = zText;
	}

	/// <summary>
	/// Reads the Resources text asset "Localization" once, when there is one: a CSV whose first row is
	/// "KEY,<language>,<language>…" and each further row a key and its texts.
	/// </summary>
	static void LoadOnce()
	{
		if (s_loaded)
		{
			return;
		}
		s_loaded = true;
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null || string.IsNullOrEmpty(asset.text))
		{
			return;
		}
		List<List<string>> rows = ParseCsv(asset.text);
		if (rows.Count == 0)
		{
			return;
		}
		List<string> header = rows[0];
		for (int r = 1; r < rows.Count; r++)
		{
			List<string> row = rows[r];
			if (row.Count == 0 || string.IsNullOrEmpty(row[0]))
			{
				continue;
			}
			for (int c = 1; c < header.Count && c < row.Count; c++)
			{
				Dictionary<string, string> table;
				if (!s_tables.TryGetValue(header[c], out table))
				{
					table = new Dictionary<string, string>();
					s_tables[header[c]] = table;
				}
				if (!table.ContainsKey(row[0]))
				{
					table[row[0]] = row[c];
				}
			}
		}
	}

	static List<List<string>> ParseCsv(string zText)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		System.Text.StringBuilder field = new System.Text.StringBuilder();
		bool quoted = false;
		for (int i = 0; i < zText.Length; i++)
		{
			char ch = zText[i];
			if (quoted)
			{
				if (ch == '"')
				{
					if (i + 1 < zText.Length && zText[i + 1] == '"')
					{
						field.Append('"');
						i++;
					}
					else
					{
						quoted = false;
					}
				}
				else
				{
					field.Append(ch);
				}
			}
			else if (ch == '"')
			{
				quoted = true;
			}
			else if (ch == ',')
			{
				row.Add(field.ToString());
				field.Length = 0;
			}
			else if (ch == '\n' || ch == '\r')
			{
				if (ch == '\r' && i + 1 < zText.Length && zText[i + 1] == '\n')
				{
					i++;
				}
				row.Add(field.ToString());
				field.Length = 0;
				rows.Add(row);
				row = new List<string>();
			}
			else
			{
				field.Append(ch);
			}
		}
		if (field.Length > 0 || row.Count > 0)
		{
			row.Add(field.ToString());
			rows.Add(row);
		}
		return rows;
	}
}
