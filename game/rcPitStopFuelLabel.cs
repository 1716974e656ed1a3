/*
 * Wraps a label's activation; TurnOnLabel shows the label only while the display flag, true by
 * default, remains set.
 */
using UnityEngine;

public class rcPitStopFuelLabel : MonoBehaviour 
{
	bool isToBeDisplayed = true;

	public void SetActive(bool _setActive)
	{
		gameObject.SetActive(_setActive);
	}

	public void SetIsToBeDisplayed(bool displayValue)
	{
		isToBeDisplayed = displayValue;
	}

	public void TurnOnLabel()
	{
		if(isToBeDisplayed)
		{
			gameObject.SetActive(true);
		}
	}
}
