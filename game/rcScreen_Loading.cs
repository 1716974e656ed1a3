/*
 * Loading screen mode that waits for the config flag on fuseManager, picks the mode the game boots
 * into and passes it on as cross data, then leaves through Screen_Black. Timing uses real time
 * from the first fully active frame. The config wait is abandoned after 5 s, and the exit starts
 * once more than 3 s have passed and the config is no longer awaited. If the OS must be upgraded,
 * a system message is shown instead and the exit is left to MustUpgradeOSOKClicked.
 */
using UnityEngine;
using System.Collections.Generic;


public class rcScreen_Loading : rcModeBase
{
	bool showingDialog = false;
	float timeStartingWaiting = -1f;
	
	protected override Mode GetMode() { return Mode.Screen_Loading; }	
	protected override string GetLayerName() { return "Layer_Screen_Loading"; }	
	////////////////////////////////////////////////////////////////////////////////////////
	public override void AwakeManual()
	{
		hasCheckerBackground = false;
		
		useCommonScreenUI = false;
		useCommonMicroGameUI = false;
		doDefaultTransition = false;
		
		base.AwakeManual();
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public override void PostAwake()
	{

	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public override void UpdateManual(float zRealDT, float zDT)
	{
		base.UpdateManual( zRealDT, zDT );
		
		if (FullyActive)
		{
			// -1 marks that timing has not started; it is set on the first fully active update and
			// never reset here.
			if (timeStartingWaiting == -1)
			{
				timeStartingWaiting = Time.realtimeSinceStartup;
			}
			
			//check if we are waiting for config - if it has taken too long 'just continue' (same ad in rmMenu)
			if(rcObjectMgr.fuseManager.WaitingForConfig && 
			   Time.realtimeSinceStartup - timeStartingWaiting > 5f )
			{
				rcObjectMgr.fuseManager.WaitingForConfig = false;
			}
			
			
			
			// This block runs on every update until the exit transition starts, so the cross data
			// below is added again each time.
			if( !rcObjectMgr.fuseManager.WaitingForConfig && !showingDialog )
			{
				Mode modeToBootTo = rcRTMBootLoader.GetModeToBootTo();
				if (modeToBootTo == Mode.Screen_Hire_StaffMember)
				{
					gameController.AddCrossData("StaffMemberID", 0);
				}
				else if (modeToBootTo == Mode.Screen_HomeGarage)
				{
					gameController.AddCrossData("ShowStartScreen", true);
				}
				gameController.AddCrossData("Screen_After_Black", modeToBootTo);
				
				gameController.AddCrossData("Black_Wait_Time", 0f);
				gameController.AddCrossData("ShowLoadingIcon", true);
				
				if(rcQualityController.MustUpgradeOS)
				{
					// showingDialog stops this block from running again, so the message appears
					// once and the timed exit below never fires.
					showingDialog = true;
					
					//report bad OS to fuse
					FuseSDK.RegisterEvent("Bad OS", new Dictionary<string, string>());
					rcObjectMgr.googleAnalyticsManager.LogException("Bad OS", true);
					
					string msg = string.Empty;					
					msg = Localization.Get("MUST_UPGRADE_OS_MESSAGE_ANDROID");

					rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("MUST_UPGRADE_OS_TITLE"), msg, new string[] {Localization.Get("MUST_UPGRADE_OS_OK")});
				}
				else if( Time.realtimeSinceStartup - timeStartingWaiting > 3.0f )
				{
					StartAutoTrans(Mode.Screen_Black, false, 0.5f, false);
				}
			}
		}
		else
		{
			RunAutoTrans( zRealDT );
		}
	}
	
	void MustUpgradeOSOKClicked(string button)
	{
		StartAutoTrans(Mode.Screen_Black, false, 0.5f, false);
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, rcModeBase.Mode zToMode, rcModeBase.Mode zFromMode)
	{
		base.Transition( zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode );
		
		// Entering shows the UI fully opaque from the first frame; leaving sets the panel alpha to
		// the progress each frame and hides the root once done.
		if (zDirection > 0)
		{
			if (zFirstFrame)
			{
				thisUI.uiRoot.gameObject.SetActive(true);
				thisUI.uiPanel.alpha = 1.0f;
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
				thisUI.uiRoot.gameObject.SetActive(false);
			}
			
			thisUI.uiPanel.alpha = zProgress;
		}
	}
}
