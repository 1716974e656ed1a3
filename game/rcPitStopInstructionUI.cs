/*
 * Shows the pit stop refuelling instructions as a small state machine. SetMode switches between
 * the drag, drop, tap and remove prompts, hiding every prompt and restoring full alpha on each
 * change. Two looping coroutines animate a hand sprite along the hose path, one toward the
 * refuelling point and one back out. Each coroutine ends itself once currentState leaves the state
 * that started it. AwakeManual must run before SetMode, because it caches the labels, base colours
 * and localized strings.
 */
using UnityEngine;
using System.Collections;

public class rcPitStopInstructionUI : MonoBehaviour 
{
	public FuelStopUIState currentState;

	//DRAG
	public GameObject dragObject;
	UILabel dragLabel;

	//DROP
	public GameObject dropObject;
	UILabel dropLabel;

	//TAP
	public GameObject tapObject;
	UILabel tapLabel;


	/// <summary>
	/// Base colours captured in AwakeManual; SetAllInactive reuses them with alpha forced to 1.
	/// </summary>
	Color spriteColor;
	Color textColor;

	/// <summary>
	/// Loop condition shared by both drag coroutines; it is cleared when a coroutine sees its state
	/// end.
	/// </summary>
	public bool animating;

	public rcMicroGame_PitStopFuel mode;

	public Transform dragTargetLocation;

	/// <summary>
	/// Stops SetMode from starting a second drag coroutine while one is running. It is cleared by
	/// the ending coroutine and by Refuel_Tap.
	/// </summary>
	bool hasStartedAnimation = false;

	string dragString;
	string dropString;
	string tapString;
	string removeString;

	public enum FuelStopUIState
	{
		In_Drag,
		In_Drop,
		In_Drop_Location,
		Refuel_Tap,
		Refuel_TapAndDrag,
		Out_Drag,
		Out_Drop,
		Out_Drop_Location,
		NONE
	}

	public void AwakeManual()
	{
		// Expects children named Label and HandSprite under dragObject. If one is missing, Find
		// returns null and the call chain throws.
		dragLabel = dragObject.transform.Find("Label").GetComponent<UILabel>();

		dropLabel = dropObject.GetComponent<UILabel>();

		tapLabel = tapObject.GetComponent<UILabel>();

		spriteColor = dragObject.transform.Find("HandSprite").GetComponent<UISprite>().color;
		textColor = dragLabel.GetComponent<UILabel>().color;

		SetAllInactive();

		SetStrings();
	}

	void SetAllInactive()
	{
		dragObject.SetActive(false);
		dropObject.SetActive(false);
		tapObject.SetActive(false);

		spriteColor.a = 1f;
		textColor.a = 1f;
		dragObject.transform.Find("HandSprite").GetComponent<UISprite>().color = spriteColor;
		dragObject.transform.Find("AnimTap").GetComponent<UISprite>().color = spriteColor;
		dragLabel.GetComponent<UILabel>().color = textColor;

		StopCoroutine("DragAnimation");
	}

	public void SetMode(FuelStopUIState stateToMoveTo)
	{
		// Re-entering the current state does nothing, except for NONE, which is always reapplied.
		if(currentState != stateToMoveTo ||
		   currentState == FuelStopUIState.NONE)
		{
			currentState = stateToMoveTo;
			// Every transition hides all prompts first, so each case only has to enable what it
			// shows.
			SetAllInactive();

			switch (stateToMoveTo)
			{
				#region Drag To Tank
			case FuelStopUIState.In_Drag :
				dragLabel.text = dragString;

				// The drag object is not enabled here; the coroutine enables it on its first
				// frame.
				if(!hasStartedAnimation)
				{
					StartCoroutine(DragAnimationPhase1());
					hasStartedAnimation = true;
				}
				break;
			#endregion

			#region Release Over Tank
			case FuelStopUIState.In_Drop :
				break;
			#endregion

			#region Refuel Animation
			case FuelStopUIState.In_Drop_Location :
				dropObject.SetActive(true);
				// Placed 0.25 above the refuelling point, with z flattened to 0.
				dropObject.transform.position = mode.GetPositionInNGUISpace(rcMicroGame_PitStopFuel.FuelStopLocations.RefuellingPoint);
				dropObject.transform.position = new Vector3(dropObject.transform.position.x, dropObject.transform.position.y + 0.25f, 0f);
				dropLabel.text = dropString;
				break;
			#endregion
			
			#region Tap Text
			case FuelStopUIState.Refuel_Tap :
				// Cleared here so the following Out_Drag can start its own animation.
				hasStartedAnimation = false;

				tapObject.SetActive(true);
				tapLabel.text = tapString;

				break;
			#endregion

			#region Tap + Drag To Rack
			case FuelStopUIState.Refuel_TapAndDrag :
				dragObject.SetActive(true);

				dragObject.transform.position = mode.GetPositionInNGUISpace(rcMicroGame_PitStopFuel.FuelStopLocations.RefuellingPoint);
				// Starts 0.15 left of and 0.2 below the refuelling point, then takes the hose's x
				// and a z of 0, so only the y offset survives.
				dragObject.transform.position = dragObject.transform.position + new Vector3(-0.15f, -0.2f, 0f);
				Vector3 dragReference = dragObject.transform.position;
				dragReference.x = mode.m_fuelHose.transform.position.x;
				dragReference.z = 0f;
				dragObject.transform.position = dragReference;

				dragLabel.text = removeString;
				break;
			#endregion
			
			#region Pull Hose Out
			case FuelStopUIState.Out_Drag :
				dragObject.SetActive(true);
				
				if(!hasStartedAnimation)
				{
					StartCoroutine(DragAnimationPhase2());
					hasStartedAnimation = true;
				}

				dragLabel.text = removeString;
				break;
			#endregion

			#region Release Hose Over Rack
			case FuelStopUIState.Out_Drop :
				break;
			#endregion

			#region Putting Away Hose Animation
			case FuelStopUIState.Out_Drop_Location :
				break;
			#endregion

			default :
				break;
			}
		}
	}

	IEnumerator DragAnimationPhase1()
	{
		Color spriteColor = dragObject.transform.Find("HandSprite").GetComponent<UISprite>().color;
		Color textColor = dragLabel.GetComponent<UILabel>().color;
		float startingAlpha = spriteColor.a;

		animating = true;

		float swipeSpeed = 1.5f;
		bool newLoop = true;
		float angle = 0f;

		// The start point is the hose's UI anchor shifted by (0.045, 0.09) in viewport units and
		// converted back to world space. It then takes the hose's x and three quarters of its own
		// y; for example, a y of 0.8 becomes 0.6.
		Vector3 viewportPosition = mode.m_UICamera.WorldToViewportPoint(mode.m_fuelHose.transform.Find("UILocation").position) - new Vector3(0.045f, 0.09f);
		
		Vector3 startingPoint = mode.m_UICamera.ViewportToWorldPoint(viewportPosition);
		startingPoint.x = mode.m_fuelHose.transform.position.x;
		startingPoint.y = (startingPoint.y / 4f) * 3f;
		startingPoint.z = 1f;
		
		Vector3 endingPoint = mode.GetPositionInNGUISpace(rcMicroGame_PitStopFuel.FuelStopLocations.RefuellingPoint);
		endingPoint = new Vector3(endingPoint.x, endingPoint.y - 0.1f, 1f);
		
		// Each sweep runs angle from 0 to π at 1.5π radians per unscaled second, which takes about
		// 0.67 s. Because 1 - cos(angle) goes from 0 to 2 and Lerp clamps it, the hand reaches the
		// end at π/2, about 0.33 s in, and stays there. Alpha holds at 1 for the first half. After
		// that, 3·sin(angle) only starts fading it once sin drops below 1/3, close to the end of
		// the sweep.
		while(animating)
		{
			float lerp = Mathf.Cos(angle);
			lerp = 1f - lerp;

			float alpha = Mathf.Clamp01(Mathf.Sin(angle) * 3f);

			// Recomputed every frame, so the hand follows the refuelling point if it moves.
			endingPoint = mode.GetPositionInNGUISpace(rcMicroGame_PitStopFuel.FuelStopLocations.RefuellingPoint);
			endingPoint = new Vector3(endingPoint.x, endingPoint.y - 0.1f, 1f);

			dragObject.transform.position = Vector3.Lerp(startingPoint, endingPoint, lerp);

			// Enables the hand when it is hidden, as SetAllInactive leaves it. If that happens on
			// the first frame of a sweep, it also calls the mode's InitialSetup.
			if(!dragObject.activeInHierarchy)
			{
				dragObject.SetActive(true);

				if(newLoop)
				{
					mode.InitialSetup();
				}
			}


			if(angle <= Mathf.PI * 0.5f)
			{
				alpha = 1f;
			}
			spriteColor.a = alpha;
			textColor.a = alpha;
			dragObject.transform.Find("HandSprite").GetComponent<UISprite>().color = spriteColor;
			dragObject.transform.Find("AnimTap").GetComponent<UISprite>().color = spriteColor;
			dragLabel.GetComponent<UILabel>().color = textColor;
			
			// At the start of a sweep, the hand is shown at the start point and held there through
			// rcUtils.WaitForSecondsFrozen(1f).
			if(newLoop)
			{
				yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(1f));
			}
			
			angle += Time.unscaledDeltaTime * (Mathf.PI * 1.0f) * swipeSpeed;
			// At the end of a sweep, the hand is made invisible and a second one-second wait
			// follows before the next sweep.
			if (angle > Mathf.PI)
			{
				angle = 0f;
				newLoop = true;

				alpha = 0f;
				spriteColor.a = alpha;
				textColor.a = alpha;
				dragObject.transform.Find("HandSprite").GetComponent<UISprite>().color = spriteColor;
				dragObject.transform.Find("AnimTap").GetComponent<UISprite>().color = spriteColor;
				dragLabel.GetComponent<UILabel>().color = textColor;

				yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(1f));
			}
			else
			{
				newLoop = false;
			}
			
			// Leaving In_Drag ends the loop. Alpha is restored to the value read at the start, the
			// hand is hidden, and the start flag is cleared so SetMode can launch the animation
			// again.
			if(currentState != FuelStopUIState.In_Drag)
			{
				animating = false;
				hasStartedAnimation = false;
				spriteColor.a = startingAlpha;
				textColor.a = startingAlpha;
				dragObject.transform.Find("HandSprite").GetComponent<UISprite>().color = spriteColor;
				dragObject.transform.Find("AnimTap").GetComponent<UISprite>().color = spriteColor;
				dragLabel.GetComponent<UILabel>().color = textColor;
				dragObject.SetActive(false);
			}
			
			yield return null;
		}
	}

	IEnumerator DragAnimationPhase2()
	{
		Color spriteColor = dragObject.transform.Find("HandSprite").GetComponent<UISprite>().color;
		Color textColor = dragLabel.GetComponent<UILabel>().color;
		float startingAlpha = spriteColor.a;

		animating = true;
		
		float swipeSpeed = 1.5f;
		bool newLoop = true;
		float angle = 0f;

		Vector3 viewportPosition = mode.m_UICamera.WorldToViewportPoint(mode.m_fuelHose.transform.Find("UILocation").position) - new Vector3(0.045f, 0.09f);

		// Runs roughly the reverse of the Phase1 path: from 0.2 above the hose's UI anchor to that
		// anchor's viewport-offset point. Both points stay fixed for the whole animation.
		Vector3 startingPoint = mode.m_fuelHose.transform.Find("UILocation").position;
		startingPoint.y = startingPoint.y + 0.2f;
		startingPoint.z = 0f;

		Vector3 endingPoint = mode.m_UICamera.ViewportToWorldPoint(viewportPosition);
		endingPoint.z = -1f;

		while(animating)
		{
			float lerp = Mathf.Cos(angle);
			lerp = 1f - lerp;

			float alpha = Mathf.Clamp01(Mathf.Sin(angle) * 3f);

			dragObject.transform.position = Vector3.Lerp(startingPoint, endingPoint, lerp);

			if(!dragObject.activeInHierarchy)
			{
				dragObject.SetActive(true);
				
				if(newLoop)
				{
					mode.InitialSetup();
				}
			}
			
			
			if(angle <= Mathf.PI * 0.5f)
			{
				alpha = 1f;
			}
			spriteColor.a = alpha;
			textColor.a = alpha;
			dragObject.transform.Find("HandSprite").GetComponent<UISprite>().color = spriteColor;
			dragObject.transform.Find("AnimTap").GetComponent<UISprite>().color = spriteColor;
			dragLabel.GetComponent<UILabel>().color = textColor;
			
			if(newLoop)
			{
				yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(1f));
			}
			
			angle += Time.unscaledDeltaTime * (Mathf.PI * 1.0f) * swipeSpeed;
			
			if (angle > Mathf.PI)
			{
				angle = 0f;
				newLoop = true;
				
				alpha = 0f;
				spriteColor.a = alpha;
				textColor.a = alpha;
				dragObject.transform.Find("HandSprite").GetComponent<UISprite>().color = spriteColor;
				dragObject.transform.Find("AnimTap").GetComponent<UISprite>().color = spriteColor;
				dragLabel.GetComponent<UILabel>().color = textColor;
				
				yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(1f));
			}
			else
			{
				newLoop = false;
			}

			// Same exit as Phase1, keyed to Out_Drag instead.
			if(currentState != FuelStopUIState.Out_Drag)
			{
				animating = false;
				hasStartedAnimation = false;
				spriteColor.a = startingAlpha;
				textColor.a = startingAlpha;
				dragObject.transform.Find("HandSprite").GetComponent<UISprite>().color = spriteColor;
				dragObject.transform.Find("AnimTap").GetComponent<UISprite>().color = spriteColor;
				dragLabel.GetComponent<UILabel>().color = textColor;
				dragObject.SetActive(false);
			}

			yield return null;
		}
	}

	/// <summary>
	/// True only while the remove prompt from Refuel_TapAndDrag is the current state.
	/// </summary>
	public bool IsRemoveShowing()
	{
		return currentState == FuelStopUIState.Refuel_TapAndDrag;
	}

	void SetStrings()
	{
		dragString = Localization.Get("PITSTOP_DRAG");
		dropString = Localization.Get("PITSTOP_RELEASE");
		tapString = Localization.Get("INSTRUCTION_RACE_TAP");
		removeString = Localization.Get("PITSTOP_REMOVE");
	}
}
