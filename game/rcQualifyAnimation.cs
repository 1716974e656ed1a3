/*
 * Plays the post-qualifying results sequence as a state machine over AnimationState. The title
 * text scales in, the intro container shakes, a logo swipe plays, and then the grid and side bar
 * slide on and spin to the qualifying place. After that the car shrinks, the driver or sponsor art
 * slides in, labels fade, the driver modifier moves the car to its final grid place, and the
 * sponsor logo and label slide in. AwakeManual must run before SetupAnimation, because it supplies
 * the camera and cached transforms. UpdateManual then runs each frame and calls one handler per
 * state. Each handler starts its coroutines once, guarded by the m_started flags, and
 * completeAnimationStage advances the state; SkipToEndState snaps to the final layout and
 * EndAnimation releases the textures SetupAnimation acquired.
 */
using UnityEngine;
using System.Collections;

public class rcQualifyAnimation : MonoBehaviour 
{
	/// <summary>
	/// Stages run in declaration order because completeAnimationStage adds one to the enum's
	/// integer value, so reordering members reorders the sequence, and COMPLETE must stay last.
	/// </summary>
	public enum AnimationState
	{
		IntroTextEnter,
		IntroShake,
		IntroLensFlare,

		RTMLogoSwipe,

		GridDisplayEnter,
		
		CarExit,
		CharacterEnter,
		SetCharacterText1,
		/// <summary>
		/// When m_doDriverEnter is false, reaching this member jumps straight to COMPLETE, so this
		/// stage and the two after it never run.
		/// </summary>
		FadeOutCharacterText1,
		SetDriverModifier,
		SponsorEnter,
		
		COMPLETE
	}
	
	#region Inspector Properties
	/// <summary>
	/// Polled each frame during RTMLogoSwipe; the stage ends on the first frame UpdateAnimation
	/// returns true.
	/// </summary>
	public rcLogoAnimation			logoAnimation;

	public UITexture				m_MainCarTex;
	
	public UITexture				m_DriverTex;
	/// <summary>
	/// Acquired in SetupAnimation only when m_doDriverEnter is true, and swapped onto m_DriverTex
	/// by DoStigAnimation.
	/// </summary>
	private Texture 				m_stigTexture;
	public UIWidget					m_DriverTargetWidget;
	/// <summary>
	/// Off-screen start position computed in SetupAnimation; removeCharacter slides the driver back
	/// here.
	/// </summary>
	private Vector3					m_DriverOffPos;
	
	public UITexture				m_SponsorTex;
	public UIWidget					m_SponsorTargetWidget;
	/// <summary>
	/// Off-screen position for the sponsor texture, used the same way as m_DriverOffPos.
	/// </summary>
	private Vector3					m_SponsorOffPos;

	public UILabel                              m_MainLabel;

    public GameObject                           m_IntroBottomBar;

	public UITexture				m_SponsorLogo;
	public UILabel					m_SponsorLabel;
	/// <summary>
	/// The two proxies mark the final on-screen positions of the sponsor logo and label, for both
	/// bringInSponsorTop and SkipToEndState.
	/// </summary>
	public UIWidget                             m_SponsorLogoProxy;
	public UIWidget                             m_SponsorLabelProxy;

	public GameObject					m_MainAnimContainer;
	public GameObject					m_IntroAnimContainer;
	public GameObject					m_GridContainer;
	public GameObject					m_SideBar;
	
	public rcGridSpinner				m_GridSpinner;
	public rcPositionSpinner			m_PositionSpinner;
	
	public rcQualifyLabels				m_QualifyLabels;

	public rcScreenWiper				m_ScreenWiper;
	#endregion


	#region Debug Properties
	/// <summary>
	/// Each duration is in seconds and is the divisor that turns elapsed real time into the 0–1
	/// lerp factor of its animation.
	/// </summary>
	public float				Dbg_CarShrinkTime = 0.5f;
	public float				Dbg_TextFadeTime = 0.4f;
	public float				Dbg_TextModifierFadeTime = 0.15f;
	public float				Dbg_MechanicEnterTime = 0.15f;
	public float				Dbg_SponsorEnterTime = 0.15f;
	public float				Dbg_MainTextEnterTime = 1.5f;
	public float				Dbg_CameraPanAmount = 15.0f;
	
	public float                Dbg_IntroShakeTime = 0.05f;
	public float				Dbg_RTMLogoSwipeTime = 0.3f;
	public float				Dbg_IntroLensFlareTime = 1.3f;

	public float				Dbg_InitialGridSpinTime = 0.43f;
	public float				Dbg_InitialHighlightPosTime = 0.43f;
	public float				Dbg_HighlightPosTime = 0.9f;
	
	/// <summary>
	/// Pause after the sponsor info lands before the last stage completes.
	/// </summary>
	public float				Dbg_PreEndSwipePause = 1.3f;
	#endregion
	
	private Camera				m_uICamera;
	/// <summary>
	/// Set only by SkipToEndState and cleared by SetupAnimation; while set, IsAnimationCompleted is
	/// true whatever the state.
	/// </summary>
	private bool				m_animationSkipped = false;
	
	#region Animation Properties
	private bool				Dbg_displayedAnimTime = false;
	
	/// <summary>
	/// The grid container and the side bar both use this duration, so they arrive together.
	/// </summary>
	private float				m_gridSlideOnTime = 0.5f;
	
	/// <summary>
	/// Captured in AwakeManual; these are the targets of the slide-on coroutines and the positions
	/// SkipToEndState snaps back to.
	/// </summary>
	private Vector3				m_gridContainerOriginalPos;
	private Vector3				m_sideBarOriginalPos;
	private Vector3				m_OriginalPos;
	
	/// <summary>
	/// Stage handlers set m_startedAnim when they start their work, and the secondary and tertiary
	/// flags mark later steps of multi-step stages; completeAnimationStage clears all three.
	/// </summary>
	private	AnimationState		m_currentAnimationState;
	private bool				m_startedAnim = false;
	private bool				m_startedSecondaryAnim = false;
	private bool				m_startedTertiaryAnim = false;
	#endregion

	#region Public Properties
	/// <summary>
	/// True once the state machine reaches COMPLETE or after a skip.
	/// </summary>
	public    bool				IsAnimationCompleted{ get { return m_currentAnimationState == AnimationState.COMPLETE || m_animationSkipped; } }
	#endregion
	
	#region Data Properties
	/// <summary>
	/// SetupAnimation adjusts CarPosition and DriverModifier right after storing this, and every
	/// stage reads the adjusted values.
	/// </summary>
	private rcQualifyData.QualifyData m_qualifyInfo;
	
	/// <summary>
	/// True once the tutorial is past BuyCar; it decides which textures load, which labels show and
	/// whether the last stages run.
	/// </summary>
	private bool				m_doDriverEnter = true;
	
	/// <summary>
	/// Car type whose textures may be held; released before the next load in SetupAnimation and
	/// again in EndAnimation.
	/// </summary>
	private rcVehicleFactory.eCarType? m_loadedCarType;

    private Vector3 m_mainTextInitialScale;
    private Vector3 m_mainTextInitialPos;

    private string m_localisedRaceString;
    private string m_localisedQualifyReport;

    private Vector3 m_mainCarInitialPos;
    private Vector3 m_mainCarInitialLocalPos;
    private Vector3 m_mainCarInitialScale;

	/// <summary>
	/// Final grid place from updateDriverModifier, wrapped into the grid's range before it is used
	/// as a spinner target.
	/// </summary>
	private int m_newGridCarPos;

	/// <summary>
	/// True for the whole run of DoStigAnimation.
	/// </summary>
	public bool doingStigAnimation = false;

	#endregion

	/// <summary>
	/// Caches the starting label, grid, side bar and car transforms so each SetupAnimation can
	/// restore them.
	/// </summary>
	public void AwakeManual(Camera zUICamera)
	{
		m_uICamera = zUICamera; 

        m_mainTextInitialScale = m_MainLabel.transform.localScale;
        m_mainTextInitialPos = m_MainLabel.transform.position;

        m_gridContainerOriginalPos = m_GridContainer.transform.position;
        m_sideBarOriginalPos = m_SideBar.transform.position;

        m_mainCarInitialPos = m_MainCarTex.gameObject.transform.position;
        m_mainCarInitialLocalPos = m_MainCarTex.transform.localPosition;
        m_mainCarInitialScale = m_MainCarTex.gameObject.transform.localScale;

        cacheTranslatedStrings();
	}

    private void cacheTranslatedStrings()
    {
        m_localisedRaceString = Localization.Get("TITLE_RACE");
        m_localisedQualifyReport = Localization.Get("QUALIFY_REPORT");
    }

	/// <summary>
	/// Resets every element to its pre-animation pose and loads the textures for one showing.
	/// CarPosition goes up by one and DriverModifier is negated before any stage reads them. For
	/// example, a modifier of 2 becomes -2, which TriggerSpinnerAudio treats as a downward move.
	/// </summary>
	public void SetupAnimation(rcQualifyData.QualifyData zQualifyInfo, UIRoot zRoot)
	{
		// The screen wiper is initialised only on the first setup, using the camera supplied by
		// AwakeManual.
		if(!m_ScreenWiper.Initialised)
		{
			m_ScreenWiper.Initialise(m_uICamera, zRoot);
		}
		
		m_qualifyInfo = zQualifyInfo;
		m_qualifyInfo.CarPosition++;
		m_qualifyInfo.DriverModifier = -m_qualifyInfo.DriverModifier;
		m_currentAnimationState = AnimationState.IntroTextEnter;
		
		
		// Relies on tutorial states being declared in order. The driver, car and sponsor art only
		// appear once the tutorial is past BuyCar.
		m_doDriverEnter = (int)rcTutorialController.Instance().CurrentTutorialState > (int)(rcTutorialController.TutorialState.BuyCar);

        m_IntroAnimContainer.SetActive(true);
        m_MainLabel.transform.localScale = m_mainTextInitialScale;
        m_MainLabel.transform.position = m_mainTextInitialPos;

		if(m_doDriverEnter)
		{
			m_SponsorLabel.text = string.Empty;
		}
		else
		{
			m_SponsorLabel.text = string.Empty;
		}
		
        m_QualifyLabels.ResetLabels();
		
		// Championships declared before C22013 in the enum show their localised title; later ones
		// show their localised name.
		if((int)rtmGameData.Instance.ActiveChampionship.GetChampEnum() < (int)rcChampData.eChamp.C22013)
		{
            // Builds two lines; for example, RaceNumber 3 and TotalRaces 10 put "3/10" after the
            // race word, followed directly by the report string with no space.
            m_MainLabel.text = rtmGameData.Instance.ActiveChampionship.LocalisedTitle + "\n" + m_localisedRaceString + " " + m_qualifyInfo.RaceNumber + "/" + m_qualifyInfo.TotalRaces + m_localisedQualifyReport;
		}
		else
		{
            m_MainLabel.text = rtmGameData.Instance.ActiveChampionship.LocalisedName + "\n" + m_localisedRaceString + " " + m_qualifyInfo.RaceNumber + "/" + m_qualifyInfo.TotalRaces + m_localisedQualifyReport;
		}

        m_MainCarTex.gameObject.transform.position = m_mainCarInitialPos;
        m_MainCarTex.gameObject.transform.localScale = m_mainCarInitialScale;

		
		// Parks the grid container with its centre half a screen width past the right edge, at
		// mid-height, and moves the side bar half a screen above the top edge, keeping its x and
		// depth, ready to slide on.
		m_GridContainer.transform.position = m_uICamera.ScreenToWorldPoint(new Vector3(Screen.width * 1.5f, Screen.height/2.0f, 0.0f));
		Vector3 sideBarScreenPos = m_uICamera.WorldToScreenPoint(m_SideBar.transform.position);
		m_SideBar.transform.position = m_uICamera.ScreenToWorldPoint(new Vector3(sideBarScreenPos.x, Screen.height * 1.5f, sideBarScreenPos.z));

		Vector3 characterTexPos = m_uICamera.WorldToScreenPoint(m_DriverTex.transform.position);
		// Places the driver texture's centre half its width left of the screen edge, and stores
		// that as the position removeCharacter returns to.
		m_DriverTex.transform.position = m_uICamera.ScreenToWorldPoint(new Vector3(-m_DriverTex.width/2.0f, characterTexPos.y, characterTexPos.z));
		m_DriverOffPos = m_DriverTex.transform.position;

		Vector3 sponsorTexPos = m_uICamera.WorldToScreenPoint(m_SponsorTex.transform.position);
		m_SponsorTex.transform.position = m_uICamera.ScreenToWorldPoint(new Vector3(-m_SponsorTex.width/2.0f, sponsorTexPos.y, sponsorTexPos.z));
		m_SponsorOffPos = m_SponsorTex.transform.position;
		// Moves the sponsor logo off the left side and the label off the right side.
		moveSponsorInfoOffScreen(zRoot);

		
		// Releases the previous showing's car textures before a new car type is chosen.
		if(m_loadedCarType.HasValue)
		{
			m_MainCarTex.mainTexture = null;
			rcRTMCarTextureManager.Instance.ReleaseTextures(m_loadedCarType.Value);
			m_loadedCarType = null;
		}

    	m_loadedCarType = rcVehicleFactory.GetCarModel(rtmGameData.Instance.user.currentCar);
		
		if(m_doDriverEnter)
		{
			// Driver, stig and car textures are acquired only in this branch; EndAnimation
			// releases them under the same condition.
			m_DriverTex.mainTexture = rcRTMStaffTextureManager.Instance.AcquireTextureForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Driver, rcRTMStaffTextureManager.StaffExpression.Neutral);
			m_stigTexture = rcRTMStaffTextureManager.Instance.AcquireTextureForStig(rcRTMStaffTextureManager.StaffExpression.Neutral);
			
			m_MainCarTex.mainTexture = rcRTMCarTextureManager.Instance.AcquireTextureForView(m_loadedCarType.Value, rcRTMCarTextureManager.CarView.ThreeQuarters);

    	    m_SponsorLogo.mainTexture = null;
		    m_SponsorTex.mainTexture = null;
		}
		else
		{
		    m_SponsorTex.mainTexture = null;
		    m_SponsorLogo.mainTexture = null;	
		    m_DriverTex.mainTexture = null;
		    m_MainCarTex.mainTexture = null;
		}
		
		m_SponsorTex.gameObject.SetActive(false);
		m_DriverTex.gameObject.SetActive(m_doDriverEnter);
	    m_MainCarTex.gameObject.SetActive(m_doDriverEnter);
		m_SponsorLogo.gameObject.SetActive(m_doDriverEnter);
		
		// Loads the car, places it at the adjusted CarPosition and shows grid position 1;
		// slideOnGridContainer later spins from here.
		m_GridSpinner.LoadCar(m_loadedCarType.Value);
		m_GridSpinner.PlaceCarOnGrid(m_qualifyInfo.CarPosition);
		m_GridSpinner.SetToPosition(true, 1);
		
		// Fast blur stays on until slideOnGridContainer's first spin stops.
		m_GridSpinner.SetGridMarkerBlur(rcRTMQualifyBlurController.BlurType.FastBlur);
		m_GridSpinner.SetGridCarBlur(rcRTMQualifyBlurController.BlurType.FastBlur);
		
		
		m_animationSkipped = false;
		m_startedAnim = false;
	}
	
	/// <summary>
	/// Uses half of each widget's width as the off-screen margin.
	/// </summary>
	private void moveSponsorInfoOffScreen(UIRoot zRoot)
	{
		m_ScreenWiper.MoveOffScreenImmediateH(m_SponsorLogo.gameObject,
		                                      rcScreenWiper.AnchorType.Centre,
		                                      rcScreenWiper.ScreenSide.Left,
		                                      m_SponsorLogo.width/2);
		
		m_ScreenWiper.MoveOffScreenImmediateH(m_SponsorLabel.gameObject,
		                                      rcScreenWiper.AnchorType.Left,
		                                      rcScreenWiper.ScreenSide.Right,
		                                      m_SponsorLabel.width/2);
	}
	
	/// <summary>
	/// Clears the texture references first, then releases the textures. Staff and car textures are
	/// released only when m_doDriverEnter is true, matching SetupAnimation's acquisition, while
	/// sponsor staff textures are released every time.
	/// </summary>
	public void EndAnimation()
	{
		m_DriverTex.mainTexture = null;
		m_SponsorTex.mainTexture = null;
	    m_MainCarTex.mainTexture = null;
		m_SponsorLogo.mainTexture = null;
		
		m_GridSpinner.DestroyCar();
		
		
		if(m_doDriverEnter)
		{
			rcRTMStaffTextureManager.Instance.ReleaseTexturesForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Driver);
			rcRTMStaffTextureManager.Instance.ReleaseTexturesForStig();
		}
		
		
		if(m_loadedCarType.HasValue)
		{
			if(m_doDriverEnter)
			{
				rcRTMCarTextureManager.Instance.ReleaseTextures(m_loadedCarType.Value);
			}
			
			m_loadedCarType = null;
		}
		
		rcRTMStaffTextureManager.Instance.ReleaseTexturesForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Sponsor);
	}
	
	
	#region logo

	/// <summary>
	/// The intro container is hidden when the logo animation ends, then the stage advances.
	/// </summary>
	private void updateRTMLogoSwipe()
	{
		if(logoAnimation.UpdateAnimation())
		{
			m_IntroAnimContainer.SetActive(false);
			completeAnimationStage();
		}
	}
	
	#endregion

	#region Animation Stages

	/// <summary>
	/// Call once per frame after SetupAnimation. Each handler starts its work on the first frame of
	/// its state and then either polls for completion or leaves a coroutine to call
	/// completeAnimationStage.
	/// </summary>
	public void UpdateManual()
	{
		switch(m_currentAnimationState)
		{
		case (AnimationState.IntroTextEnter):
			updateMainTextEnter();
			break;

        case (AnimationState.IntroShake):
                updateIntroShake();
            break;

        case (AnimationState.IntroLensFlare):
                updateIntroLensFlare();
            break;

       case (AnimationState.RTMLogoSwipe):
				updateRTMLogoSwipe();
			break;
			
		case (AnimationState.GridDisplayEnter):
			updateGridDisplayEnter();
			break;

		case (AnimationState.CarExit):
			updateCarExit();
			break;

        case (AnimationState.CharacterEnter):
                updateCharacterEnter();
            break;

        case (AnimationState.SetCharacterText1):
                updateDriverText1();
            break;

        case (AnimationState.FadeOutCharacterText1):
                fadeOutDriverText1();
            break;

        case (AnimationState.SetDriverModifier):
                updateDriverModifier();
            break;

		case (AnimationState.SponsorEnter):
			updateSponsorEnter();
			break;

		// COMPLETE does nothing further; the state stays here until the next SetupAnimation.
		case (AnimationState.COMPLETE):
			
			if(!Dbg_displayedAnimTime)
			{
				Dbg_displayedAnimTime = true;
			}
			break;
		}
	}


	/// <summary>
	/// Advances to the next enum member and clears the per-stage flags. For example,
	/// SetCharacterText1 moves on to FadeOutCharacterText1, but with m_doDriverEnter false it lands
	/// on COMPLETE instead. This is often called from coroutines, so the change can happen after
	/// this frame's UpdateManual.
	/// </summary>
	private void completeAnimationStage()
	{
		m_currentAnimationState = (AnimationState)((int)m_currentAnimationState + 1);
		if(!m_doDriverEnter)
		{
			if(m_currentAnimationState == AnimationState.FadeOutCharacterText1)
			{
				m_currentAnimationState = AnimationState.COMPLETE;
			}
		} 

		m_startedAnim = false;
		m_startedSecondaryAnim = false;
		m_startedTertiaryAnim = false;
	}

	
	/// <summary>
	/// Does no polling; the stage completes when slideOnGridContainer finishes its spin and the
	/// highlight delay.
	/// </summary>
	private void updateGridDisplayEnter()
	{
		if(!m_startedAnim)
		{
			StartCoroutine(slideOnGridContainer());
			StartCoroutine(slideOnSideBar());
			m_startedAnim = true;
		}
	}
	
	/// <summary>
	/// Waits for the position spinner started by slideOnSideBar to stop before shrinking the car.
	/// Completion depends only on the label fade ending, not on shrinkAndMoveCar.
	/// </summary>
	private void updateCarExit()
	{
		if(!m_startedAnim)
		{
			if(!m_PositionSpinner.IsSpinning)
			{
				StartCoroutine(shrinkAndMoveCar());
				StartCoroutine(m_QualifyLabels.FadeOutLabel(true, Dbg_TextFadeTime, false));
				m_startedAnim = true;
			}
		}
		else
		{
			if(!m_QualifyLabels.DoingTextFade)
			{
				completeAnimationStage();
			}
		}
	}
	
	/// <summary>
	/// After the fade-out, waits one more second; the secondary flag keeps a new delay coroutine
	/// from starting on every later frame.
	/// </summary>
	private void fadeOutDriverText1()
	{
		if(!m_startedAnim)
		{
			StartCoroutine(m_QualifyLabels.FadeOutLabel(false, Dbg_TextFadeTime, true));
			m_startedAnim = true;
		}
		else
		{
			if(!m_QualifyLabels.DoingTextFade && !m_startedSecondaryAnim)
			{
				m_startedSecondaryAnim = true;
				StartCoroutine(CompleteAnimAfterTime(1.0f));
			}
		}
	}
	
	/// <summary>
	/// Shows the driver average when driver art is in use, otherwise the sponsor target, then fades
	/// it in and holds one second once the fade ends.
	/// </summary>
	private void updateDriverText1()
	{
		if(!m_startedAnim)
		{
			if(m_doDriverEnter)
			{
				m_QualifyLabels.SetDriverAvg(m_qualifyInfo.DriverModifier);
			}
			else
			{
				m_QualifyLabels.SetSponsorTarget();
			}
			
			StartCoroutine(m_QualifyLabels.FadeInLabel(Dbg_TextFadeTime));
			m_startedAnim = true;
		}
		else
		{
			if(!m_QualifyLabels.DoingTextFade && !m_startedSecondaryAnim)
			{
				m_startedSecondaryAnim = true;
				StartCoroutine(CompleteAnimAfterTime(1.0f));
			}
		}
	}

	/// <summary>
	/// Swaps the driver art for m_stigTexture, spins both spinners and moves the grid car to
	/// position 1, then swaps the original art back. The optional first second is followed by
	/// slide-out, swap and slide-in steps, each followed by a one-second wait. It sets
	/// doingStigAnimation for its whole run.
	/// </summary>
	public IEnumerator DoStigAnimation(bool initialWait)
	{
		doingStigAnimation = true;

		if(initialWait)
		{
			yield return new WaitForSeconds(1.0f);
		}
	
		// Kept so the original driver texture can be restored at the end.
		Texture driverTex = m_DriverTex.mainTexture;
		
		StartCoroutine(removeCharacter());
		
		yield return new WaitForSeconds(1.0f);
	
		m_DriverTex.mainTexture = m_stigTexture;
		StartCoroutine(bringInCharacter());
		
		yield return new WaitForSeconds(1.0f);
		
		m_GridSpinner.SpinToPosition(false, 1, -1.0f);
        m_PositionSpinner.SpinToPosition(false, 1, -1.0f);
		TriggerSpinnerAudio(m_qualifyInfo.DriverModifier);

		m_QualifyLabels.SetStigLabel();
				
		// Timed from the start of the spin, so the grid car moves as soon as spinning stops, but
		// the slide-out waits until at least a second after the spin began.
		float startTime = Time.time;
		while(m_GridSpinner.IsSpinning)
		{
			yield return null;
		}
		
		m_GridSpinner.MoveGridCarToNewPos(1);	
		
		while((Time.time - startTime) < 1.0f)
		{
			yield return null;
		}
		
		StartCoroutine(removeCharacter());
		
		yield return new WaitForSeconds(1.0f);
		m_DriverTex.mainTexture = driverTex;
		StartCoroutine(bringInCharacter());
		
		yield return new WaitForSeconds(1.0f);

		doingStigAnimation = false;
	}
	
	/// <summary>
	/// Runs in three phases across frames. First it fades in the driver label and, for a nonzero
	/// modifier, sends the grid car toward FinalGridPosition + 1. Once the car stops, it spins both
	/// spinners to the new place. Once the grid stops spinning, it starts the highlight delay that
	/// completes the stage. With a zero modifier the spins are skipped, but the label and the delay
	/// still run.
	/// </summary>
	private void updateDriverModifier()
	{
		if(!m_startedAnim)
		{
			m_QualifyLabels.SetDriverLabel(m_qualifyInfo.DriverModifier);
			StartCoroutine(m_QualifyLabels.FadeInLabel(Dbg_TextFadeTime));

			if(m_qualifyInfo.DriverModifier != 0)
			{
				m_GridSpinner.SetGridCarBlur(rcRTMQualifyBlurController.BlurType.SlowBlur);

                // The grid car receives the unwrapped value, and only the spinner targets below
                // use the wrapped one. If Dbg_NumberOfGridPlaces were 20, a value of 0 would wrap
                // to 20 and 22 would wrap to 2.
                m_newGridCarPos = (m_qualifyInfo.FinalGridPosition + 1);
				m_GridSpinner.MoveGridCarToNewPos(m_newGridCarPos);

				if(m_newGridCarPos < 1)
				{
					m_newGridCarPos = m_GridSpinner.Dbg_NumberOfGridPlaces + m_newGridCarPos;
				}
				else if(m_newGridCarPos > m_GridSpinner.Dbg_NumberOfGridPlaces)
				{
					int diff = Mathf.Abs(m_newGridCarPos - m_GridSpinner.Dbg_NumberOfGridPlaces);
					m_newGridCarPos = diff;
				}

			}
			
			m_startedAnim = true;
		}
		else
		{
			if(!m_GridSpinner.GridCarMoving)
			{
				if(!m_startedSecondaryAnim)
				{
					if(m_qualifyInfo.DriverModifier != 0)
					{
						m_GridSpinner.SetGridMarkerBlur(rcRTMQualifyBlurController.BlurType.SlowBlur);
						m_GridSpinner.SetGridCarBlur(rcRTMQualifyBlurController.BlurType.NoBlur);

						// The modifier was negated in SetupAnimation, so a negative value here
						// means an upward spin.
						bool increasing = !(m_qualifyInfo.DriverModifier > 0);
						// The grid view is aimed three places before the final place and clamped
						// to 1–20; for example, final 10 gives 7, and final 2 gives 1.
						int startPos = Mathf.Clamp(m_newGridCarPos - 3, 1, 20);
                        if (startPos < 1)
                        {
                            startPos = m_GridSpinner.Dbg_NumberOfGridPlaces + m_GridSpinner.Dbg_NumberDummyPlaces + startPos;
                        }
                        else if (startPos > m_GridSpinner.Dbg_NumberOfGridPlaces)
                        {
                            int diff = Mathf.Abs(startPos - m_GridSpinner.Dbg_NumberOfGridPlaces);
                            startPos = diff;
                        }

                        // The position spinner's target goes through the same wrap rule as
                        // m_newGridCarPos.
                        int finalPos = (m_newGridCarPos);
                        if (finalPos < 1)
                        {
                            finalPos = m_GridSpinner.Dbg_NumberOfGridPlaces + m_GridSpinner.Dbg_NumberDummyPlaces + finalPos;
                        }
                        else if (finalPos > m_GridSpinner.Dbg_NumberOfGridPlaces)
                        {
                            int diff = Mathf.Abs(finalPos - m_GridSpinner.Dbg_NumberOfGridPlaces);
                            finalPos = diff;
                        }

						m_GridSpinner.SpinToPosition(increasing, startPos, -1.0f);
                        m_PositionSpinner.SpinToPosition(increasing, finalPos, -1.0f);
						TriggerSpinnerAudio(m_qualifyInfo.DriverModifier);
					}

					m_startedSecondaryAnim = true;
				}
				else
				{
					if(!m_startedTertiaryAnim)
					{
						if(!m_GridSpinner.IsSpinning)
						{
							m_GridSpinner.SetGridMarkerBlur(rcRTMQualifyBlurController.BlurType.NoBlur);
						
							StartCoroutine(doPositionHighlight(Dbg_HighlightPosTime));
							
							m_startedTertiaryAnim = true;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Chooses the sound by sign: positive fires UP, negative fires DOWN and zero fires SAME;
	/// slideOnSideBar always passes zero.
	/// </summary>
	private void TriggerSpinnerAudio(int posChange)
	{
		string eventID = "ID_EVENT_MENU_QUALIFY_SPINNER_SAME";
		
		if(posChange > 0 )
		{
			eventID = "ID_EVENT_MENU_QUALIFY_SPINNER_UP";
		}
		else if(posChange < 0)
		{
			eventID = "ID_EVENT_MENU_QUALIFY_SPINNER_DOWN";
		}
		
		rcObjectMgr.eventMgr.Fire(eventID);
	}
	
	/// <summary>
	/// Resets the spinners and stops every running coroutine, so no stage coroutine can call
	/// completeAnimationStage later. It then snaps each element to the layout a full run ends with.
	/// The modifier label fade starts after StopAllCoroutines, so it is not cancelled.
	/// </summary>
	public void SkipToEndState()
	{
        m_IntroAnimContainer.SetActive(false);

		m_GridSpinner.Reset();
        m_GridSpinner.Reset();

        m_PositionSpinner.Reset();

		StopAllCoroutines();
		
		m_GridContainer.transform.position = m_gridContainerOriginalPos;
		bool increasing = !(m_qualifyInfo.DriverModifier > 0);
		// The grid view starts five places before the final place, clamped to 1–20; for example,
		// final 12 gives 7 and final 3 gives 1.
		m_GridSpinner.SetToPosition(increasing, Mathf.Clamp(m_qualifyInfo.FinalGridPosition - 5, 1, 20));
		// Uses the same FinalGridPosition + 1 the modifier stage moves the grid car to.
		m_GridSpinner.PlaceCarOnGrid(m_qualifyInfo.FinalGridPosition + 1);
		
		m_GridSpinner.SetGridCarBlur(rcRTMQualifyBlurController.BlurType.NoBlur);
		m_GridSpinner.SetGridMarkerBlur(rcRTMQualifyBlurController.BlurType.NoBlur);
		
		m_SideBar.transform.position = m_sideBarOriginalPos;
		m_PositionSpinner.SetToPosition(increasing, Mathf.Clamp(m_qualifyInfo.FinalGridPosition + 1, 1, 20));
		
	    // Same end scale and 30-unit raise that shrinkAndMoveCar animates to.
	    m_MainCarTex.gameObject.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
	    m_MainCarTex.gameObject.transform.localPosition = new Vector3(m_mainCarInitialLocalPos.x, m_mainCarInitialLocalPos.y + 30f, m_mainCarInitialLocalPos.z);
		m_DriverTex.gameObject.transform.position = m_DriverTargetWidget.transform.position;
		m_SponsorTex.gameObject.transform.position = m_SponsorTargetWidget.transform.position;

        m_SponsorLogo.transform.position = m_SponsorLogoProxy.transform.position;
        m_SponsorLabel.transform.position = m_SponsorLabelProxy.transform.position;
        m_QualifyLabels.SetDriverLabel(m_qualifyInfo.DriverModifier);
		StartCoroutine(m_QualifyLabels.FadeInModifierLabel(Dbg_TextModifierFadeTime));

		m_currentAnimationState = AnimationState.COMPLETE;
		m_animationSkipped = true;
    }

	/// <summary>
	/// Both GridDisplayEnter and SetDriverModifier finish through this delay.
	/// </summary>
	private IEnumerator doPositionHighlight(float zTime)
	{
		yield return new WaitForSeconds(zTime);
		completeAnimationStage();
	}

	/// <summary>
	/// Slides the character in and fades the label out together; the stage completes when the fade
	/// ends, while the slide runs on its own duration.
	/// </summary>
	private void updateCharacterEnter()
	{
		if(!m_startedAnim)
		{
			StartCoroutine(bringInCharacter());
			StartCoroutine(m_QualifyLabels.FadeOutLabel(false, Dbg_TextFadeTime, false));
			m_startedAnim = true;
		}
		else
		{
			if(!m_QualifyLabels.DoingTextFade)
			{
				completeAnimationStage();
			}
		}
	}

	/// <summary>
	/// The final stage before COMPLETE; bringInSponsorTop completes it after its pause.
	/// </summary>
	private void updateSponsorEnter()
	{
		if(!m_startedAnim)
		{
			StartCoroutine(bringInSponsorTop());
			m_startedAnim = true;
		}
	}

    private void updateMainTextEnter()
    {
        if(!m_startedAnim)
        {
            StartCoroutine(doMainTextEnter());
            m_startedAnim = true;
        }
    }

    private void updateIntroShake()
    {
        if(!m_startedAnim)
        {
            StartCoroutine(doIntroShake());
            m_startedAnim = true;
        }
    }

    /// <summary>
    /// Each yield waits for its nested shake to finish, so the six moves of 0.035 s run in
    /// sequence. The offsets add up to x = −63 + 40 + 8 = −15 and y = −17 + 75 − 58 = 0.
    /// </summary>
    private IEnumerator doIntroShake()
    {
        yield return StartCoroutine(doShake(0.0f, 0.0f, 0.0f, 17.0f, 0.035f));
        yield return StartCoroutine(doShake(63.0f, 0.0f, 0.0f, 0.0f, 0.035f));
        yield return StartCoroutine(doShake(0.0f, 0.0f, 75.0f, 0.0f, 0.035f));
        yield return StartCoroutine(doShake(0.0f, 0.0f, 0.0f, 58.0f, 0.035f));
        yield return StartCoroutine(doShake(0.0f, 40.0f, 0.0f, 0.0f, 0.035f));
        yield return StartCoroutine(doShake(0.0f, 8.0f, 0.0f, 0.0f, 0.035f));

        completeAnimationStage();
    }

    /// <summary>
    /// Lerps the intro container from its current local position by the given offsets, with right
    /// and up positive. Timing uses realtimeSinceStartup, so it ignores Time.timeScale. The factor
    /// is updated after the yield, so the first frame shows the start position, and the final
    /// assignment covers any overshoot past 1.
    /// </summary>
    private IEnumerator doShake(float zLeft, float zRight, float zUp, float zDown, float zTimeToChange)
    {
        Vector3 startPos = m_IntroAnimContainer.transform.localPosition;
        Vector3 targetPos = startPos + new Vector3(-zLeft + zRight, -zDown + zUp, 0.0f);
        
        float startTime = Time.realtimeSinceStartup;
        float factor = 0.0f;
        
        while(factor < 1.0f)
        {
            m_IntroAnimContainer.transform.localPosition = Vector3.Lerp(startPos, targetPos, factor);

            yield return null;
            
            factor = (Time.realtimeSinceStartup - startTime)/zTimeToChange;
        }

        m_IntroAnimContainer.transform.localPosition = targetPos;
    }

    /// <summary>
    /// The opening 0.5 s wait uses scaled time, while the scale-up uses real time over
    /// Dbg_MainTextEnterTime, from the scale SetupAnimation restored to Vector3.one.
    /// </summary>
    private IEnumerator doMainTextEnter()
    {
        yield return new WaitForSeconds(0.5f);

        Vector3 startScale = m_MainLabel.transform.localScale;

        float startTime = Time.realtimeSinceStartup;
        float factor = 0.0f;
        
        while(factor < 1.0f)
        {
            m_MainLabel.transform.localScale = Vector3.Lerp(startScale, Vector3.one, factor);

            yield return null;
            
            factor = (Time.realtimeSinceStartup - startTime)/Dbg_MainTextEnterTime;
        }
        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_QUALIFY_TEXT_LANDED");

        m_MainLabel.transform.localScale = Vector3.one;

        m_IntroBottomBar.gameObject.SetActive(true);
        completeAnimationStage();
    }

	/// <summary>
	/// Picks the driver or sponsor texture by m_doDriverEnter and slides it back to the off-screen
	/// position stored in SetupAnimation.
	/// </summary>
	public IEnumerator removeCharacter()
	{
		UITexture tex = m_doDriverEnter ? m_DriverTex : m_SponsorTex;
		Vector3 offScreenPos = m_doDriverEnter ? m_DriverOffPos : m_SponsorOffPos;

		Vector3 startCharacterPos = tex.transform.position;
			
		float startTime = Time.realtimeSinceStartup;
		float factor = 0.0f;

		rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_QUALIFY_LOGO_IN_START");
			
		while(factor < 1.0f)
		{
			tex.transform.position = Vector3.Lerp(startCharacterPos, offScreenPos, factor);
					
			yield return null;
				
			factor = (Time.realtimeSinceStartup - startTime)/Dbg_MechanicEnterTime;
		}
		
		tex.transform.position = offScreenPos;	
	}
	
	/// <summary>
	/// The target widget's position is read every frame, so the slide follows the widget if it
	/// moves.
	/// </summary>
	private IEnumerator bringInCharacter()
	{
		UITexture tex = m_doDriverEnter ? m_DriverTex : m_SponsorTex;
		UIWidget widget = m_doDriverEnter ? m_DriverTargetWidget : m_SponsorTargetWidget;
		
		Vector3 startCharacterPos = tex.transform.position;
		
		float startTime = Time.realtimeSinceStartup;
		float factor = 0.0f;
		
		rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_QUALIFY_LOGO_IN_START");
		
		while(factor < 1.0f)
		{
			tex.transform.position = Vector3.Lerp(startCharacterPos, widget.transform.position, factor);
			
			yield return null;
			
			factor = (Time.realtimeSinceStartup - startTime)/Dbg_MechanicEnterTime;
		}
		
		tex.transform.position = widget.transform.position;	
	}
	
	/// <summary>
	/// Scales from Vector3.one rather than the cached initial scale, and raises the car 30 units
	/// from its cached local position.
	/// </summary>
	private IEnumerator shrinkAndMoveCar()
	{
		Vector3 targetScale = new Vector3(0.85f, 0.85f, 0.85f);
		Vector3 targetPos = new Vector3(m_mainCarInitialLocalPos.x, m_mainCarInitialLocalPos.y + 30f, m_mainCarInitialLocalPos.z);
		
		float startTime = Time.realtimeSinceStartup;
		float factor = 0.0f;
		
		while(factor < 1.0f)
		{
			m_MainCarTex.gameObject.transform.localScale = Vector3.Lerp(Vector3.one, targetScale, factor);
			m_MainCarTex.gameObject.transform.localPosition = Vector3.Lerp(m_mainCarInitialLocalPos, targetPos, factor);
			
			yield return null;
			
			factor = (Time.realtimeSinceStartup - startTime)/Dbg_CarShrinkTime;
		}

		m_MainCarTex.gameObject.transform.localScale = targetScale;
		m_MainCarTex.gameObject.transform.localPosition = targetPos;
	}
	
	#endregion
	
	#region Slide On / Off
	
	/// <summary>
	/// After sliding in, spins the grid to three places before CarPosition, clamped to 1–20; for
	/// example, CarPosition 5 gives 2. When the spin stops, it clears the blur and schedules the
	/// highlight that completes GridDisplayEnter.
	/// </summary>
	private IEnumerator slideOnGridContainer()
	{
		float startTime = Time.realtimeSinceStartup;
		float factor = 0.0f;
		
		Vector3 startPos = m_GridContainer.transform.position;
		while(factor < 1.0f)
		{
			Vector3 pos = Vector3.Lerp(startPos, m_gridContainerOriginalPos, factor);
			m_GridContainer.transform.position = pos;
			
			yield return null;
			
			factor = (Time.realtimeSinceStartup - startTime)/m_gridSlideOnTime;
		}
		m_GridContainer.transform.position = m_gridContainerOriginalPos;

		int posToSpinTo = Mathf.Clamp(m_qualifyInfo.CarPosition - 3, 1, 20);

		if(posToSpinTo < 1)
		{
			posToSpinTo = m_GridSpinner.Dbg_NumberOfGridPlaces + m_GridSpinner.Dbg_NumberDummyPlaces + posToSpinTo;
		}
		else if(posToSpinTo > m_GridSpinner.Dbg_NumberOfGridPlaces)
		{
			int diff = Mathf.Abs(posToSpinTo - m_GridSpinner.Dbg_NumberOfGridPlaces);
			posToSpinTo = diff;
		}

		m_GridSpinner.SpinToPosition(true, posToSpinTo, Dbg_InitialGridSpinTime);
		while(m_GridSpinner.IsSpinning)
		{
			yield return null;
		}
		
		m_GridSpinner.SetGridMarkerBlur(rcRTMQualifyBlurController.BlurType.NoBlur);
		m_GridSpinner.SetGridCarBlur(rcRTMQualifyBlurController.BlurType.NoBlur);
		
		StartCoroutine(doPositionHighlight(Dbg_InitialHighlightPosTime));
	}
	
	/// <summary>
	/// Slides the side bar in, then spins the position spinner to CarPosition, wrapped using the
	/// grid spinner's place counts. It does not complete the stage; updateCarExit waits for this
	/// spin to stop.
	/// </summary>
	private IEnumerator slideOnSideBar()
	{
		float startTime = Time.realtimeSinceStartup;
		float factor = 0.0f;
		
		Vector3 startPos = m_SideBar.transform.position;

        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_QUALIFY_SPINNER_START");

		while(factor < 1.0f)
		{
			Vector3 pos = Vector3.Lerp(startPos, m_sideBarOriginalPos, factor);
			m_SideBar.transform.position = pos;
			yield return null;
		
			factor = (Time.realtimeSinceStartup - startTime)/m_gridSlideOnTime;
		}
		m_SideBar.transform.position = m_sideBarOriginalPos;
	
		// If Dbg_NumberOfGridPlaces were 20, a CarPosition of 21 would wrap to 1.
		int posToSpinTo = m_qualifyInfo.CarPosition;

		if(posToSpinTo < 1)
		{
			posToSpinTo = m_GridSpinner.Dbg_NumberOfGridPlaces + m_GridSpinner.Dbg_NumberDummyPlaces + posToSpinTo;
		}
		else if(posToSpinTo > m_GridSpinner.Dbg_NumberOfGridPlaces)
		{
			int diff = Mathf.Abs(posToSpinTo - m_GridSpinner.Dbg_NumberOfGridPlaces);
			posToSpinTo = diff;
		}

		m_PositionSpinner.SpinToPosition(false, posToSpinTo, Dbg_InitialGridSpinTime);

        yield return new WaitForSeconds(0.3f);
        TriggerSpinnerAudio(0);
	}
	
	/// <summary>
	/// First aligns each element's y with its proxy, so the slide from the off-screen positions set
	/// by moveSponsorInfoOffScreen runs horizontally. After the landed sound and
	/// Dbg_PreEndSwipePause, the stage completes and the state reaches COMPLETE.
	/// </summary>
	private IEnumerator bringInSponsorTop()
	{
        m_SponsorLogo.transform.position = new Vector3(m_SponsorLogo.transform.position.x, m_SponsorLogoProxy.transform.position.y, m_SponsorLogo.transform.position.z);
        m_SponsorLabel.transform.position = new Vector3(m_SponsorLabel.transform.position.x, m_SponsorLabelProxy.transform.position.y, m_SponsorLabel.transform.position.z);

	    Vector3 startLogoPos = m_SponsorLogo.transform.position;
        Vector3 startLabelsPos = m_SponsorLabel.transform.position;
		
		float startTime = Time.realtimeSinceStartup;
		float factor = 0.0f;
		rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_QUALIFY_LOGO_IN_START");
		while(factor < 1.0f)
		{
			Vector3 logoPos = Vector3.Lerp(startLogoPos, m_SponsorLogoProxy.transform.position, factor);
		    m_SponsorLogo.transform.position = logoPos;

		    Vector3 labelsPos = Vector3.Lerp(startLabelsPos, m_SponsorLabelProxy.transform.position, factor);
	        m_SponsorLabel.transform.position = labelsPos;
			
			yield return null;
			
			factor = (Time.realtimeSinceStartup - startTime)/Dbg_SponsorEnterTime;
		}
		
		m_SponsorLogo.transform.position = m_SponsorLogoProxy.transform.position;
	    m_SponsorLabel.transform.position = m_SponsorLabelProxy.transform.position;
		
		rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_QUALIFY_LOGO_IN_LANDED");
		
		yield return new WaitForSeconds(Dbg_PreEndSwipePause);
		
		completeAnimationStage();
	}
	
	#endregion

	private void updateIntroLensFlare()
	{
		if(!m_startedAnim)
		{
			StartCoroutine(doIntroLensFlare());
			m_startedAnim = true;
		}
    }

	/// <summary>
	/// The lens flare stage is only a timed wait of Dbg_IntroLensFlareTime.
	/// </summary>
	private IEnumerator doIntroLensFlare()
	{
		yield return new WaitForSeconds(Dbg_IntroLensFlareTime);
		completeAnimationStage();
	}

	/// <summary>
	/// Uses scaled time, unlike the real-time lerps, so a changed Time.timeScale stretches or
	/// shrinks these pauses.
	/// </summary>
	private IEnumerator CompleteAnimAfterTime(float zTime)
	{
		yield return new WaitForSeconds(zTime);
		completeAnimationStage();
	}
}
