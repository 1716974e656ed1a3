
/// <summary>
/// Drives one popup made of a left pane (a currency sprite or a sponsor texture), a separate
/// character texture pane, and a right info pane that shows either a currency layout or a staff
/// layout with level labels and a progress bar. The constructor looks up every child by a fixed
/// name under the given root, so if any name is missing, Find returns null and the following member
/// access throws. Callers pick the visible panes with SetLeftPane and SetRightPane, fill the
/// labels, and then drive the bar. The bar's refill callback sets ProgressbarRefilled, and
/// SetStaffProgressBar clears it. SetInitialPositions records pane x positions and widths for
/// callers to animate from, and DisablePanes hides the panes again.
/// </summary>
public class AnimContainer
{
	private UnityEngine.GameObject m_CurrencyPane;
	private UnityEngine.GameObject m_StaffPane;
	private UISprite m_currencySprite;
	private UITexture m_sponsorTex;
	private UITexture m_characterTex;
	private UILabel m_curTopLeftLabel;
	private UILabel m_curTopRightLabel;
	private UILabel m_curBottomLeftLabel;
	private UILabel m_curBottomRightLabel;
	private UILabel m_curTotalLabel;
	private UILabel m_staLeftExpLabel;
	private UILabel m_staRightExpLabel;
	private UILabel m_staTopLeftLabel;
	private UILabel m_staTopRightLabel;
	private UILabel m_staBottomLeftLabel;
	private UILabel m_staBottomRightLabel;
	private rcRTMProgressBar m_staProgressBar;

    public enum LeftPaneType
    {
        BoxSprite = 0,
        BoxTexture = 1,
        Character = 2
    }

	public UnityEngine.GameObject LeftPaneGO { get; private set; }
	public UnityEngine.GameObject RightPaneGO { get; private set; }
	public UnityEngine.GameObject CharacterPaneGO { get; private set; }

	public int LeftPaneWidth { get; private set; }
	public int RightPaneWidth { get; private set; }
	public int CharacterPaneWidth { get; private set; }

	public float LeftPaneInitialPos { get; private set; }
	public float RightPaneInitialPos { get; private set; }
	public float CharacterPaneInitialPos { get; private set; }

	public bool ProgressbarRefilled { get; private set; }
	/// <summary>
	/// Read from the bar on each access rather than cached, so it reflects the animation state in
	/// the current frame.
	/// </summary>
	public bool ProgressBarAnimating { get { return m_staProgressBar.IsAnimating; } }

    public UILabel StaffBottomLeft
    {
        get
        {
            return m_staBottomLeftLabel;
        }
    }
    public UILabel StaffTopLeft
    {
        get
        {
            return m_staTopLeftLabel;
        }
    }
    public UILabel CurTopLeft
    {
        get
        {
            return m_curTopLeftLabel;
        }
    }
    /// <summary>
    /// Exposes the total label; the bottom-right currency label has no public accessor.
    /// </summary>
    public UILabel CurBottomRight
    {
        get
        {
            return m_curTotalLabel;
        }
    }

	public AnimContainer(UnityEngine.Transform zContainerRoot)
	{
		// Paths are relative to the root, and these three panes must be direct children of it.
		LeftPaneGO = zContainerRoot.Find("TextureFrame").gameObject;
		RightPaneGO = zContainerRoot.Find("InfoFrame").gameObject;
		CharacterPaneGO = zContainerRoot.Find("CharacterTex").gameObject;

		m_CurrencyPane = RightPaneGO.transform.Find("Currency").gameObject;
		m_StaffPane = RightPaneGO.transform.Find("Staff").gameObject;

		m_currencySprite = LeftPaneGO.transform.Find("Sprite").GetComponent<UISprite>();
		m_sponsorTex = LeftPaneGO.transform.Find("Texture").GetComponent<UITexture>();
		m_characterTex = CharacterPaneGO.GetComponent<UITexture>();

		m_curTopLeftLabel = m_CurrencyPane.transform.Find("lbl_TopLeft").GetComponent<UILabel>();
		m_curTopRightLabel = m_CurrencyPane.transform.Find("lbl_TopRight").GetComponent<UILabel>();
		m_curBottomLeftLabel = m_CurrencyPane.transform.Find("lbl_BottomLeft").GetComponent<UILabel>();
		m_curBottomRightLabel = m_CurrencyPane.transform.Find("lbl_BottomRight").GetComponent<UILabel>();
		m_curTotalLabel = m_CurrencyPane.transform.Find("lbl_Total").GetComponent<UILabel>();

		m_staLeftExpLabel = m_StaffPane.transform.Find("lbl_LvlLeft").GetComponent<UILabel>();
		m_staRightExpLabel= m_StaffPane.transform.Find("lbl_LvlRight").GetComponent<UILabel>();
		m_staTopLeftLabel = m_StaffPane.transform.Find("lbl_TopLeft").GetComponent<UILabel>();
		m_staTopRightLabel= m_StaffPane.transform.Find("lbl_TopRight").GetComponent<UILabel>();
		m_staBottomLeftLabel = m_StaffPane.transform.Find("lbl_BottomLeft").GetComponent<UILabel>();
		m_staBottomRightLabel= m_StaffPane.transform.Find("lbl_BottomRight").GetComponent<UILabel>();
		m_staProgressBar = m_StaffPane.transform.Find("RTMProgressBar").GetComponent<rcRTMProgressBar>();

		// Subscribed once per instance and never removed here, so every refill of this bar sets
		// ProgressbarRefilled for the lifetime of the container.
		m_staProgressBar.m_BarRefilledDelegate += new rcRTMProgressBar.BarRefilledDelegate(barRefilled);
	}

	public void SetCurrencyText(string zTopLeft, string zTopRight, string zBottomLeft, string zBottomRight, string zTotal)
	{
		m_curTopLeftLabel.text = zTopLeft;
		m_curTopRightLabel.text = zTopRight;
		m_curBottomLeftLabel.text = zBottomLeft;
		m_curBottomRightLabel.text = zBottomRight;
		m_curTotalLabel.text = zTotal;
	}

    public void SetCurrencyTotal(string zTotal)
    {
        m_curTotalLabel.text = zTotal;
    }

	public void SetStaffTopText(string zLeftText, string zRightText)
	{
		m_staTopLeftLabel.text = zLeftText;
		m_staTopRightLabel.text = zRightText;
	}
	public void SetStaffBottomText(string zLeftText, string zRightText)
	{
		m_staBottomLeftLabel.text = zLeftText;
		m_staBottomRightLabel.text = zRightText;
	}

	/// <summary>
	/// The two level labels are always updated. The bar is snapped to zStartPC, and the refill flag
	/// is cleared, only when zSetProgressBar is true. Passing false therefore changes the level
	/// numbers without touching a bar that may still be animating.
	/// </summary>
	public void SetStaffProgressBar(int zLeft, int zRight, float zStartPC, bool zSetProgressBar = true)
	{
		m_staLeftExpLabel.text = zLeft.ToString();
		m_staRightExpLabel.text = zRight.ToString();

		if(zSetProgressBar)
		{
			m_staProgressBar.SetProgressBar(rcRTMProgressBar.ProgressBarType.Main, zStartPC);
			ProgressbarRefilled = false;
		}
	}
	/// <summary>
	/// ProgressbarRefilled is not cleared here. A caller that polls it for this animation should
	/// first call SetStaffProgressBar with zSetProgressBar true.
	/// </summary>
	public void AnimateProgressBar(string zLeft, string zRight, float zTargetPC, float zDuration, float zDelay, bool zFillAndReset, bool zAnimateUp)
	{
		m_staBottomLeftLabel.text = zLeft.ToString();
		m_staBottomRightLabel.text = zRight.ToString();

        m_staProgressBar.AnimateBar(rcRTMProgressBar.ProgressBarType.Main, zTargetPC, zDuration, zDelay, 0.0f, zFillAndReset, zAnimateUp);
	}

	/// <summary>
	/// Runs from the bar's refill delegate, and its flag stays true until the next
	/// SetStaffProgressBar reset.
	/// </summary>
	private void barRefilled()
	{
		ProgressbarRefilled = true;
	}

	/// <summary>
	/// The Character case does not touch the sprite and texture children, which keep their previous
	/// active state and are hidden only because their parent is made inactive.
	/// </summary>
	public void SetLeftPane(LeftPaneType zType)
	{
		switch(zType)
		{
		  case LeftPaneType.BoxSprite:
			LeftPaneGO.SetActive(true);
			CharacterPaneGO.SetActive(false);
			m_currencySprite.gameObject.SetActive(true);
			m_sponsorTex.gameObject.SetActive(false);
			break;
		  case LeftPaneType.BoxTexture:
			LeftPaneGO.SetActive(true);
			CharacterPaneGO.SetActive(false);
			m_currencySprite.gameObject.SetActive(false);
			m_sponsorTex.gameObject.SetActive(true);
			break;
		  case LeftPaneType.Character:
			LeftPaneGO.SetActive(false);
			CharacterPaneGO.SetActive(true);
			break;
		}
	}
	/// <summary>
	/// true shows the staff layout and false shows the currency layout; exactly one of the two is
	/// active afterwards.
	/// </summary>
	public void SetRightPane(bool zStaffPane)
	{
		m_CurrencyPane.SetActive(!zStaffPane);
		m_StaffPane.SetActive(zStaffPane);
	}
	/// <summary>
	/// Driver and Mechanic load into the character pane. Sponsor loads into the left pane's texture
	/// and gets the rounded-bottom material, so it pairs with SetLeftPane(BoxTexture). Any other
	/// type leaves both textures unchanged.
	/// </summary>
	public void SetStaffTex(rtmTeamMember.TeamMemberType zType, rcRTMStaffTextureManager.StaffExpression zExpression)
	{
		switch(zType)
		{
		  case rtmTeamMember.TeamMemberType.Driver:
			m_characterTex.mainTexture = rcRTMStaffTextureManager.Instance.AcquireTextureForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Driver, zExpression);
			break;
		  case rtmTeamMember.TeamMemberType.Mechanic:
			m_characterTex.mainTexture = rcRTMStaffTextureManager.Instance.AcquireTextureForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Mechanic, zExpression);
			break;
		  case rtmTeamMember.TeamMemberType.Sponsor:
			m_sponsorTex.mainTexture = rcRTMStaffTextureManager.Instance.AcquireTextureForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Sponsor, zExpression);
			rcRTMStaffTexture_Utility.Instance.SetTextureRoundedBottomMaterial(m_sponsorTex);
			break;
		}
	}
	/// <summary>
	/// Only clears the two texture references; nothing else is done here with the textures acquired
	/// by SetStaffTex.
	/// </summary>
	public void DestroyStaffTexs()
	{
		m_characterTex.mainTexture = null;
		m_sponsorTex.mainTexture = null;
	}

	/// <summary>
	/// Leaves all three panes active. Positions are world-space x, and widths come from each pane's
	/// UIWidget.
	/// </summary>
	public void SetInitialPositions()
	{
		LeftPaneGO.SetActive(true);
		RightPaneGO.SetActive(true);
		CharacterPaneGO.SetActive(true);

		LeftPaneInitialPos = LeftPaneGO.transform.position.x;
		RightPaneInitialPos = RightPaneGO.transform.position.x;
		CharacterPaneInitialPos = CharacterPaneGO.transform.position.x;

		LeftPaneWidth = LeftPaneGO.GetComponent<UIWidget>().width;
		RightPaneWidth = RightPaneGO.GetComponent<UIWidget>().width;
		CharacterPaneWidth = CharacterPaneGO.GetComponent<UIWidget>().width;
	}
	/// <summary>
	/// Hides all three panes, including the character pane, whatever SetLeftPane chose.
	/// </summary>
	public void DisablePanes()
	{
		LeftPaneGO.SetActive(false);
		RightPaneGO.SetActive(false);
		CharacterPaneGO.SetActive(false);
	}
}
