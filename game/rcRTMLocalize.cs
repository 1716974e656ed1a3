using UnityEngine;

/// <summary>
/// Localize widget should be used on labels and sprites.
/// </summary>

[AddComponentMenu("NGUI/UI/Localize")]
[RequireComponent(typeof(UIWidget))]
public class rcRTMLocalize : MonoBehaviour
{
	public string key;

	string mLanguage;
	bool mStarted = false;
	
	/// <summary>
	/// Re-localises only when the language differs from the one last applied.
	/// </summary>
	void OnLocalize () { if (mLanguage != Localization.language) Localize(); }

	/// <summary>
	/// Skipped before Start, so the first localisation runs once, from Start.
	/// </summary>
	void OnEnable () { if (mStarted) Localize(); }
	void Start () { mStarted = true; Localize(); }

	public void Localize ()
	{
		UIWidget w = GetComponent<UIWidget>();
		UILabel lbl = (w as UILabel);
		UISprite sp = (w as UISprite);

		// If no localization key has been specified, use the label's text as the key
		if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && lbl != null) key = lbl.text;

		// If we still don't have a key, leave the value as blank
		string val = string.IsNullOrEmpty(key) ? string.Empty : Localization.Get(key);
		
		// The label of a UIInput receives the value as the input's default text instead of its own
		// text.
		if (lbl != null)
		{
			UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);

			if (input != null && input.label == lbl)
			{
				input.defaultText = val;
			}
			else
			{
				lbl.text = val;
			}
		}
		else if (sp != null)
		{
			// For sprites, the localised value is used as the sprite name.
			sp.spriteName = val;
			sp.MakePixelPerfect();
		}
		mLanguage = Localization.language;
	}
}
