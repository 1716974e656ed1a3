using UnityEngine;

/// <summary>
/// One message card of the race screen (rcPlayRace_DisplayEventManager stacks three): a title, a
/// description, the lap it happened on, and either a staff face (driver or mechanic, happy or sad)
/// or an icon from the race atlas. The manager moves the cards and passes the texts down the stack.
/// </summary>
public class rcPlayRace_DisplayEvent : MonoBehaviour
{
	public enum CharacterDisplayType
	{
		NONE = 0,
		DriverHappy,
		DriverSad,
		MechanicHappy
	}

	/// <summary>
	/// What a card shows. A struct, so the manager can copy it from one card to the next.
	/// </summary>
	public struct sDisplayInfo
	{
		public string Title;
		public string Description;
		public int LapNumber;
		public string LapLabel;
		/// <summary>
		/// Atlas key of the icon shown when there is no character; empty for none.
		/// </summary>
		public string IconName;
		public CharacterDisplayType Character;

		public sDisplayInfo(string zTitle, string zDescription, int zLapNumber, string zLapLabel, string zIconName, CharacterDisplayType zCharacter)
		{
			Title = zTitle;
			Description = zDescription;
			LapNumber = zLapNumber;
			LapLabel = zLapLabel;
			IconName = zIconName;
			Character = zCharacter;
		}
	}

	/// <summary>
	/// The colour the oldest card's background fades to.
	/// </summary>
	public static Color s_FadeColour = new Color(0.6f, 0.6f, 0.6f, 1.0f);

	public UISprite m_BackgroundSprite;
	public UILabel m_TitleLabel;
	public UILabel m_DescriptionLabel;
	public UILabel m_LapLabel;
	public UITexture m_CharacterTexture;
	public UITexture m_IconTexture;
	public rcAtlasCustomShader m_IconShader;

	/// <summary>
	/// What SetVisible shows and hides; this object when not set.
	/// </summary>
	public GameObject m_Content;

	private sDisplayInfo? m_displayInfo;
	private bool m_holdsDriverTexture;
	private bool m_holdsMechanicTexture;

	/// <summary>
	/// Null until the card has been given a message.
	/// </summary>
	public sDisplayInfo? GetDisplayInfo()
	{
		return m_displayInfo;
	}

	public void SetDisplayInfo(sDisplayInfo zInfo)
	{
		m_displayInfo = zInfo;

		if (m_TitleLabel != null)
		{
			m_TitleLabel.text = zInfo.Title;
		}
		if (m_DescriptionLabel != null)
		{
			m_DescriptionLabel.text = zInfo.Description;
		}
		if (m_LapLabel != null)
		{
			m_LapLabel.text = zInfo.LapLabel + " " + zInfo.LapNumber;
		}
		if (m_BackgroundSprite != null)
		{
			m_BackgroundSprite.color = Color.white;
		}

		showCharacter(zInfo.Character);
		showIcon((zInfo.Character == CharacterDisplayType.NONE) ? zInfo.IconName : string.Empty);
	}

	public void SetVisible(bool zVisible)
	{
		GameObject content = (m_Content != null) ? m_Content : gameObject;
		content.SetActive(zVisible);
	}

	private void showCharacter(CharacterDisplayType zCharacter)
	{
		if (m_CharacterTexture == null)
		{
			return;
		}

		rcRTMStaffTextureManager textures = rcRTMStaffTextureManager.Instance;
		Texture face = null;
		switch (zCharacter)
		{
		case CharacterDisplayType.DriverHappy:
			face = textures.AcquireTextureForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Driver, rcRTMStaffTextureManager.StaffExpression.Happy);
			m_holdsDriverTexture = true;
			break;
		case CharacterDisplayType.DriverSad:
			face = textures.AcquireTextureForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Driver, rcRTMStaffTextureManager.StaffExpression.Upset);
			m_holdsDriverTexture = true;
			break;
		case CharacterDisplayType.MechanicHappy:
			face = textures.AcquireTextureForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Mechanic, rcRTMStaffTextureManager.StaffExpression.Happy);
			m_holdsMechanicTexture = true;
			break;
		}

		// The widget keeps its size; only the picture changes.
		int width = m_CharacterTexture.width;
		int height = m_CharacterTexture.height;
		m_CharacterTexture.mainTexture = face;
		m_CharacterTexture.width = width;
		m_CharacterTexture.height = height;
		m_CharacterTexture.enabled = (face != null);
	}

	private void showIcon(string zIconName)
	{
		bool hasIcon = !string.IsNullOrEmpty(zIconName);
		if (m_IconShader != null && hasIcon)
		{
			m_IconShader.m_AtlasKey = zIconName;
			m_IconShader.m_MaintainOriginalDimensions = true;
			m_IconShader.Initialise();
		}
		if (m_IconTexture != null)
		{
			m_IconTexture.enabled = hasIcon;
		}
	}

	/// <summary>
	/// The faces are shared by the three cards, so they are given back only when the cards go.
	/// </summary>
	private void OnDestroy()
	{
		if (m_holdsDriverTexture)
		{
			rcRTMStaffTextureManager.Instance.ReleaseTexturesForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Driver);
		}
		if (m_holdsMechanicTexture)
		{
			rcRTMStaffTextureManager.Instance.ReleaseTexturesForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Mechanic);
		}
	}
}
