/*
 * Builds and drives the shared overlay shown over every microgame: a tap-now prompt with a
 * darkening layer, timed title and description messages, a tutorial popup, challenge slots, a
 * pause screen and a horizontal swipe transition. The constructor resolves every widget by fixed
 * hierarchy paths under the UI root, so renaming a node in the scene breaks construction. After
 * that the owner is expected to call the Update methods each frame. UpdateTapNowPromptTransitions
 * animates the prompt, UpdateMicroGameMessage runs the message timers, and UpdateSwipeTransition
 * positions the swipe from a 0..1 progress value.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommonMicroGameUI : BaseUI
{
	/// <summary>
	/// Seconds a message stays up before UpdateMicroGameMessage hides it, since the timers advance
	/// by Time.deltaTime.
	/// </summary>
	private float messageDuration = 5f;

	public Transform tapPromptRoot;

	public UILabel tapPromptTitle;

	public UILabel tapPromptText;

	public UISprite tapPromptMakeDarker;

	public UILabel microGameName;

	public UILabel microGameMessageTitle;

	public UILabel microGameMessageDescription;

	public UILabel microgameTutorialMessage;

	public UILabel microgamePromptMessage;

	/// <summary>
	/// Elapsed seconds for the title message; -1 marks a message that never times out, because the
	/// timer is then neither advanced nor able to reach messageDuration.
	/// </summary>
	public float messageTitleTimer;

	private bool showMessageTitle;

	public float messageDescriptionTimer;

	private bool showMessageDescription;

	private UITexture microGameMessageTitleback;

	public Transform swipeTransition;

	/// <summary>
	/// Width of the "Black" sprite, captured in the constructor; the swipe moves twice this
	/// distance over its full progress.
	/// </summary>
	private float swipeTranslation;

	public GameObject pauseDisplay;

	public List<GameObject> ChallengeProxyObjs = new List<GameObject>();

	public rcRTMPopupBase TapNowPromptControl { get; private set; }

	public bool TapNowPromptFullyActive => TapNowPromptControl.IsFullyActive;

	public bool TapNowPromptActive => TapNowPromptControl.IsActive;

	public rcMicrogame_Common_UISettings microgameUISettings { get; private set; }

	public CommonMicroGameUI(Transform zUIRoot)
		: base(zUIRoot, true)
	{
		// Several roots are switched on while their children are looked up and switched off again
		// at the end, so every overlay starts hidden.
		microgameUISettings = uiRoot.Find("MicrogameUISettings").GetComponent<rcMicrogame_Common_UISettings>();
		TapNowPromptControl = new rcRTMTapNowPopup(uiRoot.Find("UICamera_MicroGame_Common/Anchor/Panel/Anchor TapNowPrompt"));
		tapPromptRoot = uiRoot.Find("UICamera_MicroGame_Common/Anchor/Panel/Anchor TapNowPrompt");
		tapPromptRoot.gameObject.SetActive(value: true);
		tapPromptTitle = tapPromptRoot.Find("Label_Title").GetComponent<UILabel>();
		tapPromptText = tapPromptRoot.Find("Label_Text").GetComponent<UILabel>();
		tapPromptMakeDarker = tapPromptRoot.Find("MakeDarker").GetComponent<UISprite>();
		Transform anchor = uiRoot.Find("UICamera_MicroGame_Common/Anchor/Panel/Anchor Top");
		microGameMessageTitle = anchor.Find("Label_MessagingTitle").GetComponent<UILabel>();
		microGameMessageTitleback = microGameMessageTitle.gameObject.GetComponentInChildren<UITexture>();
		microGameMessageTitle.gameObject.SetActive(value: false);
		microgamePromptMessage = anchor.Find("Prompt").GetComponent<UILabel>();
		microgamePromptMessage.gameObject.SetActive(value: false);
		anchor = uiRoot.Find("UICamera_MicroGame_Common/Anchor/Panel/Anchor Top Left");
		microGameName = anchor.Find("Label_MessagingTitle").GetComponent<UILabel>();
		anchor = uiRoot.Find("UICamera_MicroGame_Common/Anchor/Panel/Anchor Bottom Right");
		microGameMessageDescription = anchor.Find("Label_MessagingDescription").GetComponent<UILabel>();
		microGameMessageDescription.gameObject.SetActive(value: false);
		anchor = uiRoot.Find("UICamera_MicroGame_Common/Anchor/Panel/Anchor Centre");
		microgameTutorialMessage = anchor.Find("Tutorial_Explanation").GetComponent<UILabel>();
		microgameTutorialMessage.gameObject.SetActive(value: false);
		tutorialPopupWindow = new rcRTMTutorialPopup(uiRoot.Find("UICamera_MicroGame_Common/AnchorPopupWindowTutorial"));
		tutorialPopupWindow.Root.gameObject.SetActive(value: true);
		ChallengeProxyObjs.Add(uiRoot.Find("UICamera_MicroGame_Common/Anchor/Panel/Anchor Centre/Challenges/ChallengeProxyObj1").gameObject);
		ChallengeProxyObjs.Add(uiRoot.Find("UICamera_MicroGame_Common/Anchor/Panel/Anchor Centre/Challenges/ChallengeProxyObj2").gameObject);
		ChallengeProxyObjs.Add(uiRoot.Find("UICamera_MicroGame_Common/Anchor/Panel/Anchor Centre/Challenges/ChallengeProxyObj3").gameObject);
		ChallengeProxyObjs.Add(uiRoot.Find("UICamera_MicroGame_Common/Anchor/Panel/Anchor Centre/Challenges/ChallengeProxyObj4").gameObject);
		pauseDisplay = uiRoot.Find("UICamera_MicroGame_Common/Anchor/Panel/Anchor Centre/PausedScreen").gameObject;
		swipeTransition = uiRoot.Find("UICamera_MicroGame_Common/Anchor/Panel/SwipeTransition");
		UISprite blackSprite = swipeTransition.Find("Black").GetComponent<UISprite>();
		UISprite blendSprite = swipeTransition.Find("BlackBlend").GetComponent<UISprite>();
		// The blend strip is anchored to run along the left edge of the black panel and to reach
		// 100 units past its top and bottom.
		blendSprite.leftAnchor.Set(0f, -blackSprite.width);
		blendSprite.rightAnchor.Set(0f, 6f);
		blendSprite.topAnchor.Set(1f, 100f);
		blendSprite.bottomAnchor.Set(0f, -100f);
		swipeTranslation = blackSprite.width;
		rcRTMButton[] buttons = uiRoot.GetComponentsInChildren<rcRTMButton>(true);
		// Every rcRTMButton under the root, including inactive ones, has its clicks routed to
		// OnClicks.
		foreach (rcRTMButton button in buttons)
		{
			button.OnClickList = OnClicks;
		}
		tapPromptRoot.gameObject.SetActive(value: false);
		swipeTransition.gameObject.SetActive(value: false);
		tutorialPopupWindow.Root.gameObject.SetActive(value: false);
	}

	public void ActivateSwipeTransition()
	{
		swipeTransition.gameObject.SetActive(value: true);
		// Starting at progress 0 puts the swipe at x = 0 before the first update can move it.
		UpdateSwipeTransition(0f);
	}

	public void UpdateSwipeTransition(float zProgress)
	{
		Vector3 localPosition = swipeTransition.localPosition;
		// The offset is truncated to whole units. For example, with a black width of 1024,
		// progress 0.5 gives x = 1024 and progress 1 gives 2048.
		localPosition.x = (int)(zProgress * swipeTranslation * 2f);
		swipeTransition.localPosition = localPosition;
	}

	public void ActivateTapNowPrompt(string zTitle, string zText, string zButton1)
	{
		TapNowPromptControl.Activate();
		// Progress is set to 1 at once, so the darkening in UpdateTapNowPromptTransitions starts
		// at its full value.
		TapNowPromptControl.Progress = 1f;
		tapPromptRoot.gameObject.SetActive(value: true);
		tapPromptTitle.text = zTitle;
		tapPromptText.text = zText;
		tapPromptTitle.gameObject.SetActive(value: true);
		tapPromptText.gameObject.SetActive(value: true);
	}

	public void DismissTapNowPrompt()
	{
		TapNowPromptControl.Dismiss();
		tapPromptTitle.gameObject.SetActive(value: false);
		tapPromptText.gameObject.SetActive(value: false);
	}

	public void UpdateTapNowPromptTransitions(float zDT, float zFinalTimeScale, bool zHideMarkDarker = false)
	{
		if (TapNowPromptControl.IsActive)
		{
			// The frame delta is scaled by 20 before it is handed to the popup transition.
			zDT *= 20f;
			// A true result from UpdateTransitions switches the whole prompt root off.
			if (TapNowPromptControl.UpdateTransitions(zDT, 0.5f, 3f))
			{
				tapPromptRoot.gameObject.SetActive(value: false);
			}
			// The darkening alpha follows the prompt's progress up to 0.6, or stays 0 when
			// zHideMarkDarker is set. For example, progress 0.5 gives 0.3.
			float darkerAlpha = Mathf.Lerp(0f, zHideMarkDarker ? 0f : 0.6f, TapNowPromptControl.Progress);
			tapPromptMakeDarker.alpha = darkerAlpha;
		}
	}

	public void UpdateMicroGameMessage()
	{
		// Title and description run independent timers, and each one hides only its own label when
		// it reaches messageDuration.
		if (showMessageTitle)
		{
			if (messageTitleTimer >= messageDuration)
			{
				HideMessages();
			}
			if (messageTitleTimer != -1f)
			{
				messageTitleTimer += Time.deltaTime;
			}
		}
		if (showMessageDescription)
		{
			if (messageDescriptionTimer >= messageDuration)
			{
				HideMessages(title: false);
			}
			if (messageDescriptionTimer != -1f)
			{
				messageDescriptionTimer += Time.deltaTime;
			}
		}
	}

	public void ShowMessage(string message, rcMicrogame_Common_UISettings.TitleTextStyle zTextStyle, bool title = true, bool useDefaultTiming = true)
	{
		// Success picks the success colour and Neutral the neutral colour; any other style falls
		// through to the failure colour.
		Color messageColour = ((zTextStyle != rcMicrogame_Common_UISettings.TitleTextStyle.Success) ? ((zTextStyle == rcMicrogame_Common_UISettings.TitleTextStyle.Neutral) ? microgameUISettings.m_TitleColourNeutral : microgameUISettings.m_TitleColourFailure) : microgameUISettings.m_TitleColourSuccess);
		if (title)
		{
			microGameMessageTitle.text = message;
			microGameMessageTitle.color = messageColour;
			// The background texture under the title is tinted with the same colour as the text.
			microGameMessageTitleback.color = messageColour;
			microGameMessageTitle.gameObject.SetActive(value: true);
			microGameMessageTitle.overflowMethod = UILabel.Overflow.ResizeFreely;
			// Passing useDefaultTiming = false stores -1, which keeps the message up until
			// HideMessages is called.
			messageTitleTimer = (useDefaultTiming ? 0 : (-1));
			showMessageTitle = true;
		}
		else
		{
			microGameMessageDescription.text = message;
			microGameMessageDescription.color = messageColour;
			microGameMessageDescription.gameObject.SetActive(value: true);
			messageDescriptionTimer = (useDefaultTiming ? 0 : (-1));
			showMessageDescription = true;
		}
	}

	/// <summary>
	/// Does the same as the styled overload, but leaves the label colours as they were last set.
	/// </summary>
	public void ShowMessage(string message, bool title, bool useDefaultTiming = true)
	{
		if (title)
		{
			microGameMessageTitle.text = message;
			microGameMessageTitle.gameObject.SetActive(value: true);
			messageTitleTimer = (useDefaultTiming ? 0 : (-1));
			showMessageTitle = true;
		}
		else
		{
			microGameMessageDescription.text = message;
			microGameMessageDescription.gameObject.SetActive(value: true);
			messageDescriptionTimer = (useDefaultTiming ? 0 : (-1));
			showMessageDescription = true;
		}
	}

	/// <summary>
	/// Hides only one of the two labels: the title by default, or the description when title is
	/// false. Its timer is reset to 0 and its flag cleared, so UpdateMicroGameMessage stops
	/// tracking it.
	/// </summary>
	public void HideMessages(bool title = true)
	{
		if (title)
		{
			microGameMessageTitle.gameObject.SetActive(value: false);
			messageTitleTimer = 0f;
			showMessageTitle = false;
		}
		else
		{
			microGameMessageDescription.gameObject.SetActive(value: false);
			messageDescriptionTimer = 0f;
			showMessageDescription = false;
		}
	}
}
