/*
 * Reports a finished cash-play race to the cash-play manager, then leaves through the black
 * screen. On the first fully active frame after entry it reads the lap time and success flag from
 * cross data. It then either ends or forfeits the game, passing callbacks that pick the next
 * screen. The new-game callback sets up another fastest-lap corner-overtake run, while the other
 * callback goes back to the go-race screen and unloads the track.
 */
using UnityEngine;

public class rcScreen_CashPlayResults : rcModeBase
{
	/// <summary>
	/// Guards the report so it runs once per entry; the transition in resets it.
	/// </summary>
	bool doneCashPlay;
	
	rcModeBase.Mode modeToSwitchTo;
	
	protected override Mode GetMode()
	{
		return Mode.Screen_CashPlayResults;
	}
	
	protected override string GetLayerName()
	{
		return "Layer_Screen_CashPlayResults";
	}
	
	public override void AwakeManual()
	{
		base.AwakeManual();
	}
	
	public override void UpdateManual(float zRealDT, float zDT)
	{
		base.UpdateManual(zRealDT,zDT);

		
		if (FullyActive)
		{
			if(!doneCashPlay)
			{
				// Both values must be in cross data with these exact boxed types, long and bool,
				// or the casts throw. The lap time is narrowed to int for EndGame.
				long lapTime = (long)gameController.GetCrossData( "LapTimeMS" );
				bool success = (bool)gameController.GetCrossData("Success");
				
				if(success)
					rcObjectMgr.cashPlayManager.EndGame((int)lapTime, CashPlayCallbackNewGame, null, CashPlayCallbackMainMenu, CashPlayCallbackMainMenu);
				else
					rcObjectMgr.cashPlayManager.ForfeitGame(CashPlayCallbackNewGame, null, CashPlayCallbackMainMenu, CashPlayCallbackMainMenu);
				
				doneCashPlay = true;
			}
		}
		else
		{
			RunAutoTrans(zRealDT);
		}
	}
	
	private void CashPlayCallbackNewGame()
	{
		rcObjectMgr.facebookManager.TurnOffRefresh();
		
		//Hop to next screen after firing cash play results form
		rcObjectMgr.playerSettings.PlayedZalneRenFastestLapEvent();
		gameController.AddCrossData("IsCashPlay", true);
		gameController.AddCrossData("Do_Fastest_Lap", true);
		gameController.AddCrossData("Screen_After_Black", Mode.MicroGame_CornerOvertake);
		gameController.AddCrossData("Black_Wait_Time", 0.25f);
		gameController.AddCrossData("Garbage_Collect", true);
		rcObjectMgr.audioManager.StopMenuMusic();
		StartAutoTrans(Mode.Screen_Black, false, 0.5f, false);
	}
	
	private void CashPlayCallbackMainMenu()
	{
		gameController.AddCrossData("Do_Fastest_Lap", false);
		gameController.AddCrossData("Screen_After_Black", Mode.Screen_GoRace);
		gameController.AddCrossData("Unload_Track", true);
		gameController.AddCrossData("Black_Wait_Time", 0.25f);
		gameController.AddCrossData("Garbage_Collect", true);
		StartAutoTrans(Mode.Screen_Black, false, 0.5f, false);
	}
	
	public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode)
	{
		base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);
		
		if (zDirection > 0)
		{
			if (zFirstFrame)
			{
				doneCashPlay = false;
				// Hides the common bars on this screen; they come back once the exit transition is
				// done.
				rcObjectMgr.gameController.CommonScreenUI.DisplayBars(false, false);
			}
			if (zDone)
			{
				
			}
		}
		else
		{
			if (zFirstFrame)
			{
			}
			if (zDone)
			{
				rcObjectMgr.gameController.CommonScreenUI.DisplayBars(true, true);
			}
			// On exit the panel alpha follows the transition progress on each frame.
			thisUI.uiPanel.alpha = zProgress;
		}
	}
}
