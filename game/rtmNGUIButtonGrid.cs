using UnityEngine;

/// <summary>
/// A row of rtmNGUIGridButtons (its children) of which one at a time is selected, like a tab bar.
/// A click selects the clicked button and unselects the others. While the component is disabled
/// the grid ignores the player's clicks; a click made by code (zForce) still goes through.
/// </summary>
public class rtmNGUIButtonGrid : MonoBehaviour
{
	public void OnClick(rtmNGUIGridButton zButton, bool zForce)
	{
		if (!zForce && !enabled)
		{
			return;
		}

		foreach (rtmNGUIGridButton button in getButtons())
		{
			if (button != zButton)
			{
				button.SetUnselected();
			}
		}
		zButton.SetSelected();
	}

	public void DeselectAllButtons()
	{
		foreach (rtmNGUIGridButton button in getButtons())
		{
			button.SetUnselected();
		}
	}

	private rtmNGUIGridButton[] getButtons()
	{
		// Hidden buttons are included, so none stays selected while it is away.
		return GetComponentsInChildren<rtmNGUIGridButton>(true);
	}
}
