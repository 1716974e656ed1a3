using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseUI
{
	public struct QueuedPopup
	{
		public ePopupWindowType PopupType;
		public rcRTMPopupDataBase PopupData;
		public int PopupID;
		
		public QueuedPopup(ePopupWindowType zType, rcRTMPopupDataBase zData, int zID = 0)
		{
			PopupType = zType;
			PopupData = zData;
			PopupID = zID;
		}
	}
	
	public enum ePopupWindowType
	{
		YesNo,
		OK,
		Tutorial,
		SelectStaff,
		SingleRating,
		DoubleChoiceRating,
		FriendsList,
		SpecialRaceConfirm,
		TeamMember,
		Buy,
		Service,
		FacebookLogin,
		EnterPromoCode,
		BuyStig,
		ConfirmIAP
	};
	
	public Transform uiRoot;
	public UICamera uiCamera;
	public UIPanel uiPanel;
	
	public rcScreenWiper ScreenWiper;
	public rcRTMBuyCurrency BuyCurrency;
	public rcRTMShowNewChallenge ShowNewChallenge;
	public rcRTMWhatsHot WhatsHot;
	public rcRTMIAP IAP;
	public rcRTMCustomiseCar CustomiseCar;
	
    public GameObject MakeTopDarker;
	
	public rcRTMPopupBase PopupWindowControl { get; private set; }
	public int PopupWindowID { get; private set; }
	
	public bool PopupWindowFullyActive{
		get{
			if(PopupWindowControl != null){
				if(!PopupWindowControl.WantedOn)
	                return false;
	            
	            return PopupWindowControl.IsFullyActive;
			}
			return false;
        }
	}
	
	public bool PopupWindowActive{
		get{ return (PopupWindowControl == null) ? false : PopupWindowControl.IsActive; }
	}
	
	public List<rcRTMButton.eButton> OnClicks { get; protected set; }
	
	protected rcRTMYesNoPopup yesNoPopupWindow;
	protected rcRTMOKPopup okPopupWindow;
	protected rcRTMTutorialPopup tutorialPopupWindow;
	protected rcRTMSelectStaffPopup selectStaffPopupWindow;
	protected rcRTMBuyStigPopup buyStigPopupWindow;
	protected rcRTMSingleRatingPopup singleRatingPopupWindow;
	protected rcRTMDoubleChoicePopup doubleChoicePopupWindow;
	protected rcRTMSpecialRacePopupYN specialRacePopupWindow;
	protected rcRTMTeamMemberPopup teamMemberPopupWindow;
	protected rcRTMBuyPopup buyPopupWindow;
	protected rcRTMServicePopup servicePopupWindow;
	protected rcRTMLoginFacebookPopup facebookLoginPopupWindow;
	protected rcRTMEnterPromoCodePopup enterPromoCodePopupWindow;
	protected rcRTMConfirmIAPPopup confirmIAPPopupWindow;
	
	private Queue<QueuedPopup> popupQueue = new Queue<QueuedPopup>();
	
	protected static GameObject s_frontInputBlocker;
	protected static GameObject s_frontInputMakeDarker;
	
	public BaseUI( Transform zUIRoot, bool zHasUICamera )
	{
		PopupWindowControl = null;
		PopupWindowID = -1;
		
		uiRoot = zUIRoot;
		uiRoot.gameObject.SetActive( true );
		
		if( zHasUICamera == true )
		{
			foreach( Transform t in uiRoot )
			{
				if( t.name.Contains( "UICamera_" ) == true )
				{
					uiCamera = t.GetComponent<UICamera>();
					uiPanel = t.transform.Find( "Anchor/Panel" ).GetComponent<UIPanel>();
					
					break;
				}
			}
		}
		
		if( uiPanel == null )
		{
			Transform panelTransform = uiRoot.Find( "Anchor/Panel" );
			if ( panelTransform )
			{
				uiPanel = uiRoot.Find("Anchor/Panel").GetComponent<UIPanel>();
			}
			else
			{
				#if UNITY_EDITOR
					Debug.LogWarning( "BaseUI - Could not find uiPanel for class : " + this.ToString() );
				#endif
			}
		}
		
		OnClicks = new List<rcRTMButton.eButton>();
	}
	
	public void AddPopupToQueue( QueuedPopup zPopup )
	{
		if( PopupWindowActive == true )
		{
			popupQueue.Enqueue( zPopup );
		}
		else
		{
			ActivatePopupWindow( zPopup );
		}
	}
	
	private void processQueuedPopups()
	{
		if( popupQueue.Count > 0 )
		{
			ActivatePopupWindow( popupQueue.Dequeue() );
		}
	}
	
	public void ActivatePopupWindow( QueuedPopup zPopup )
	{
		ActivatePopupWindow( zPopup.PopupType, zPopup.PopupData, zPopup.PopupID );
	}
	
	public void ActivatePopupWindow( ePopupWindowType zType, rcRTMPopupDataBase zPopupData, int zID = 0 )
	{
        rcObjectMgr.eventMgr.Fire( "ID_EVENT_MENU_Q_SLIDE_IN" );
		
		if( PopupWindowControl != null && PopupWindowControl.IsActive == true && PopupWindowControl is rcRTMServicePopup && zType == ePopupWindowType.Service )
		{
			return;
		}
		
		if( zType == ePopupWindowType.Service && ( (rcRTMServicePopupData)zPopupData ).m_raceButtonPressed != null )
		{
			float skipTime = 0.45f;
			if(	rtmGameData.Instance.ActiveChampionship.ChampionshipTrack == rcTrackFactory.eTrackType.Speedway)
			{
				skipTime = 0.55f;
			}

			if( rtmGameData.Instance.user.currentCar.RepairState > skipTime )
			{
				( (rcRTMServicePopupData)zPopupData ).m_raceButtonPressed();
				return;
			}
		}
		
		if( PopupWindowControl != null )
		{
			PopupWindowControl.PrepExit();
		}
		
		switch( zType )
		{
			case ePopupWindowType.YesNo:             PopupWindowControl = yesNoPopupWindow;            break;
			case ePopupWindowType.OK:				 PopupWindowControl = okPopupWindow;               break;
			case ePopupWindowType.Tutorial:          PopupWindowControl = tutorialPopupWindow;         break;
			case ePopupWindowType.SelectStaff:       PopupWindowControl = selectStaffPopupWindow;      break;
			case ePopupWindowType.SingleRating:      PopupWindowControl = singleRatingPopupWindow;     break;
			case ePopupWindowType.DoubleChoiceRating: PopupWindowControl = doubleChoicePopupWindow;     break;
			case ePopupWindowType.SpecialRaceConfirm: PopupWindowControl = specialRacePopupWindow;      break;
			case ePopupWindowType.TeamMember:        PopupWindowControl = teamMemberPopupWindow;       break;
			case ePopupWindowType.Buy:        		 PopupWindowControl = buyPopupWindow;        	   break;
			case ePopupWindowType.Service:           PopupWindowControl = servicePopupWindow;          break;
			case ePopupWindowType.FacebookLogin:     PopupWindowControl = facebookLoginPopupWindow;    break;
            case ePopupWindowType.EnterPromoCode:    PopupWindowControl = enterPromoCodePopupWindow;   break;
			case ePopupWindowType.ConfirmIAP:    	 PopupWindowControl = confirmIAPPopupWindow;	   break;
			case ePopupWindowType.BuyStig:			 PopupWindowControl = buyStigPopupWindow;		   break;
			default: PopupWindowControl = null; return;
		}
		
		if( PopupWindowControl != null )
		{
			PopupWindowID = zID;
			PopupWindowControl.SetupPopup( zPopupData );
			PopupWindowControl.Activate();
			
			PopupWindowControl.Root.gameObject.SetActive( true );
            PopupWindowControl.Panel.alpha = PopupWindowControl.Progress;
			
            if(PopupWindowControl.CommonTeamPanel != null){
                PopupWindowControl.CommonTeamPanel.alpha = PopupWindowControl.Progress;
            }
            if(PopupWindowControl.CommonPanel != null){
                PopupWindowControl.CommonPanel.alpha = PopupWindowControl.Progress;
            }
		}
	}
	
	public void DismissPopupWindow()
	{
		if( PopupWindowControl != null )
		{
			PopupWindowControl.Dismiss();
			PopupWindowID = -1;
		}
	}
	
	public void CheckPopups()
	{
		PopupWindowControl.ProcessInput( OnClicks );
	}
	
	public void UpdatePopupWindowTransitions( float zDT )
	{
		if( PopupWindowControl != null )
		{
			if( PopupWindowControl.IsActive == true )
			{	
				bool finishedFadingOut = PopupWindowControl.UpdateTransitions( zDT, 0.33f, 0.33f );
				
				if( finishedFadingOut == true )
				{
					PopupWindowControl.Root.gameObject.SetActive( false );
				}
				
	            if( PopupWindowControl != null )
				{
					PopupWindowControl.Panel.alpha = PopupWindowControl.Progress;
					
		            if( PopupWindowControl.CommonTeamPanel != null )
					{
		                PopupWindowControl.CommonTeamPanel.alpha = PopupWindowControl.Progress;
		            }
					if( PopupWindowControl.CommonPanel != null )
					{
		                PopupWindowControl.CommonPanel.alpha = PopupWindowControl.Progress;
		            }
				}
			}
			else
			{
				processQueuedPopups();
			}
			
			if( PopupWindowControl.NotifyCommonScreen == true )
			{
				CheckPopups();
			}
		}
	}
	
	public void SetActive( bool zActive )
	{
		uiRoot.gameObject.SetActive( zActive );
	}
}
