/*
 * Defines the identifiers for the game's clickable buttons, and a component that reports clicks on
 * its GameObject. When the UI sends OnClick, the component appends its configured identifier to a
 * list that another object has assigned. The clicks are queued for that owner to read and act on
 * later, not handled here. Clicks are dropped while the Go Race screen animation is playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class rcRTMButton: MonoBehaviour
{
	/// <summary>
	/// Members take their values by position, so inserting or reordering members shifts every later
	/// value. Unity stores enum fields in scenes and prefabs as integers, so such a change can
	/// remap buttons already set in the inspector.
	/// </summary>
	public enum eButton
	{
		NOTSET,
		
		Back,
		Left,
		Right,
		
		BuyCredits,
		BuyCars,
		Upgrades,
		HQ,
		Standings,
		GoRace,
		Debug,
		Driver,
		Mechanic,
		Sponsors,
		Sponsor_Select,
		Facilities,
		RaceResults,
		Friends,
		
		HomeGarage,
		
		MicroGame_CornerOvertake,
		MicroGame_Driver,
		MicroGame_StartingGrid,
		MicroGame_PitStopTyres,
		MicroGame_SlipStream,
		MicroGame_HandlingTest,
		
		IWin,
		ILose,
		
		Yes,
		No,
		
		MicroGame_Block,
		MicroGame_PileUpAvoid,
		
		TapToContinue,
		
		Upgrades_Show1,
		Upgrades_Show2,
		Upgrades_Show3,
		Upgrades_Show4,
		Upgrades_Show5,
		Upgrades_Show6,
		Upgrades_Show7,
		Upgrades_Show8,
		Upgrades_Show9,
		Upgrades_Show10,
		Upgrades_Buy,
		
		Race_Aggressive,
		Race_Normal,
		Race_Cautious,
		
		PopupWindow_Confirm,
		PopupWindow_Deny,
		PopupWindow_Single,
		
		GoRace_ChampionshipEvent,
		GoRace_SponsorshipEvent,
		GoRace_FriendsChallenge,
		
		Driver_YouLose,
		Driver_YouWin,
		
		PopupTestYesNo,
		
		Driver_GameOver,
		Upgrades_Skip,
		Debug_Championship1,
		Debug_Championship2,
		Debug_Championship3,
		
		Hire_Driver,
		Hire_Mechanic,
		
		BuyStaminaGold,
		
		SelectRookiePerson,
		SelectIntermediatePerson,
		SelectExpertPerson,
		
		HirePersonCash,
		HirePersonPremium,
		
		PitNow,
		
		BuyCreditsSoft,
		BuyCreditsPremium,
		
		Pause,
		Debug_SpendStamina,
		Debug_Buy5Stamina,
		
		Statistics,
		Debug_MicroGames,
		
		Debug_NextChamps,
		Debug_UnlockChamp3,
		Debug_UnlockChamp4,
		
		Upgrade_Power,	
		Upgrade_Handling,
		Upgrade_Efficiency,
		
		TurnOffTutorial,
		
		PurchaseCarSoft,
		PurchaseCarPremium,
		
		Debug_ResetProfile,
		Debug_ResetTutorial,
		
		TutorialGarageGo,
		TutorialConfirm,
		
		Showroom_1,

		Showroom_2,
		Showroom_3,
		Showroom_4,
		
		PopupTestOk,
		
		PopupTestTutorial,
		
		PopupTestSelectStaff,
		
		PopupTestSingleRating,
		
		PopupTestDoubleRating,
		
		PopupTestDoubleChoiceRating,
		
		FacebookSignIn,
		
		GoSocial,
		
		SendToFriends,
		
		Hire_StaffMember,

		ToggleHUDDisplay,
		
		PopupTestTeamMember,
		PopupTestFriends,
		
		PopupWindow_BuySoft,
		PopupWindow_BuyPremium,
		
		Track_England,
		Track_Test1ZalneRen,
		Track_Test2,
		Track_MiddleEast,
		
		Debug_FastRace,
		
		ReplayRaceGold,
		
		Debug_Driver,
		Debug_Mechanic,
		Debug_Sponsor,
		
		Race_Speed_Toggle,
		
		Debug_SlipstreamUp,
		Debug_SlipstreamDown,
		
		IAP_Back,
		
		Settings_Credits,
		Settings_Legal,
		Settings_ToggleMusic,
		Settings_ToggleRumble,
		Settings_Screen,
		
		PurchaseCarCash,
		PurchaseCarCashNo,
		
		Facebook_Connect,
		Facebook_Back_Btn,
		
		Settings_ToggleFacebook,
		
		Debug_ToggleLightBeams,
		
		Track_Test3,
		Track_Test4,
		Track_Test5,
		
		Loan_Car,
		
		ReplayRaceAdvert,
		BuyStaminaAdvert,
		DeliveryAdvert,
		
		RunAutoPlay,
		Exception_Test,
		
		CubeCars,
		Debug_ELQCars,
		
		Settings_Achievements,
		
		Track_Speedway,
		Debug_ForceSpecificTrack,
		Debug_CycleSponsors,
		/// <summary>
		/// The explicit value restarts the numbering here, so the members after it take 149, 150
		/// and so on in order.
		/// </summary>
		Debug_ScheduleNotification = 148,
		Debug_NewEnglandTrack,
		Debug_NewMiddleEastTrack,
		Debug_HarbourTrack,
		
		Settings_SendSaveFile,
		
		Debug_SensitivityUp,
		Debug_SensitivityDown,
		CustomiseCar_Toggle,
		
		Common_Leaderboard,
		Common_Leaderboard_Back,
		
		ChooseLeaderboard_PitstopTyres,
		ChooseLeaderboard_PitstopFuel,
		ChooseLeaderboard_PitstopZalneren,

		MicroGame_Gates, 
		MicroGame_PitStopFuel,

		Buy_3_Stigs,
		Buy_10_Stigs,
		Use_Stig,
	
		MiniGame_PlayAgain,
		MiniGame_Quit,
	
		Start,

		Settings_Enter_Promo_Code,
				
		Leaderboards_PitstopTyres,
		Leaderboards_PitstopFuel,
		Leaderboards_PitstopZalnerenFastestLap,
		Leaderboards_PitstopZalnerenSlalom,
		
		Invite_Selected_Friends,		
		Common_Invite_Friends,
		BuyStigCancel,
		
		ZalneRenFastestLap_Global,
		ZalneRenFastestLap_Friends,
		
		BuyBundle,
		BuyBundle_Confirm,
		BuyBundle_Cancel,
		
		Leaderboard_Gloabl_Info,
		
		Common_Challenges,
		Challenges_Claim_Prize,
		Challenge_Countinue,
		
		Settings_DownloadSaveFile,
	
		Dbg_ReplayRace,
		Dbg_TestCornerOvertakeControls,
		
		Pause_Continue
	};
	
	/// <summary>
	/// Identifier this button reports. Left at NOTSET, its clicks add nothing.
	/// </summary>
	public eButton button = eButton.NOTSET;
	
	/// <summary>
	/// Write-only from outside: the owner hands in the list that clicks are appended to, and reads
	/// it back through OnClickListGetter. While it is unset it stays null, and clicks are ignored.
	/// </summary>
	public List<eButton> OnClickList
	{
		private get;
		set;
	}
		
	public List<eButton> OnClickListGetter
	{
		get{ return OnClickList; }
	}
	
	
	/// <summary>
	/// Each accepted click adds one entry. Two clicks before the owner drains the list leave the
	/// same identifier in it twice.
	/// </summary>
	void OnClick()
	{
		if( rcScreen_GoRace.IsAnimationPlaying() ) 
		{
			return; 
		}
		
		if( button != eButton.NOTSET && OnClickList != null )
		{							
			OnClickList.Add(button);
		}
		else
		{
		}		
	}		
}
