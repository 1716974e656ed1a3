/*
 * Shows a horizontally scrolling strip of paint-job buttons for one car, slides it on and off
 * screen, previews paint changes through a vehicle shader config, and writes selections and
 * purchases to the user's data. PerpareCustomiseCar must run first: it stores the controller,
 * shader config, car and show/hide callbacks, then builds the buttons. Initialise runs lazily from
 * Update after a few active frames and sizes the container and clip region to the screen.
 * DisplayCustomiseCar and DismissCustomiseCar both drive the MoveOnOff coroutine, which sets the
 * showing state, fires the callbacks and, after hiding, rebuilds the buttons. While showing,
 * Update fades buttons near the clip edges and toggles the arrows, and paint swaps are throttled
 * by lastSwapTime against paintSwapTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class rcRTMCustomiseCar : MonoBehaviour
{
	/// <summary>
	/// Callback type for onShowDelegate, fired as the slide-on starts, and onHideDelegate, fired
	/// once the slide-off ends.
	/// </summary>
	public delegate void ShowHideDelegate ();
	private ShowHideDelegate onShowDelegate = null;
	private ShowHideDelegate onHideDelegate = null;
	public GameObject OnPos = null;
	public GameObject OffPos = null;
	/// <summary>
	/// Seconds passed to DoPaintJobSwap; ButtonSelected, ToggleCustomCar and EnableButtons also use
	/// it, plus 0.01, as the lockout after a swap.
	/// </summary>
	private float paintSwapTime = 1.1f;
	private float moveOnOffTime = 0.5f;
	public GameObject Background = null;
	public bool alwaysShowPrices = false;
	public UIScrollView scrollView = null;

	public Transform scrollViewGrid = null;
	/// <summary>
	/// Grid-local step between buttons, so created buttons sit at x = 0, 140, 280 and so on.
	/// </summary>
	private int xSpacing = 140;
	public GameObject container = null;
	public rcRTMButton customiseBackButton = null;
	public UISprite customiseBackButtonSprite = null;
	public UIPanel parentPanel = null;
	public GameObject leftArrow = null;
	public GameObject rightArrow = null;
	public bool IsScrolling = false;
	private float lastX;

	private GameObject buttonPrefab;
	private List<rcRTMCustomiseButton> buttons = new List<rcRTMCustomiseButton>();
	/// <summary>
	/// Paint job index of the highlighted button, or -1 until ReallyPerpareCustomiseCar sets it.
	/// </summary>
	private int selectedButtonId = -1;

	/// <summary>
	/// Alpha of a fully faded button; Update also treats an end button at or below it as off-screen
	/// and shows that arrow.
	/// </summary>
	private float fullFadeAlpha = 0.3f;
	private float xMargins = 110;

	private rcGameController m_gameController = null;
	private rcVehicleShaderConfig m_shaderConfig = null;
	
	private rtmCar m_car = null;
	/// <summary>
	/// Paint job at preparation time, compared on dismiss to decide whether to send the analytics
	/// event.
	/// </summary>
	private int m_startSelectedPaintJob = -1;
	private float lastSwapTime = 0;

	private bool m_isLocked = false;

	/// <summary>
	/// Container x offset between the shown position (0) and the hidden position (-onoffDiff).
	/// </summary>
	private float onoffDiff;

	private bool showing = false;
	private bool doFading = false;
	private bool initialised = false;
	public rtmCar Car
	{
		get
		{
			return m_car;
		}
	}

	public bool Showing
	{
		get
		{
			return showing;
		}
	}

	private void Awake ()
	{
		Background.gameObject.SetActive(false);
		leftArrow.SetActive(false);
		rightArrow.SetActive(false);
		customiseBackButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Checked before it is decremented, so Initialise runs on the sixth Update in which the object
	/// is active (values 5, 4, 3, 2, 1, 0).
	/// </summary>
	private int initTicks = 5;
	private void Initialise ()
	{
		// ReallyPerpareCustomiseCar instantiates this prefab for each button.
		buttonPrefab = (GameObject)Resources.Load("SystemPrefabs/CustomiseCarButton");


		customiseBackButton.gameObject.SetActive(false);

		UIWidget containerWidget = container.GetComponent<UIWidget>();
		UIRoot theRoot = rcObjectMgr.gameController.CommonScreenUI.uiRoot.GetComponent<UIRoot>();
		containerWidget.width = rtmLeaderboardHelper.GetScreenEffectiveWidth(theRoot, rcObjectMgr.gameController.CommonScreenUI.uiPanel);

		onoffDiff = OnPos.transform.localPosition.x - OffPos.transform.localPosition.x;
		container.transform.localPosition = new Vector3(-onoffDiff, 0, 0);
		// Clip width is the container width less xMargins on each side, e.g. 1000 - 220 = 780; x,
		// y and height come from the current final clip region.
		scrollView.panel.baseClipRegion = new Vector4(scrollView.panel.finalClipRegion.x, scrollView.panel.finalClipRegion.y,
		                                              containerWidget.width - xMargins * 2, scrollView.panel.finalClipRegion.w);
		Background.gameObject.SetActive(false);
		customiseBackButton.gameObject.SetActive(false);

		// Edges are relative to the clip centre: a 780 clip gives ±390, and Update fades against
		// them.
		rightEdge = scrollView.panel.baseClipRegion.z * 0.5f;
		leftEdge = -scrollView.panel.baseClipRegion.z * 0.5f;

		initialised = true;
	}

	/// <summary>
	/// Linear search by ID; returns null when nothing matches, e.g. before preparation when the ID
	/// is -1.
	/// </summary>
	public rcRTMCustomiseButton GetSelectedButton ()
	{
		for (int i = 0; i < buttons.Count; i++)
		{
			if (buttons[i].ID == selectedButtonId)
			{
				return buttons[i];
			}
		}
		return null;
	}

	private float rightEdge;
	private float leftEdge;
	private void Update ()
	{
		if (!initialised && gameObject.activeInHierarchy)
		{
			if (initTicks <= 0)
			{
				Initialise();
			}
			initTicks--;
		}
		// Also guards the buttons[0] and last-button lookups below.
		if (!showing || buttons.Count == 0)
		{
			return;
		}
		if (doFading)
		{
			for (int i = 0; i < buttons.Count; i++)
			{
				rcRTMCustomiseButton theButton = buttons[i];
				// Right edge of the button in the scroll view's parent space, taken as its
				// position plus half the texture width.
				float screenX = scrollView.transform.localPosition.x + theButton.transform.localPosition.x + theButton.normalTexture.width * 0.5f;
				float rightDist = rightEdge - screenX;
				// Proportion of the soft clip band the button has cleared, e.g. softness 40 and
				// distance 20 give 0.5, so alpha = Lerp(0.3, 1, 0.5) = 0.65.
				float fadeFactor = Mathf.Clamp01(rightDist / scrollView.panel.clipSoftness.x);
				// The left edge is tested only when the right side is fully inside, so one factor
				// covers both sides.
				if (fadeFactor == 1)
				{
					float leftX = scrollView.transform.localPosition.x + theButton.transform.localPosition.x - theButton.normalTexture.width * 0.5f;
					float leftDist = leftX - leftEdge;
					fadeFactor = Mathf.Clamp01(leftDist / scrollView.panel.clipSoftness.x);
				}
				// The same alpha goes to all five widgets of the button; their RGB is kept.
				theButton.normalTexture.color = new Color(theButton.normalTexture.color.r,
				                                          theButton.normalTexture.color.g,
				                                          theButton.normalTexture.color.b,
				                                          							Mathf.Lerp(fullFadeAlpha, 1.0f, fadeFactor));
				theButton.selectedSprite.color = new Color(theButton.selectedSprite.color.r,
				                                           theButton.selectedSprite.color.g,
				                                           theButton.selectedSprite.color.b,
				                                           						   Mathf.Lerp(fullFadeAlpha, 1.0f, fadeFactor));
				theButton.buyButtonPremiumSprite.color = new Color(theButton.buyButtonPremiumSprite.color.r,
				                                                   theButton.buyButtonPremiumSprite.color.g,
				                                                   theButton.buyButtonPremiumSprite.color.b,
				                                                   						  Mathf.Lerp(fullFadeAlpha, 1.0f, fadeFactor));
				theButton.buyButtonSoftSprite.color = new Color(theButton.buyButtonSoftSprite.color.r,
				                                                theButton.buyButtonSoftSprite.color.g,
				                                                theButton.buyButtonSoftSprite.color.b,
				                                                							   Mathf.Lerp(fullFadeAlpha, 1.0f, fadeFactor));
				theButton.costTextSoft.color = new Color(theButton.costTextSoft.color.r,
				                                         theButton.costTextSoft.color.g,
				                                         theButton.costTextSoft.color.b,
				                                         					  Mathf.Lerp(fullFadeAlpha, 1.0f, fadeFactor));
			}
		}
		bool showLeft = (buttons[0].normalTexture.color.a <= fullFadeAlpha);
		if (leftArrow.activeInHierarchy != showLeft)
		{
			leftArrow.SetActive(showLeft);
		}
		bool showRight = (buttons[buttons.Count - 1].normalTexture.color.a <= fullFadeAlpha);
		if (rightArrow.activeInHierarchy != showRight)
		{
			rightArrow.SetActive(showRight);
		}
		// Compares world x with the value saved on the previous Update.
		IsScrolling = scrollView.transform.position.x != lastX;
		lastX = scrollView.transform.position.x;
	}

	public void BoughtCar ()
	{
		// Makes the highlighted paint job the car's current one in user data.
		m_car.userPaintJob = selectedButtonId;
		rtmGameData.Instance.user.SetUserCarPaintJob(m_car, m_car.userPaintJob);
	}

	public void ToggleCustomCar ()
	{
		// Dismisses only when showing and no swap happened within the last paintSwapTime + 0.01
		// seconds; every other case runs the slide-on again.
		if (showing && Time.time - lastSwapTime > (paintSwapTime + 0.01f))
		{
			DismissCustomiseCar(true);
		}
		else
		{
			DisplayCustomiseCar();
		}
	}

	public void DismissCustomiseCar (bool doTransition, bool fast = false)
	{
		if (rtmGameData.Instance.user.GetUserCarPaintJob(m_car) != m_startSelectedPaintJob)
		{
			FuseSDK.RegisterEvent("game", "ChangedPaintJob", "PaintJob_" + m_car.factoryCarType + "-" + rtmGameData.Instance.user.GetUserCarPaintJob(m_car), new Hashtable());
		}

		// If a preview differs from the stored paint job, swaps the shader back to the stored one
		// before sliding off.
		if (doTransition && selectedButtonId != rtmGameData.Instance.user.GetUserCarPaintJob(m_car))
		{
			string from = m_gameController.VehicleFactory.GetPaintConfigName(selectedButtonId, m_car.factoryCarType);
			string to = m_gameController.VehicleFactory.GetPaintConfigName(rtmGameData.Instance.user.GetUserCarPaintJob(m_car), m_car.factoryCarType);
			SwitchPaintJob(from, to);
		}
		customiseBackButtonSprite.color = Color.white;
		StartCoroutine(MoveOnOff(false, fast));
	}

	public void DisplayCustomiseCar ()
	{
		StartCoroutine(MoveOnOff(true, false));
	}

	/// <summary>
	/// Factor is computed after each yield, so the first frame sits at startPos; the loop ends by
	/// snapping to endPos. With moveOnOffTime 0.5, after 0.25 s factor is 0.5 and the container is
	/// halfway, while fast divides by 0.01 and ends on the next frame.
	/// </summary>
	private IEnumerator MoveOnOff (bool on, bool fast)
	{
		if (on)
		{
			Background.gameObject.SetActive(true);
			showing = true;
			if (onShowDelegate != null)
			{
				onShowDelegate();
			}
		}
		Vector3 startPos = container.transform.localPosition;
		Vector3 endPos = new Vector3(on ? 0 : -onoffDiff, startPos.y, 0);
		float startTime = Time.time;
		float factor = 0.0f;
		while (factor < 1.0f)
		{
			container.transform.localPosition = Vector3.Lerp(startPos, endPos, factor);
			yield return null;
			factor = (Time.time - startTime) / (fast ? 0.01f : moveOnOffTime);
		}
		container.transform.localPosition = endPos;
		if (!on)
		{
			Background.gameObject.SetActive(false);
			showing = false;
			if (onHideDelegate != null)
			{
				onHideDelegate();
			}
			// Rebuilds the strip so it matches m_car, which PerpareCustomiseCar may have replaced
			// during the slide-off.
			ReallyPerpareCustomiseCar();
		}
		else
		{
			StartCoroutine(ResetPosition());
		}
	}

	public void ReallyPerpareCustomiseCar ()
	{
		for (int i = 0; i < buttons.Count; i++)
		{
			DestroyImmediate(buttons[i].gameObject);
		}
		buttons.Clear();
		
		// A locked car that is not in the garage previews its default paint instead of the user's
		// paint job.
		if (m_isLocked && !rcObjectMgr.playerSettings.userGarage.Contains(m_car.carID))
		{
			selectedButtonId = rcObjectMgr.gameController.VehicleFactory.GetDefaultPaintConfigIndex(m_car.factoryCarType);
		}
		else
		{
			selectedButtonId = m_car.userPaintJob;
		}
		m_startSelectedPaintJob = selectedButtonId;
		lastSwapTime = 0.0f;
		scrollView.ResetPosition();
		
		int paintJobs = m_gameController.VehicleFactory.GetNumPaintJobs(m_car.factoryCarType);
		float xPos = 0;
		buttons.Clear();
		List<int> boughtPaintJobs = rtmGameData.Instance.user.GetUserBoughtPaintJobs(m_car);	
		for (int i = 0; i < m_car.paintItemsOrder.Count; i++)
		{
			// paintItemsOrder holds 1-based numbers; indexes at or beyond the car's paint job
			// count are skipped and xPos advances only for created buttons, so no gaps appear.
			int reorderedId = m_car.paintItemsOrder[i] - 1;
			if (reorderedId < paintJobs)
			{
				GameObject button = Instantiate(buttonPrefab);
				button.transform.parent = scrollViewGrid;
				button.transform.localPosition = new Vector3(xPos, 0, 0);
				button.transform.localScale = Vector3.one;
				rcRTMCustomiseButton buttonScript = button.GetComponent<rcRTMCustomiseButton>();
				buttons.Add(buttonScript);
				bool isBought = boughtPaintJobs.Contains(reorderedId);
				// Not in either list gives isSoft true and cost 0; an entry in paintItemsGold,
				// e.g. 3 giving reorderedId 2, makes isGold false and cost paintGoldCost;
				// otherwise the cost is paintSoftCost.
				bool isSoft = !(m_car.paintItemsGold.Contains(reorderedId + 1) || m_car.paintItemsSoft.Contains(reorderedId + 1));
				bool isGold = !(m_car.paintItemsGold.Contains(reorderedId + 1));
				int cost = isSoft ? 0 : (isGold ? m_car.paintSoftCost : m_car.paintGoldCost);
				buttonScript.SetupButton(reorderedId, this, m_car.factoryCarType, m_car.carName, scrollView, isBought, cost, isGold,
				                         alwaysShowPrices, (reorderedId == selectedButtonId), m_isLocked);
				xPos += xSpacing;
			}
		}
		// Resets now and again one frame later through the coroutine, which also chooses centring
		// or fading.
		scrollView.ResetPosition();
		StartCoroutine(ResetPosition());
	}

	public void DisplayOnOffButton (bool on)
	{
		customiseBackButton.gameObject.SetActive(on);
	}
	
	public void PerpareCustomiseCar (rcGameController gameController,
	                                 rcVehicleShaderConfig shaderConfig,
	                                 rtmCar car, ShowHideDelegate showDelegate,
	                                 ShowHideDelegate hideDelegate, bool isLocked)
	{
		m_gameController = gameController;
		m_shaderConfig = shaderConfig;
		m_isLocked = isLocked;
		onShowDelegate = showDelegate;
		onHideDelegate = hideDelegate;
		// While shown, the old car is dismissed (its analytics still use the old m_car) and the
		// new car is built when the slide-off coroutine finishes.
		if (showing)
		{
			DismissCustomiseCar(false);
			m_car = car;
			return;
		}
		m_car = car;
		ReallyPerpareCustomiseCar();
	}

	/// <summary>
	/// Waits one frame, then measures the strip as the last button's x plus its width. For three
	/// buttons of width 120 that is 280 + 120 = 400; with clip 800 and softness 40, 400 &lt; 760,
	/// so it moves by 800/2 - 200 - 40 = 160 to centre and turns fading off.
	/// </summary>
	private IEnumerator ResetPosition ()
	{
		yield return null;
		scrollView.ResetPosition();
		float buttonsWidth = buttons[buttons.Count - 1].transform.localPosition.x + (buttons[buttons.Count - 1].GetComponent<UIWidget>().width);
		if (buttonsWidth < scrollView.panel.finalClipRegion.z - scrollView.panel.clipSoftness.x)
		{
			float offsetToCenter = scrollView.panel.width / 2 - (buttonsWidth) / 2 - scrollView.panel.clipSoftness.x; 
			scrollView.MoveRelative(new Vector3(offsetToCenter, 0, 0));
			doFading = false;
		}
		else
		{
			doFading = true;
		}
	}
	
	public void ButtonBought (int id)
	{
		// Buying the highlighted button also makes it the current paint job; the purchase is
		// always recorded and saved.
		if (selectedButtonId == id)
		{
			m_car.userPaintJob = id;
			rtmGameData.Instance.user.SetUserCarPaintJob(m_car, m_car.userPaintJob);
			ProfileManager.Instance().Save(false);
		}
		rtmGameData.Instance.user.AddUserBoughtCarPaintJob(m_car, id);
		ProfileManager.Instance().Save(false);
	}

	public void ButtonSelected (int id, bool bought)
	{
		// Ignores reselection of the current button and taps within the swap lockout.
		if (id != selectedButtonId && Time.time - lastSwapTime > (paintSwapTime + 0.01f))
		{
			string from = m_gameController.VehicleFactory.GetPaintConfigName(selectedButtonId, m_car.factoryCarType);
			selectedButtonId = id;
			string to = m_gameController.VehicleFactory.GetPaintConfigName(selectedButtonId, m_car.factoryCarType);
			SwitchPaintJob(from, to);
			if (bought)
			{
				// Only a bought paint job on an unlocked or owned car is saved as current;
				// otherwise the change is just a preview.
				if (!m_isLocked || rcObjectMgr.playerSettings.userGarage.Contains(m_car.carID))
				{
					m_car.userPaintJob = id;
					rtmGameData.Instance.user.SetUserCarPaintJob(m_car, m_car.userPaintJob);
					ProfileManager.Instance().Save(false);
				}
			}
			// Other buttons are dimmed until EnableButtons clears the inactive colour.
			for (int i = 0; i < buttons.Count; i++)
			{
				if (buttons[i].ID != id)
				{
					buttons[i].UnSelectButton();
					buttons[i].SetInactiveColour(true);
				}
				else
				{
					buttons[i].SelectButton();
				}
			}
			// Grey back button marks the lockout; EnableButtons restores white.
			customiseBackButtonSprite.color = Color.gray;
			StartCoroutine(EnableButtons());
			lastSwapTime = Time.time;
		}
	}

	private IEnumerator EnableButtons ()
	{
		// Waits the same lockout length used by the tap checks before restoring every button.
		yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(paintSwapTime + 0.01f));
		int i = 0;
		while (i < buttons.Count)
		{
			buttons[i].SetInactiveColour(false);
			i += 1;
		}
		customiseBackButtonSprite.color = Color.white;
	}

	private void SwitchPaintJob (string from, string to)
	{
		// Sets the start and final configs, resets the sliders with -1, then runs the swap from 0
		// over paintSwapTime.
		m_shaderConfig.SetSwapShaderStart(from);
		m_shaderConfig.SetShaderPaintSliders(-1);
		m_shaderConfig.SetSwapShaderFinal(to);
		m_shaderConfig.DoPaintJobSwap(0, paintSwapTime);
	}
}
