/*
 * Builds the main menu bar's button list from the children of a grid GameObject, giving each child
 * an ID taken from its name. Its calls enable or disable the whole bar while keeping one button
 * selected.
 */
using System.Collections.Generic;
using UnityEngine;

public class rcRTMMainButtonGrid : rcRTMButtonGrid
{
	public enum MainMenuBarButtons
	{
		HomeGarage = 0,
		BuyCars,
		Upgrades,
		Staff,
		Facilities,
		GoRace,
	
		COUNT
	};
	
	private static Dictionary<string,int> m_mainMenuBarButtonIDMap = new Dictionary<string,int>()
	{
		{"a_Button_Garage",(int)MainMenuBarButtons.HomeGarage},
		{"b_Button_BuyCars",(int)MainMenuBarButtons.BuyCars},
		{"c_Button_Upgrades",(int)MainMenuBarButtons.Upgrades},
		{"d_Button_Staff",(int)MainMenuBarButtons.Staff},
		{"e_Button_Facilities",(int)MainMenuBarButtons.Facilities},
		{"f_Button_GoRace",(int)MainMenuBarButtons.GoRace},
	};
	
	
	public rcRTMMainButtonGrid( GameObject zMenuGridGO, rtmNGUIButtonGrid zButtonGrid ) : base( zButtonGrid ) 
	{
		// Child names must match exactly. Any other name leaves the ID at its default of 0, which
		// HomeGarage also uses, and ID lookups stop at the first matching entry.
		foreach( Transform t in zMenuGridGO.transform )
		{
			Button button = new Button();
			button.UIButtonGO = t.gameObject.GetComponent<UIButton>();
			button.UIButtonLabel = t.gameObject.GetComponentInChildren<UILabel>();
			button.gridButton = t.gameObject.GetComponent<rtmNGUIGridButton>();
			
			switch( t.gameObject.name )
			{
			case "a_Button_Garage":
				button.ID = (int)MainMenuBarButtons.HomeGarage;
				break;
			case "b_Button_BuyCars":
				button.ID = (int)MainMenuBarButtons.BuyCars;
				break;
			case "c_Button_Upgrades":
				button.ID = (int)MainMenuBarButtons.Upgrades;
				break;
			case "d_Button_Staff":
				button.ID = (int)MainMenuBarButtons.Staff;
				break;
			case "e_Button_Facilities":
				button.ID = (int)MainMenuBarButtons.Facilities;
				break;
			case "f_Button_GoRace":
				button.ID = (int)MainMenuBarButtons.GoRace;
				break;		
			}
			
			m_buttons.Add( button );
			m_buttonColliders.Add( t.gameObject.GetComponent<Collider>() );		
		}
	}
	
	public void DisableAllButtons( MainMenuBarButtons selected )
	{
		// IDs run from 0 to COUNT-1, that is 0 to 5 for the six bar buttons.
		int[] buttonIDs = new int[(int)MainMenuBarButtons.COUNT];
		
		for( int i=0; i<buttonIDs.Length; ++i )
		{
			buttonIDs[i] = i;	
		}
		
		SetButtonsEnabled( false, buttonIDs );
		
		// The selection comes after the state change, so the selected button is disabled along
		// with the rest and then clicked through the grid.
		SelectButton( (int)selected );
	}
	
	public void EnableAllButtons( MainMenuBarButtons selected )
	{
		int[] buttonIDs = new int[(int)MainMenuBarButtons.COUNT];
		
		for( int i=0; i<buttonIDs.Length; ++i )
		{
			buttonIDs[i] = i;	
		}
		
		SetButtonsEnabled( true, buttonIDs );	
		
		// As in DisableAllButtons, the selected button is clicked only after every button's state
		// and label colour are set.
		SelectButton( (int)selected );
	}
}
