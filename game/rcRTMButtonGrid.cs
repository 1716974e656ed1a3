/*
 * Wraps an NGUI button grid and keeps its buttons by integer ID, so callers can enable, disable or
 * select buttons by ID. Subclasses fill the button and collider lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class rcRTMButtonGrid
{
	protected struct Button
	{
		public int ID;
		public UIButton UIButtonGO;
		public UILabel UIButtonLabel;
		public rtmNGUIGridButton gridButton;
	}
	
	
	
	private rtmNGUIButtonGrid m_nguiButtonGrid;
	
	protected List<Button> m_buttons = new List<Button>();
	protected List<Collider> m_buttonColliders = new List<Collider>();	
	private Color m_disabledLabelColour = new Color( 0.5f, 0.5f, 0.5f, 0.5f );
	
	public rcRTMButtonGrid( rtmNGUIButtonGrid zButtonGrid )
	{
		m_nguiButtonGrid = zButtonGrid;
	}
	
	/// <summary>
	/// Only the first button with a matching ID is changed, and an unknown ID does nothing. An
	/// enabled label is black if its button is selected and white otherwise; a disabled label is
	/// half-transparent grey.
	/// </summary>
	public void SetButtonEnabled( bool zEnabled, int zID )
	{
		foreach( Button button in m_buttons )
		{
			if( button.ID == zID )
			{				
				if( zEnabled )
				{
					button.gridButton.SetEnabled();
				}
				else
				{
					button.gridButton.SetDisabled();
				}

				button.UIButtonGO.isEnabled = zEnabled;
				Color colour = Color.white;
				if( button.gridButton.Selected )
				{
					colour = Color.black;	
				}
				
				button.UIButtonLabel.color = zEnabled ? colour : m_disabledLabelColour;				
				break;
			}		
		}
	}
	
	public void AllowButtonInput( bool allowInput )
	{
	}
	
	public void SetButtonsEnabled( bool zEnabled, int[] zIDs )
	{
		for( int i=0; i < zIDs.Length; ++i )
		{
			SetButtonEnabled( zEnabled, zIDs[i] );	
		}
	}		
		
	public void SelectButton( int zID )
	{
		foreach( Button button in m_buttons )
		{
			if( button.ID == zID )
			{
				// Selection goes through the grid's own click handler, so it takes the same path
				// as a tap.
				m_nguiButtonGrid.OnClick( button.gridButton, true );	
				break;
			}
		}
	}
	
	public void DeselectAllButtons()
	{
		m_nguiButtonGrid.DeselectAllButtons();
	}	
};
