/*
 * Drives a race results summary made of a top row, three staff rows (driver, mechanic, sponsor), a
 * bottom totals block, a column of staff textures, and a team experience bar found beside the
 * root. The constructor binds children by name, wraps each staff row in a StaffSummaryContainer,
 * and subscribes to the experience bar's refill callback, which sets ProgressbarRefilled until
 * SetExpContainer clears it. Staff-typed calls route through getStaffContainer.
 * AnimateStaffProgress starts a row's bar and a coroutine on the passed screen that waits for the
 * first refill, resets the row to the new level, and plays a level-up flare. SetInitialPositions
 * must run before SetStaffContainers, because it records the y positions that method applies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Not a MonoBehaviour, so any coroutine it needs is started on the rcScreen_RaceStats passed in.
/// </summary>
public class SummaryContainer
{	
	/// <summary>
	/// Wraps one staff row: four text labels, two level labels on either side of a progress bar,
	/// and a level-up label that starts hidden.
	/// </summary>
	public class StaffSummaryContainer
	{
		private UILabel m_topLeftLabel;
		private UILabel m_topRightLabel;
		private UILabel m_bottomLeftLabel;
		private UILabel m_bottomRightLabel;
		private UILabel m_leftExpLabel;
		private UILabel m_rightExpLabel;
		private rcRTMProgressBar m_progressBar;
		private UILabel m_levelUpLbl;

		public StaffSummaryContainer(Transform zRoot)
		{
			m_topLeftLabel = zRoot.Find("lbl_TopLeft").GetComponent<UILabel>();
			m_topRightLabel = zRoot.Find("lbl_TopRight").GetComponent<UILabel>();
			m_bottomLeftLabel = zRoot.Find("lbl_BottomLeft").GetComponent<UILabel>();
			m_bottomRightLabel = zRoot.Find("lbl_BottomRight").GetComponent<UILabel>();
			m_leftExpLabel = zRoot.Find("lbl_ExpLeftLevel").GetComponent<UILabel>();
			m_rightExpLabel = zRoot.Find("lbl_ExpRightLevel").GetComponent<UILabel>();
			m_progressBar = zRoot.Find("RTMProgressBar").GetComponent<rcRTMProgressBar>();
			m_levelUpLbl = zRoot.Find("lbl_LevelUp").GetComponent<UILabel>();

			// Hidden at construction, so a row shows no level-up text until ShowLevelUpText or a
			// refill in CheckAnimProgressbarForRefill turns it on.
			m_levelUpLbl.gameObject.SetActive(false);
		}
		public void SetLvlUpText(string text){
			m_levelUpLbl.text = text;
		}
		public void ShowLevelUpText()
		{
			m_levelUpLbl.gameObject.SetActive(true);
		}
		public void HideLevelUpText()
		{
			m_levelUpLbl.gameObject.SetActive(false);
		}

		public void SetText(string zTopLeft, string zTopRight, string zBottomLeft, 	string zBottomRight)
		{
			m_topLeftLabel.text = zTopLeft;
			m_topRightLabel.text = zTopRight;
			m_bottomLeftLabel.text = zBottomLeft;
			m_bottomRightLabel.text = zBottomRight;
		}
		public void SetProgress(string zLeft, string zRight, float zProgressValue)
		{
			m_leftExpLabel.text = zLeft;
			m_rightExpLabel.text = zRight;
			m_progressBar.SetProgressBar(rcRTMProgressBar.ProgressBarType.Main, zProgressValue);
		}
		/// <summary>
		/// The order matters here. The flag is cleared and the handler is attached before the
		/// animation starts, so a refill in the first frame is not missed. The watching coroutine
		/// then removes the handler once it finishes.
		/// </summary>
		public void AnimateProgressBar(rcScreen_RaceStats.StaffInfo zInfo, float zTargetPC, float zDuration, float zDelay, bool zFillAndReset, bool zAnimateUp, rcScreen_RaceStats zScreen, CommonScreenUI commonScreenUI)
		{
			barRefilled = false;
			m_progressBar.m_BarRefilledDelegate+=BarRefilled;
			m_progressBar.AnimateBar(rcRTMProgressBar.ProgressBarType.Main, zTargetPC, zDuration, zDelay, 0.0f, zFillAndReset, zAnimateUp);
			// Runs on zScreen's MonoBehaviour, so its lifetime follows that screen.
			zScreen.StartCoroutine(CheckAnimProgressbarForRefill(zInfo, zScreen, commonScreenUI));
		}
		/// <summary>
		/// Delegates to the bar's CompleteAnimationsEarly; the watching coroutine keeps running
		/// until the bar reports it is no longer animating.
		/// </summary>
		public void SkipProgressBar()
		{
			m_progressBar.CompleteAnimationsEarly();
		}
		/// <summary>
		/// Shared between the refill callback and the coroutine: the callback sets it, the
		/// coroutine reads it, and AnimateProgressBar resets it for each new animation.
		/// </summary>
		private bool barRefilled = false;
		private void BarRefilled()
		{
			barRefilled = true;
		}
		/// <summary>
		/// Polls once per frame and reacts only to the first refill. It fires the level-up event,
		/// sets the level labels to NewLevel and NewLevel + 1 with the bar at 0, and shows the
		/// label and flare only when the level actually rose. For example, StartLevel 3 and
		/// NewLevel 5 give labels "5" and "6" and a flare. If the animation ends without a refill,
		/// nothing is changed.
		/// </summary>
		public IEnumerator CheckAnimProgressbarForRefill(rcScreen_RaceStats.StaffInfo zInfo, rcScreen_RaceStats zScreen, CommonScreenUI commonScreenUI)
		{
			bool localBarRefilled = false;
			// Ends either when the bar stops animating or right after the first refill has been
			// handled, whichever comes first.
			while(m_progressBar.IsAnimating && !localBarRefilled)
			{
				if(barRefilled)
				{
					rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_XP_LEVEL_UP");
					SetProgress(zInfo.NewLevel.ToString(), (zInfo.NewLevel + 1).ToString(), 0.0f);
					if( zInfo.NewLevel > zInfo.StartLevel)
					{
						m_levelUpLbl.gameObject.SetActive(true);
						doLevelUpFlare(zScreen, commonScreenUI);
					}
					localBarRefilled = true;
				}
				// Waits one frame before checking the flag again.
				yield return null;
			}
			// Reached on either exit from the loop, so the handler added in AnimateProgressBar is
			// removed at this point.
			m_progressBar.m_BarRefilledDelegate-=BarRefilled;
		}
		/// <summary>
		/// Builds a horizontal flare path across the label in screen space. With the label at
		/// screen x 400 and width 120, the start is 340 and the end is 460. Both points are then
		/// mapped back to world space for runFlare, using the UI camera.
		/// </summary>
		private void doLevelUpFlare(rcScreen_RaceStats zScreen, CommonScreenUI commonScreenUI)
		{
				// The label we're animating is not directly onscreen, so we need to convert
				// its position to screen space and back.
				Vector3 screenPos = commonScreenUI.uiCamera.GetComponent<Camera>().WorldToScreenPoint(m_levelUpLbl.transform.position);
				// width is an int, so the halving truncates; for example, a width of 121 shifts by
				// 60.
				screenPos -= new Vector3(m_levelUpLbl.width / 2, 0, 0);
				
				// Adds the full width to the shifted start, so the path spans the label's width.
				Vector3 zFinalFlarePos = screenPos + new Vector3(m_levelUpLbl.width, 0, 0);
				
				
				zFinalFlarePos = commonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(zFinalFlarePos);
				screenPos = commonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(screenPos);
				
				zScreen.StartCoroutine(zScreen.runFlare(screenPos, zFinalFlarePos, 0.45f));
		}
	}


	private UITexture m_driverTex;
	private UITexture m_mechanicTex;
	private UITexture m_sponsorTex;

	private UILabel m_topConLeftLabel;
	private UILabel m_topConRightLabel;
	private UILabel m_botConTopLeftLabel;
	private UILabel m_botConTopLabel;
	private UILabel m_botConTopRightLabel;
	private UILabel m_botConBottomLeftLabel;
	private UILabel m_botConBottomLabel;
	private UILabel m_botConBottomRightLabel;
	private UILabel m_expConTopLeftLabel;
	private UILabel m_expConTopRightLabel;
	private UILabel m_expConLeftLabel;
	private UILabel m_expConRightLabel;
	private rcRTMProgressBar m_expConProgressbar;

	/// <summary>
	/// One StaffSummaryContainer per staff row, built in the constructor and chosen by
	/// getStaffContainer.
	/// </summary>
	private StaffSummaryContainer m_driverContainer;
	private StaffSummaryContainer m_mechanicContainer;
	private StaffSummaryContainer m_sponsorContainer;

	public GameObject TopContainer { get; private set; }
	public GameObject DriverContainer { get; private set; }
	public GameObject MechanicContainer { get; private set; }
	public GameObject SponsorContainer { get; private set; }
	public GameObject BottomContainer { get; private set; }
	public GameObject TextureContainer { get; private set; }
	public GameObject ExpContainer { get; private set; }

	public int TopContainerWidth { get; private set; }
	public int DriverContainerWidth { get; private set; }
	public int MechanicContainerWidth { get; private set; }
	public int SponsorContainerWidth { get; private set; }
	public int BottomContainerWidth { get; private set; }
	public int TextureContainerWidth { get; private set; }
	public int ExpContainerWidth { get; private set; }

	public float TopContainerInitialPos { get; private set; }
	public float DriverContainerInitialPos { get; private set; }
	public float MechanicContainerInitialPos { get; private set; }
	public float SponsorContainerInitialPos { get; private set; }
	public float BottomContainerInitialPos { get; private set; }
	public float TextureContainerInitialPos { get; private set; }
	public float ExpContainerInitialPos { get; private set; }

	/// <summary>
	/// Exposed for callers that place effects on the experience bar; this class only looks it up.
	/// </summary>
	public UIWidget ExpProgressBarFlareWidget { get; private set; }

	public bool ProgressbarRefilled { get; private set; }
	/// <summary>
	/// Read live from the experience bar on each access.
	/// </summary>
	public bool ProgressBarAnimating { get { return m_expConProgressbar.IsAnimating; } }

    public UILabel BottomRightLabel { 
        get
        {
            return m_botConBottomRightLabel;
        }
    }

    public UILabel ExpLabel
    {
        get
        {
            return m_expConTopLeftLabel;
        }
    }

	/// <summary>
	/// Standard local y positions captured in SetInitialPositions; SetStaffContainers restores them
	/// when both or neither of driver and sponsor are shown.
	/// </summary>
	private float m_standardMechBarLocalPos;
	private float m_standardSponsorBarLocalPos;
	private float m_standardTexBarLocalPos;

	/// <summary>
	/// Standard positions plus m_specialBarOffset, used when exactly one of driver and sponsor is
	/// shown.
	/// </summary>
	private float m_specialMechBarLocalPos;
	private float m_specialSponsorBarLocalPos;
	private float m_specialTexBarLocalPos;

	/// <summary>
	/// Added to each standard local y; for example, a standard mechanic y of -100 gives a special y
	/// of -63.5.
	/// </summary>
	private const float m_specialBarOffset = 36.5f;
	
	
	public SummaryContainer(Transform zRoot)
	{
		TopContainer = zRoot.Find("TopContainer").gameObject;
		DriverContainer = zRoot.Find("DriverContainer").gameObject;
		MechanicContainer = zRoot.Find("MechanicContainer").gameObject;
		SponsorContainer = zRoot.Find("SponsorContainer").gameObject;
		BottomContainer = zRoot.Find("BotContainer").gameObject;
		TextureContainer = zRoot.Find("TeamSprites").gameObject;
		// Looked up under the root's parent, not the root itself, so zRoot must have a parent that
		// holds ExpContainer.
		ExpContainer = zRoot.parent.Find("ExpContainer").gameObject;

		m_driverTex = TextureContainer.transform.Find("DriverTexture").GetComponent<UITexture>();		
		m_mechanicTex = TextureContainer.transform.Find("MechanicTexture").GetComponent<UITexture>();
		m_sponsorTex = TextureContainer.transform.Find("SponsorTexture").GetComponent<UITexture>();

		m_topConLeftLabel = TopContainer.transform.Find("lbl_Left").GetComponent<UILabel>();
		m_topConRightLabel = TopContainer.transform.Find("lbl_Right").GetComponent<UILabel>();

		m_botConTopLeftLabel = BottomContainer.transform.Find("lbl_TopLeft").GetComponent<UILabel>();
		m_botConTopLabel = BottomContainer.transform.Find("lbl_Top").GetComponent<UILabel>();
		m_botConTopRightLabel = BottomContainer.transform.Find("lbl_TopRight").GetComponent<UILabel>();
		m_botConBottomLeftLabel = BottomContainer.transform.Find("lbl_BotLeft").GetComponent<UILabel>();
		m_botConBottomLabel = BottomContainer.transform.Find("lbl_Bot").GetComponent<UILabel>();
		m_botConBottomRightLabel = BottomContainer.transform.Find("lbl_BotRight").GetComponent<UILabel>();

		m_expConTopLeftLabel = ExpContainer.transform.Find("TopLeft").GetComponent<UILabel>();
		m_expConTopRightLabel= ExpContainer.transform.Find("TopRight").GetComponent<UILabel>();
		m_expConLeftLabel = ExpContainer.transform.Find("ExpLeft").GetComponent<UILabel>();
		m_expConRightLabel = ExpContainer.transform.Find("ExpRight").GetComponent<UILabel>();
		m_expConProgressbar = ExpContainer.transform.Find("RTMProgressBar").GetComponent<rcRTMProgressBar>();

		ExpProgressBarFlareWidget = ExpContainer.transform.Find("FlareWidget").GetComponent<UIWidget>();

		// Each wrapper hides its row's level-up label as it is built.
		m_driverContainer = new StaffSummaryContainer(DriverContainer.transform);
		m_mechanicContainer = new StaffSummaryContainer(MechanicContainer.transform);
		m_sponsorContainer = new StaffSummaryContainer(SponsorContainer.transform);

		// Subscribed once for the container's lifetime; every refill of the experience bar sets
		// ProgressbarRefilled.
		m_expConProgressbar.m_BarRefilledDelegate += new rcRTMProgressBar.BarRefilledDelegate(barRefilled);
	}

	//Set Texts
	public void SetTopContainerText(string zLeft, string zRight)
	{
		m_topConLeftLabel.text = zLeft;
		m_topConRightLabel.text = zRight;
	}
	public void SetBottomContainerTextTop(string zText)
	{
		m_botConTopLabel.text = zText;
	}
	public void SetBottomContainerTextBottom(string zText)
	{
		m_botConBottomLabel.text = zText;
	}
	public void SetBottomContainerTextBottomRight(string zText)
	{
		m_botConBottomRightLabel.text = zText;
	}
    /// <summary>
    /// Hides both right-hand labels on every call, even when text is given for them. Call
    /// TurnOnBottomRightLabels afterwards to show them.
    /// </summary>
    public void SetBottomContainerText(string zTopLeft, string zTop, string zTopRight, string zBottomLeft, string zBottom, string zBottomRight)
    {
        m_botConTopLeftLabel.text = zTopLeft;
        m_botConTopLabel.text = zTop;
        m_botConTopRightLabel.text = zTopRight;
        m_botConBottomLeftLabel.text = zBottomLeft;
        m_botConBottomLabel.text = zBottom;
        m_botConBottomRightLabel.text = zBottomRight;

        m_botConTopRightLabel.gameObject.SetActive(false);
        m_botConBottomRightLabel.gameObject.SetActive(false);
    }
    public void TurnOnBottomRightLabels()
    {
        m_botConTopRightLabel.gameObject.SetActive(true);
        m_botConBottomRightLabel.gameObject.SetActive(true);
    }
	/// <summary>
	/// The four labels are always updated, but the bar is snapped to zFill, and the refill flag is
	/// cleared, only when zSetProgressBar is true.
	/// </summary>
	public void SetExpContainer(string zTopLeft, string zTopRight,	string zLeft, string zRight, float zFill, bool zSetProgressBar = true)
	{
		m_expConTopLeftLabel.text = zTopLeft;
		m_expConTopRightLabel.text = zTopRight;
		m_expConLeftLabel.text = zLeft;
		m_expConRightLabel.text = zRight;

		if(zSetProgressBar)
		{
			m_expConProgressbar.SetProgressBar(rcRTMProgressBar.ProgressBarType.Main, zFill);
			ProgressbarRefilled = false;
		}
	}

	/// <summary>
	/// Starts with no delay and does not clear ProgressbarRefilled; reset it through
	/// SetExpContainer first if you need a fresh signal.
	/// </summary>
	public void AnimateExpProgress(float zFill, float zDuration, bool fillAndReset)
	{
		m_expConProgressbar.AnimateBar(rcRTMProgressBar.ProgressBarType.Main, zFill, zDuration, 0.0f, 0.0f, fillAndReset);
	}
	/// <summary>
	/// The target is NewLevelPct minus NewLevel. For example, with StartLevel 3 at StartLevelPct
	/// 3.7 and NewLevel 5 at NewLevelPct 5.4, the target is 0.4, the reset is true because the
	/// level changed, and the animation goes up because 5.4 ≥ 3.7.
	/// </summary>
	public void AnimateStaffProgress(rtmTeamMember.TeamMemberType zType, rcScreen_RaceStats.StaffInfo	info, float duration, rcScreen_RaceStats screen, CommonScreenUI commonScreenUI)
	{
		StaffSummaryContainer zProgress = getStaffContainer(zType);
		//Start level should go to end, then if there's more than one lvl up, the next level should start at 0
		bool zResetBar = (info.NewLevel != info.StartLevel);
		bool zAnimateUp = (info.NewLevelPct >= info.StartLevelPct);
		zProgress.AnimateProgressBar(info, info.NewLevelPct - info.NewLevel, duration, 0, zResetBar, zAnimateUp, screen, commonScreenUI);
	}
	public void SkipStaffProgress(rtmTeamMember.TeamMemberType zType)
	{
		StaffSummaryContainer zProgress = getStaffContainer(zType);
		zProgress.SkipProgressBar();
	}

	public void SetStaffContainerText(rtmTeamMember.TeamMemberType zType, string zTopLeft, string zTopRight, string zBottomLeft, string zBottomRight)
	{
		getStaffContainer(zType).SetText(zTopLeft, zTopRight, zBottomLeft, zBottomRight);
	}
	public void SetStaffContainerProgress(rtmTeamMember.TeamMemberType zType, string zLeft, string zRight, float zProgressValue)
	{
		getStaffContainer(zType).SetProgress(zLeft, zRight, zProgressValue);
	}
	public void ShowStaffLevelUpText(rtmTeamMember.TeamMemberType zType)
	{
		getStaffContainer(zType).ShowLevelUpText();
	}
	public void HideStaffLevelUpText(rtmTeamMember.TeamMemberType zType)
	{
		getStaffContainer(zType).HideLevelUpText();
	}
	public void SetStaffLevelUpText(rtmTeamMember.TeamMemberType zType, string text)
	{
		getStaffContainer(zType).SetLvlUpText(text);
	}

	/// <summary>
	/// Any type other than Driver or Mechanic, Sponsor included, maps to the sponsor row, so every
	/// call gets a non-null row.
	/// </summary>
	private StaffSummaryContainer getStaffContainer(rtmTeamMember.TeamMemberType zType)
	{
		if(zType == rtmTeamMember.TeamMemberType.Driver)
			return m_driverContainer;
		else if(zType == rtmTeamMember.TeamMemberType.Mechanic)
			return m_mechanicContainer;

		return m_sponsorContainer;
	}

	/// <summary>
	/// Makes all seven containers active before recording. World x positions and widths are kept
	/// for callers to animate from.
	/// </summary>
	public void SetInitialPositions()
	{
		TopContainer.SetActive(true);
		DriverContainer.SetActive(true);
		MechanicContainer.SetActive(true);
		SponsorContainer.SetActive(true);
		BottomContainer.SetActive(true);
		TextureContainer.SetActive(true);
		ExpContainer.SetActive(true);

		TopContainerInitialPos = TopContainer.transform.position.x;
		DriverContainerInitialPos = DriverContainer.transform.position.x;
		MechanicContainerInitialPos = MechanicContainer.transform.position.x;
		SponsorContainerInitialPos = SponsorContainer.transform.position.x;
		BottomContainerInitialPos = BottomContainer.transform.position.x;
		TextureContainerInitialPos = TextureContainer.transform.position.x;
		ExpContainerInitialPos = ExpContainer.transform.position.x;

		// Captures the current local y as the standard layout, so call this while the containers
		// are still at their standard positions. If it runs after SetStaffContainers has applied
		// the shifted layout, the shifted values become the baseline.
		m_standardMechBarLocalPos = MechanicContainer.transform.localPosition.y;
		m_standardSponsorBarLocalPos = SponsorContainer.transform.localPosition.y;
		m_standardTexBarLocalPos = TextureContainer.transform.localPosition.y;

		m_specialMechBarLocalPos = m_standardMechBarLocalPos + m_specialBarOffset;
		m_specialSponsorBarLocalPos = m_standardSponsorBarLocalPos + m_specialBarOffset;
		m_specialTexBarLocalPos = m_standardTexBarLocalPos + m_specialBarOffset;

		TopContainerWidth = TopContainer.GetComponent<UIWidget>().width;
		DriverContainerWidth = DriverContainer.GetComponent<UIWidget>().width;
		MechanicContainerWidth = MechanicContainer.GetComponent<UIWidget>().width;
		SponsorContainerWidth = SponsorContainer.GetComponent<UIWidget>().width;
		BottomContainerWidth = BottomContainer.GetComponent<UIWidget>().width;
		TextureContainerWidth = 320;		//Hard coded due to the background not rendering to the correct side
		ExpContainerWidth = 920;	//Hard coded due to the background not rendering to the correct side
	}
	/// <summary>
	/// When exactly one of driver and sponsor is shown, the mechanic, sponsor and texture
	/// containers move to their shifted local y; when both or neither are shown, they return to
	/// standard. Only y changes, and only the driver and sponsor textures are toggled here, not
	/// their row containers.
	/// </summary>
	public void SetStaffContainers(bool zUseDriver, bool zUseSponsor)
	{
		m_driverTex.gameObject.SetActive(zUseDriver);
		m_sponsorTex.gameObject.SetActive(zUseSponsor);

		Vector3 mechLPos = MechanicContainer.transform.localPosition;
		Vector3 sponsLPos = SponsorContainer.transform.localPosition;
		Vector3 texLPos = TextureContainer.transform.localPosition;

		if( (zUseDriver && zUseSponsor) || 
			(!zUseDriver && !zUseSponsor) )
		{
			MechanicContainer.transform.localPosition = new Vector3(mechLPos.x, m_standardMechBarLocalPos, mechLPos.z);
			SponsorContainer.transform.localPosition = new Vector3(sponsLPos.x, m_standardSponsorBarLocalPos, sponsLPos.z);
			TextureContainer.transform.localPosition = new Vector3(texLPos.x, m_standardTexBarLocalPos, texLPos.z);
		}
		else
		{
			MechanicContainer.transform.localPosition = new Vector3(mechLPos.x, m_specialMechBarLocalPos, mechLPos.z);
			SponsorContainer.transform.localPosition = new Vector3(sponsLPos.x, m_specialSponsorBarLocalPos,  sponsLPos.z);
			TextureContainer.transform.localPosition = new Vector3(texLPos.x, m_specialTexBarLocalPos,  texLPos.z);
		}
	}
	/// <summary>
	/// The sponsor texture always uses the Neutral expression, whatever expressions are passed in
	/// for driver and mechanic.
	/// </summary>
	public void SetSummaryTextures(rcRTMStaffTextureManager.StaffExpression zDriverExpression, rcRTMStaffTextureManager.StaffExpression zMechanicExpression)
	{
		m_driverTex.mainTexture = rcRTMStaffTextureManager.Instance.AcquireTextureForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Driver, zDriverExpression);
		m_mechanicTex.mainTexture = rcRTMStaffTextureManager.Instance.AcquireTextureForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Mechanic, zMechanicExpression);
		m_sponsorTex.mainTexture = rcRTMStaffTextureManager.Instance.AcquireTextureForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Sponsor, rcRTMStaffTextureManager.StaffExpression.Neutral);
	}
	/// <summary>
	/// Only clears the three texture references held by the UITextures.
	/// </summary>
	public void DestroySummaryTextures()
	{
		m_driverTex.mainTexture = null;
		m_mechanicTex.mainTexture = null;
		m_sponsorTex.mainTexture = null;
	}

	/// <summary>
	/// Hides all seven containers, including ExpContainer, which sits outside the root.
	/// </summary>
	public void DisablePanes()
	{
		TopContainer.SetActive(false);
		DriverContainer.SetActive(false);
		MechanicContainer.SetActive(false);
		SponsorContainer.SetActive(false);
		BottomContainer.SetActive(false);
		TextureContainer.SetActive(false);
		ExpContainer.SetActive(false);
	}

	/// <summary>
	/// Runs from the experience bar's refill delegate; the flag stays true until the next
	/// SetExpContainer call with zSetProgressBar true.
	/// </summary>
	private void barRefilled()
	{
		ProgressbarRefilled = true;
	}

}
