/*
 * Runs a tutorial screen that slides one or two localized message labels in from the side and
 * then, on tap-to-continue, completes the current tutorial step and moves to the mode the tutorial
 * controller names next. Transition fills the labels and starts the SlideIn coroutines on the
 * first frame of entering. UpdateManual reads the same tap both to cut running slides short and to
 * advance. The shared coroutineCount and skipSlide fields link the two: while any slide is running
 * a tap only sets skipSlide, so the first tap finishes the animation and a later tap advances.
 */
using UnityEngine;
using System.Collections;

public class rcScreen_Tutorial : rcModeBase
{
	private string m_localisedPageTitle;
	public UILabel tutLabel1;
	public UILabel tutLabel2;
	
	protected override Mode GetMode() { return Mode.Screen_Tutorial; }
	protected override string GetLayerName() { return "Layer_Screen_Tutorial"; }
	
	/// <summary>
	/// Number of SlideIn coroutines still running; UpdateManual treats any value above zero as
	/// "animation in progress".
	/// </summary>
	public int coroutineCount;
	public bool skipSlide;
	public override void AwakeManual()
	{
		this.hasTapToContinueButton = true;
		this.hasCheckerBackground = true;
		this.hasBackButton = false;
		this.useCommonScreenUI = true;
		
		base.AwakeManual();
	}
	
	protected override void cacheTranslatedStrings()
	{
		base.cacheTranslatedStrings();
		this.m_localisedPageTitle = Localization.Get("TUT_TITLE_OBJECTIVE");
	}

	
	public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode)
	{
		base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);
		
		// Only runs once, on the first frame of entering; skipSlide is reset so a skip from an
		// earlier visit does not cut these slides short.
		if(zDirection > 0 && zFirstFrame)
		{
			this.skipSlide = false;
			commonScreenUI.SetPageTitle(m_localisedPageTitle);
			if(rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.BuyCar)
			{
				string tutorialTerms = Localization.Get("TUT_MESSAGE_FIRST_CHAMP");
				this.tutLabel1.text = tutorialTerms;
				this.tutLabel2.text = string.Empty;
				StartCoroutine(this.SlideIn(this.tutLabel1.gameObject, -1000.0f, 0.7f, 0.0f));
			}
			else
			{
				string tutorialTerms = Localization.Get("TUT_INTRODUCTION1");
				// The localized text must contain a newline, since Substring is given the index
				// directly. For "Hello\nWorld" the index is 5, so label 1 gets "Hello" and label 2
				// gets "\nWorld", keeping the newline.
				int firstNewLineIdx = tutorialTerms.IndexOf('\n');
				string labelText1 = tutorialTerms.Substring(0, firstNewLineIdx);
				string labelText2 = tutorialTerms.Substring(firstNewLineIdx, tutorialTerms.Length - firstNewLineIdx);
				this.tutLabel1.text = labelText1;
				this.tutLabel2.text = labelText2;
				StartCoroutine(this.SlideIn(this.tutLabel1.gameObject, -1000.0f, 0.7f, 0.0f));
				// Label 2 waits 1.5 seconds before its 0.6-second slide, so it arrives after label
				// 1.
				StartCoroutine(this.SlideIn(this.tutLabel2.gameObject, -1000.0f, 0.6f, 1.5f));
			}
		}
	}
	
	/// <summary>
	/// Moves the object by distance on x, waits delay seconds, then interpolates back to its
	/// original local position over `over` seconds. With distance -1000 and over 0.7, after 0.35
	/// seconds time/over is 0.5 and the object sits 500 units left of its rest position.
	/// </summary>
	private IEnumerator SlideIn(GameObject go, float distance, float over, float delay)
	{
		this.coroutineCount++;
		Vector3 startPos = go.transform.localPosition;
		go.transform.localPosition = startPos + new Vector3(distance, 0.0f, 0.0f);
		
		float time = 0.0f;
		while(time < delay)
		{
			time += Time.deltaTime;
			yield return null;
			
			// skipSlide is checked after the yield, so a skip ends the wait on the next frame.
			if(this.skipSlide)
			{
				time = delay;
			}
		}
		
		time = 0.0f;
		while(time < over)
		{
			time += Time.deltaTime;
			go.transform.localPosition = Vector3.Lerp(startPos+new Vector3(distance,0.0f,0.0f), startPos, time/over);
			yield return null;
			
			if(this.skipSlide)
			{
				time = over;
			}
		}
		
		// Snaps exactly to the start position, since the last lerp step may not land on 1.
		go.transform.localPosition = startPos;
		this.coroutineCount--;
	}
	
	public override void UpdateManual(float zRealDT, float zDT)
	{
		base.UpdateManual(zRealDT, zDT);

		// This check runs even while the screen is not fully active, so a tap during the entry
		// transition still speeds up the slides.
		if(this.commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.TapToContinue) && this.coroutineCount > 0)
		{
			this.skipSlide = true;
		}
		
		if(FullyActive)
		{
			if(!this.commonScreenUI.PopupWindowActive &&
				commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.TapToContinue))
			{
				if(this.coroutineCount > 0)
				{
					this.skipSlide = true;
				}
				else
				{
					if(rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.BuyCar)
					{
						rcTutorialController.Instance().CompleteCurrentTutorial();
						this.commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Menu);
						setupNewChampionship();
					}
					
					rcTutorialController.Instance().CompleteCurrentTutorial();
					this.StartAutoTrans(rcTutorialController.Instance().CurrentMode, false, 0.5f, false);
				}
			}
		}
		else
		{
			this.RunAutoTrans(zRealDT);
		}
	}
	
	private void setupNewChampionship()
	{
		rtmGameData.Instance.SetActiveChampionship(rtmGameData.Instance.user.currentCar.GetHighestChampCanRaceIn());
		rtmGameData.Instance.ActiveChampionship.StartChampionship();
		LoadedGameData.Instance().CurrentRaceData = new rcRTMRaceData();
		LoadedGameData.Instance().CurrentRaceData.startingPos = 3;
	}

}
