/*
 * Wraps the three driving-style buttons in the common screen UI and drives their selected, enabled
 * and hidden states. Initialise must run first: it finds the buttons by path and stores them in an
 * array indexed by the DrivingStyle value cast to int.
 */
using UnityEngine;

public class rcPlayRace_DriveStyleManager
{
	/// <summary>
	/// Maps a boolean onto the matching pair of button state calls.
	/// </summary>
	public class cDriveStyle
	{
		rtmNGUIGridButton m_button;

		public cDriveStyle(rtmNGUIGridButton zButton)
		{
			m_button = zButton;
		}

		public void SetSelected(bool zSelected)
		{
			if (zSelected)
			{
				m_button.SetSelected();
			}
			else
			{
				m_button.SetUnselected();
			}
		}

		public void SetEnabled(bool zEnabled)
		{
			if (zEnabled)
			{
				m_button.SetEnabled();
			}
			else
			{
				m_button.SetDisabled();
			}
		}
		
		public void SetHidden(bool zHidden)
		{
			// Hiding deactivates the whole button GameObject, rather than only disabling the
			// button.
			m_button.gameObject.SetActive(!zHidden);
		}
	}

	private cDriveStyle[] m_driveStyleBtns;

	public void Initialise(CommonScreenUI zCommonUI)
	{
		GameObject aggressiveObj = zCommonUI.bottomElements[3].Find("Driver Style/f_Button_Aggressive_Widget/f_Button_Aggressive").gameObject;
		GameObject balancedObj = zCommonUI.bottomElements[3].Find("Driver Style/e_Button_Balanced_Widget/e_Button_Balanced").gameObject;
		GameObject cautiousObj = zCommonUI.bottomElements[3].Find("Driver Style/d_Button_Cautious_Widget/d_Button_Cautious").gameObject;

		rtmNGUIGridButton aggressiveBtn = aggressiveObj.GetComponent<rtmNGUIGridButton>();
		rtmNGUIGridButton balancedBtn = balancedObj.GetComponent<rtmNGUIGridButton>();
		rtmNGUIGridButton cautiousBtn = cautiousObj.GetComponent<rtmNGUIGridButton>();

		// The order 0 cautious, 1 balanced, 2 aggressive must match the integer values of
		// rcRTMRacer.DrivingStyle, because every method indexes with that cast.
		m_driveStyleBtns = new cDriveStyle[3];
		m_driveStyleBtns[0] = new cDriveStyle(cautiousBtn);
		m_driveStyleBtns[1] = new cDriveStyle(balancedBtn);
		m_driveStyleBtns[2] = new cDriveStyle(aggressiveBtn);
	}

	public void SelectButton(rcRTMRacer.DrivingStyle zDrivingStyle)
	{
		for (int i = 0; i < 3; ++i)
		{
			// Selects exactly the button whose index equals the style and unselects the other two.
			m_driveStyleBtns[i].SetSelected(i == (int)zDrivingStyle);
		}
	}

	public void SetButtonEnabled(rcRTMRacer.DrivingStyle zDrivingStyle, bool zEnabled)
	{
		m_driveStyleBtns[(int)zDrivingStyle].SetEnabled(zEnabled);
	}
	
	public void UpdateDriveStyleBtns(rcRTMRacer.DrivingStyle zCurrentDrivingStyle)
	{
		SelectButton(zCurrentDrivingStyle);
	}

	public void SetButtonHidden(rcRTMRacer.DrivingStyle zDrivingStyle, bool zHidden)
	{
		m_driveStyleBtns[(int)zDrivingStyle].SetHidden(zHidden);
	}

	public void SetAllButtonsHidden(bool zHidden)
	{
		for (int i = 0; i < 3; ++i)
		{
			m_driveStyleBtns[i].SetHidden(zHidden);
		}
	}

	public void SetAllButtonsEnabled(bool zEnabled)
	{
		for (int i = 0; i < 3; ++i)
		{
			m_driveStyleBtns[i].SetEnabled(zEnabled);
		}
	}
}
