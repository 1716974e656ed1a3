/*
 * Drives the pit stop fuel dial. The cautious, standard and aggressive markers are rotated to the
 * tank percentage each driving style needs, and each gets a label from one of four phase groups
 * chosen by that percentage. SetupDial must run first, because it caches the phase labels and the
 * parent mode that SetupDialForGamePlay writes the fuel bounds into. SetupDialForGamePlay picks
 * the labels, places the markers and highlights the current style. ActivateDial then hides every
 * phase child and shows only the chosen ones, and ActiveCheck reapplies that visibility without
 * the reset. When every style needs a full tank, one full-tank label replaces all three.
 */
using UnityEngine;

public class rcPitStopDial : MonoBehaviour 
{
	/// <summary>
	/// Guards SetupDial so the label lookups and the parent assignment happen only once per
	/// component.
	/// </summary>
	bool initialised;
	public rcCircularSlider progress;
	public UILabel label;

	public GameObject CautiousMarker;
	public GameObject StandardMarker;
	public GameObject AgressiveMarker;
	public GameObject FullTankMarker;

	rcMicroGame_PitStopFuel parentMode;

	/// <summary>
	/// Labels picked by SetLabel for each style. They stay null until SetupDialForGamePlay has run,
	/// and every later method dereferences them.
	/// </summary>
	GameObject currentCautious;
	/// <summary>
	/// Hide flags read by ActivateDial and ActiveCheck to suppress a marker; SetupDialForGamePlay
	/// clears all three.
	/// </summary>
	bool hideCautious;
	GameObject currentStandard;
	bool hideStandard;
	GameObject currentAgressive;
	bool hideAgressive;

	public GameObject Phase1;
	GameObject Phase1_Cautious;
	GameObject Phase1_Normal;
	GameObject Phase1_Agressive;

	public GameObject Phase2;
	GameObject Phase2_Cautious;
	GameObject Phase2_Normal;
	GameObject Phase2_Agressive;

	public GameObject Phase3;
	GameObject Phase3_Cautious;
	GameObject Phase3_Normal;
	GameObject Phase3_Agressive;

	public GameObject Phase4;
	GameObject Phase4_Cautious;
	GameObject Phase4_Normal;
	GameObject Phase4_Agressive;
	GameObject Phase4_FullTank;

	/// <summary>
	/// Set when all three styles need a full tank, so the visibility methods show only the
	/// full-tank label.
	/// </summary>
	bool UseFullTankLabel;

	public void SetupDial(rcMicroGame_PitStopFuel zParentMode)
	{
		if(!initialised)
		{
			// Transform.Find returns null for a missing child name, so .gameObject throws here if
			// any expected label is absent under a phase.
			Phase1_Cautious = Phase1.transform.Find("CautiousLabel").gameObject;
			Phase1_Normal = Phase1.transform.Find("StandardLabel").gameObject;
			Phase1_Agressive = Phase1.transform.Find("AgressiveLabel").gameObject;

			Phase2_Cautious = Phase2.transform.Find("CautiousLabel").gameObject;
			Phase2_Normal = Phase2.transform.Find("StandardLabel").gameObject;
			Phase2_Agressive = Phase2.transform.Find("AgressiveLabel").gameObject;

			Phase3_Cautious = Phase3.transform.Find("CautiousLabel").gameObject;
			Phase3_Normal = Phase3.transform.Find("StandardLabel").gameObject;
			Phase3_Agressive = Phase3.transform.Find("AgressiveLabel").gameObject;

			Phase4_Cautious = Phase4.transform.Find("CautiousLabel").gameObject;
			Phase4_Normal = Phase4.transform.Find("StandardLabel").gameObject;
			Phase4_Agressive = Phase4.transform.Find("AgressiveLabel").gameObject;
			Phase4_FullTank = Phase4.transform.Find("FullTankLabel").gameObject;

			parentMode = zParentMode;

			initialised = true;
		}
	}

	/// <summary>
	/// Passing true hides all four phase groups, and with them every dial label; false shows the
	/// groups again.
	/// </summary>
	public void SetDebug(bool _value)
	{
		Phase1.SetActive(!_value);
		Phase2.SetActive(!_value);
		Phase3.SetActive(!_value);
		Phase4.SetActive(!_value);
	}

	/// <summary>
	/// Maps a tank percentage to a phase and stores that phase's label for one style: 1 is
	/// cautious, 2 standard, 3 aggressive, and any other type changes nothing. The bands include
	/// their upper bound: 80 gives phase 4, 75 gives phase 3, 30 gives phase 2, and 25 or below
	/// gives phase 1.
	/// </summary>
	void SetLabel(int _labelType, float _percentageOfTankNeededValue)
	{
		int phase = 0;

		if(_percentageOfTankNeededValue > 75)
		{
			phase = 4;
		}
		else if(_percentageOfTankNeededValue <= 75 &&
		        _percentageOfTankNeededValue > 50)
		{
			phase = 3;
		}
		else if(_percentageOfTankNeededValue <= 50 &&
		        _percentageOfTankNeededValue > 25)
		{
			phase = 2;
		}
		else
		{
			phase = 1;
		}

		switch (phase)
		{
		case 4:
			switch(_labelType)
			{
			case 1:
				currentCautious = Phase4_Cautious;
				break;
			case 2:
				currentStandard = Phase4_Normal;
				break;
			case 3:
				currentAgressive = Phase4_Agressive;
				break;
			}
			break;
		case 3:
			switch(_labelType)
			{
			case 1:
				currentCautious = Phase3_Cautious;
				break;
			case 2:
				currentStandard = Phase3_Normal;
				break;
			case 3:
				currentAgressive = Phase3_Agressive;
				break;
			}
			break;
		case 2:
			switch(_labelType)
			{
			case 1:
				currentCautious = Phase2_Cautious;
				break;
			case 2:
				currentStandard = Phase2_Normal;
				break;
			case 3:
				currentAgressive = Phase2_Agressive;
				break;
			}
			break;
		case 1:
			switch(_labelType)
			{
			case 1:
				currentCautious = Phase1_Cautious;
				break;
			case 2:
				currentStandard = Phase1_Normal;
				break;
			case 3:
				currentAgressive = Phase1_Agressive;
				break;
			}
			break;
		}
	}
	
	public void SetupDialForGamePlay(rcRTMRacer.DrivingStyle currentMode, 
	                                 float percentageOfTankNeededForCautious, 
	                                 float percentageOfTankNeededForStandard, 
	                                 float percentageOfTankNeededForAgressive)
	{
		hideCautious = false;
		hideStandard = false;
		hideAgressive = false;
		UseFullTankLabel = false;

		// Labels are chosen from the raw percentages, before the snap to 100 below. Anything above
		// 75 is already phase 4, so the snap never changes the phase.
		SetLabel(1, percentageOfTankNeededForCautious);
		SetLabel(2, percentageOfTankNeededForStandard);
		SetLabel(3, percentageOfTankNeededForAgressive);

		//Change colours back
		Color32 iceBlue = new Color32(127, 231, 253, 255);
		currentCautious.GetComponent<UILabel>().color = iceBlue;
		currentStandard.GetComponent<UILabel>().color = iceBlue;
		currentAgressive.GetComponent<UILabel>().color = iceBlue;

		// Values above 96 snap to exactly 100, so the equality tests below treat them as a full
		// tank. For example, 97.5 becomes 100 while 96 stays 96.
		if(percentageOfTankNeededForCautious > 96f)
		{
			percentageOfTankNeededForCautious = 100f;
		}
		
		if(percentageOfTankNeededForStandard > 96f)
		{
			percentageOfTankNeededForStandard = 100f;
		}
		
		if(percentageOfTankNeededForAgressive > 96f)
		{
			percentageOfTankNeededForAgressive = 100f;
		}

		// The parent receives cautious as the minimum and aggressive as the maximum, after
		// snapping but before the standard adjustment below.
		parentMode.m_minimumFuelAmount = percentageOfTankNeededForCautious;
		parentMode.m_maximumNeeded = percentageOfTankNeededForAgressive;

		// When standard and aggressive both need a full tank but cautious does not, the standard
		// marker is drawn at 95 instead of 100.
		if(percentageOfTankNeededForAgressive == 100f &&
		   percentageOfTankNeededForStandard == 100f)
		{
			if(percentageOfTankNeededForCautious != 100f)
			{
				percentageOfTankNeededForStandard = 95f;
			}
		}
		
		// Each marker's angle is lerped from the slider's minimum to its maximum rotation by
		// percent/100; for example, 50 gives the midpoint and 100 the maximum.
		CautiousMarker.transform.rotation = Quaternion.AngleAxis(Mathf.Lerp(progress.m_MinRotation, progress.m_MaxRotation, percentageOfTankNeededForCautious / 100f), Vector3.forward);
		StandardMarker.transform.rotation = Quaternion.AngleAxis(Mathf.Lerp(progress.m_MinRotation, progress.m_MaxRotation, percentageOfTankNeededForStandard / 100f), Vector3.forward);
		AgressiveMarker.transform.rotation = Quaternion.AngleAxis(Mathf.Lerp(progress.m_MinRotation, progress.m_MaxRotation, percentageOfTankNeededForAgressive / 100f), Vector3.forward);

		// Each label moves onto the first grandchild of its marker, so every marker needs at least
		// one child that itself has a child.
		currentCautious.transform.position = CautiousMarker.transform.GetChild(0).GetChild(0).position;
		currentStandard.transform.position = StandardMarker.transform.GetChild(0).GetChild(0).position;
		currentAgressive.transform.position = AgressiveMarker.transform.GetChild(0).GetChild(0).position;

		//Cover for 100% everywhere
		if(percentageOfTankNeededForAgressive == 100f &&
		   percentageOfTankNeededForCautious == 100f &&
		   percentageOfTankNeededForStandard == 100f)
		{
			UseFullTankLabel = true;
			currentAgressive.SetActive(false);
			currentCautious.SetActive(false);
			currentStandard.SetActive(false);

			FullTankMarker.SetActive(true);

			Phase4_FullTank.SetActive(true);
			// The full-tank label sits where the aggressive marker's label would.
			Phase4_FullTank.transform.position = AgressiveMarker.transform.GetChild(0).GetChild(0).position;

			Phase4_FullTank.GetComponent<UILabel>().color = Color.white;
		}
		else
		{
			FullTankMarker.SetActive(false);
		}

		//Colour switch when live
		switch (currentMode)
		{
		case rcRTMRacer.DrivingStyle.Cautious:
			currentCautious.GetComponent<UILabel>().color = Color.white;
			currentStandard.GetComponent<UILabel>().color = iceBlue;
			currentAgressive.GetComponent<UILabel>().color = iceBlue;
			break;
		case rcRTMRacer.DrivingStyle.Normal:
			currentStandard.GetComponent<UILabel>().color = Color.white;
			currentCautious.GetComponent<UILabel>().color = iceBlue;
			currentAgressive.GetComponent<UILabel>().color = iceBlue;
			break;
		case rcRTMRacer.DrivingStyle.Aggressive:
			currentAgressive.GetComponent<UILabel>().color = Color.white;
			currentCautious.GetComponent<UILabel>().color = iceBlue;
			currentStandard.GetComponent<UILabel>().color = iceBlue;
			break;
		}
	}

	/// <summary>
	/// Every child of all four phase groups is switched off first, including the full-tank label
	/// and labels left from an earlier setup, so only the current picks end up visible. Requires
	/// SetupDialForGamePlay to have run, because it dereferences the current labels.
	/// </summary>
	public void ActivateDial()
	{
		gameObject.SetActive(true);
		
		for (int i = 0; i < Phase1.transform.childCount; i++)
		{
			Phase1.transform.GetChild(i).gameObject.SetActive(false);
		}

		for (int i = 0; i < Phase2.transform.childCount; i++)
		{
			Phase2.transform.GetChild(i).gameObject.SetActive(false);
		}
		
		for (int i = 0; i < Phase3.transform.childCount; i++)
		{
			Phase3.transform.GetChild(i).gameObject.SetActive(false);
		}
		
		for (int i = 0; i < Phase4.transform.childCount; i++)
		{
			Phase4.transform.GetChild(i).gameObject.SetActive(false);
		}

		if(UseFullTankLabel)
		{
			currentAgressive.SetActive(false);
			currentStandard.SetActive(false);
			currentCautious.SetActive(false);
			AgressiveMarker.SetActive(false);
			StandardMarker.SetActive(false);
			CautiousMarker.SetActive(false);
			Phase4_FullTank.SetActive(true);
		}
		else
		{
			if(!hideCautious)
			{
				currentCautious.SetActive(true);
				CautiousMarker.SetActive(true);
			}
			else
			{
				CautiousMarker.SetActive(false);
			}
			
			if(!hideStandard)
			{
				currentStandard.SetActive(true);
				StandardMarker.SetActive(true);
			}
			else
			{
				StandardMarker.SetActive(false);
			}
			
			if(!hideAgressive)
			{
				currentAgressive.SetActive(true);
				AgressiveMarker.SetActive(true);
			}
			else
			{
				AgressiveMarker.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Applies the same visibility rules as ActivateDial but does not first turn off the phase
	/// children. It can therefore be called repeatedly to reassert the chosen labels and markers.
	/// </summary>
	public void ActiveCheck()
	{
		if(UseFullTankLabel)
		{
			currentAgressive.SetActive(false);
			currentStandard.SetActive(false);
			currentCautious.SetActive(false);
			AgressiveMarker.SetActive(false);
			StandardMarker.SetActive(false);
			CautiousMarker.SetActive(false);
			Phase4_FullTank.SetActive(true);
		}
		else
		{
			if(!hideCautious)
			{
				currentCautious.SetActive(true);
				CautiousMarker.SetActive(true);
			}
			else
			{
				CautiousMarker.SetActive(false);
			}
			
			if(!hideStandard)
			{
				currentStandard.SetActive(true);
				StandardMarker.SetActive(true);
			}
			else
			{
				StandardMarker.SetActive(false);
			}
			
			if(!hideAgressive)
			{
				currentAgressive.SetActive(true);
				AgressiveMarker.SetActive(true);
			}
			else
			{
				AgressiveMarker.SetActive(false);
			}
		}
	}
}
