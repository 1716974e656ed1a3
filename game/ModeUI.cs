/*
 * Makes every child button, inactive ones too, report clicks into the inherited OnClicks list.
 */
using UnityEngine;

public class ModeUI : BaseUI
{
	public ModeUI( Transform zUIRoot ) : base( zUIRoot, false )
	{
		rcRTMButton[] allButtons = uiRoot.GetComponentsInChildren<rcRTMButton>( true );
		foreach( rcRTMButton b in allButtons )
		{
			b.OnClickList = OnClicks;
		}
	}
}
