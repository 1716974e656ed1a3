using UnityEngine;

/// <summary>
/// Look of the micro games' shared message UI, set on the "MicrogameUISettings" object under the
/// common micro game UI root: the colour a title message takes for a success, a neutral message
/// or a failure.
/// </summary>
public class rcMicrogame_Common_UISettings : MonoBehaviour
{
	public enum TitleTextStyle
	{
		Neutral,
		Success,
		Fail,
	}

	public Color m_TitleColourSuccess = new Color(0.2f, 0.9f, 0.2f, 1.0f);
	public Color m_TitleColourNeutral = Color.white;
	public Color m_TitleColourFailure = new Color(0.9f, 0.15f, 0.15f, 1.0f);
}
