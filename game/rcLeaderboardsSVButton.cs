using UnityEngine;

/// <summary>
/// One row of the friends leaderboard: rank, name, best time and profile picture. The player's own
/// row is tinted so it stands out.
/// </summary>
public class rcLeaderboardsSVButton : MonoBehaviour
{
	public UISprite m_backgroundSprite;
	public UILabel m_RankLabel;
	public UILabel m_NameLabel;
	public UILabel m_TimeLabel;
	public UITexture m_ProfilePicture;

	public Color m_FriendColour = Color.white;
	public Color m_PlayerColour = new Color(1.0f, 0.85f, 0.2f, 1.0f);

	/// <summary>
	/// zIsFriend is false for the player's own row.
	/// </summary>
	public void SetupSVButton(string zName, string zBestTime, int zRank, Texture2D zProfilePicture, bool zIsFriend)
	{
		if (m_RankLabel != null)
		{
			m_RankLabel.text = zRank.ToString();
		}
		if (m_NameLabel != null)
		{
			m_NameLabel.text = zName;
		}
		if (m_TimeLabel != null)
		{
			m_TimeLabel.text = zBestTime;
		}
		if (m_ProfilePicture != null)
		{
			m_ProfilePicture.mainTexture = zProfilePicture;
			m_ProfilePicture.gameObject.SetActive(zProfilePicture != null);
		}
		if (m_backgroundSprite != null)
		{
			m_backgroundSprite.color = zIsFriend ? m_FriendColour : m_PlayerColour;
		}
	}
}
