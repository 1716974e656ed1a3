// Stand-in for NGUI's Localization (headless, with this game's AddLocalisation): per-language key → text tables filled by AddLocalisation (no localisation file ships with this build); a missing key answers itself.
using System.Collections.Generic;

public static class Localization
{
	// language code → (key → text)
	static Dictionary<string, Dictionary<string, string>> s_tables = new Dictionary<string, Dictionary<string, string>>();
	static string s_language = "en-GB";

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
		Dictionary<string, string> table;
		if (!s_tables.TryGetValue(zLanguage, out table))
		{
			table = new Dictionary<string, string>();
			s_tables[zLanguage] = table;
		}
		table[zKey] = zText;
	}
}
