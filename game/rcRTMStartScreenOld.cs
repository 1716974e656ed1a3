/*
 * Start screen that shows the player's driver, mechanic, car and team name once the tutorial is
 * past its Start state; otherwise it hides its children and shows only the background. A progress
 * bar is driven by static timing state that loaders set through StartLoading, SetLoadingEnd and
 * EndLoading, so any caller can update it without a reference to the screen. Textures acquired
 * from the staff and car texture managers on Activate are released on Deactivate.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////
public class rcRTMStartScreenOld : rcRTMStartScreen
{
	public UILabel		m_LoadingLabel;
	public UILabel		m_TeamName;
	public UITexture	m_DriverTex;
	public UITexture	m_MechanicTex;
	public UITexture	m_CarTex1;
	public UITexture	m_CarTex2;
	public UITexture	m_CarTex3;
	
	public UISlider m_ProgressBar;

	rcVehicleFactory.eCarType m_displayedCar;
	bool m_teamLoaded;

	/// <summary>
	/// Shared by every instance; written by the static loading methods and read by SetProgresBar.
	/// </summary>
	static bool stillLoading;
	static bool endKnown;
	static float startLoadingTime;
	static float endLoadingTime;
	
	protected override void AwakeVirtual()		
	{
		m_LoadingLabel.gameObject.SetActive(false);
		m_ProgressBar.gameObject.SetActive(false);
	}
	////////////////////////////////////////////////////////////////////////////////////////
	public override void Activate() 
	{
		if(!m_enabled)
		{
			m_enabled = true;
			if(rcTutorialController.Instance().CurrentTutorialState > rcTutorialController.TutorialState.Start)
			{
				loadPlayerTeam();
				// Records that textures were acquired, so Deactivate releases them only in that
				// case.
				m_teamLoaded = true;
			}
			else
			{
				foreach(Transform child in transform)
				{
					// Of the direct children, only one named AnchorCentre stays active; deeper
					// objects are left as they are.
					if(child.gameObject.name != "AnchorCentre")
					{
						child.gameObject.SetActive(false);
					}
				}
				
				loadBackground();
			}
			
			
			
			// Sets the bar at once so the first shown frame has the current value rather than the
			// slider's stored one.
			SetProgresBar();
		}
		
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public override void Deactivate()
	{
		if(m_enabled)
		{
			if(m_teamLoaded)
			{
				unloadPlayerTeam();
				m_teamLoaded = false;
			}
			
			
			
			m_enabled = false;
		}
	}
	
	public static void StartLoading()
	{
		stillLoading = true;
		startLoadingTime = Time.time;
		endLoadingTime += 5f;
		// Until SetLoadingEnd is called, the end is re-estimated on each update as five seconds
		// ahead.
		endKnown = false;
	}
	
	public static void SetLoadingEnd()
	{
		endKnown = true;
		// The bar reaches 1 half a second after this call.
		endLoadingTime = Time.time + 0.5f;
	}
	
	public static void EndLoading()
	{
		stillLoading = false;
	}
	
	/// <summary>
	/// Runs every frame whether or not the screen has been activated.
	/// </summary>
	void Update()
	{
		SetProgresBar();
	}
	
	protected void SetProgresBar()
	{
		if(stillLoading)
		{		
			if(!endKnown)
			{
				// With the end always five seconds ahead, the bar keeps rising but never reaches
				// 1; if loading started at 10 s, at 12 s the bar reads 2 / 7 = 0.29.
				endLoadingTime = Time.time + 5f;
			}
			
			float totalBarTime = endLoadingTime - startLoadingTime;
			float curBarTime = Time.time - startLoadingTime;
			// After SetLoadingEnd at 12 s the end is 12.5 s, so at 12.25 s the value is 2.25 / 2.5
			// = 0.9.
			float valSet = curBarTime/totalBarTime;
			
			if(m_ProgressBar != null)
			{
				m_ProgressBar.value = valSet;
			}

		}
		else
		{
			if(m_ProgressBar != null)
			{
				m_ProgressBar.value = 1.0f;
			}
		}
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	protected void loadPlayerTeam()
	{
		//Load Driver Texture
		m_DriverTex.mainTexture = rcRTMStaffTextureManager.Instance.AcquireTextureForStaffMember(rtmGameData.Instance.user.userTeam.Driver.ID, rcRTMStaffTextureManager.StaffMember.Driver, rcRTMStaffTextureManager.StaffExpression.Neutral);		
		
		//Load Mechanic Texture
		m_MechanicTex.mainTexture = rcRTMStaffTextureManager.Instance.AcquireTextureForStaffMember(rtmGameData.Instance.user.userTeam.Mechanic.ID, rcRTMStaffTextureManager.StaffMember.Mechanic, rcRTMStaffTextureManager.StaffExpression.Neutral);		
		
		//Load Car Textures
		loadCarTexs();
		
		setTeamName();
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	protected void unloadPlayerTeam()
	{
		//Unload Driver and Mechanic Textures
		m_DriverTex.mainTexture = null;
		m_MechanicTex.mainTexture = null;
		// Releases by the current driver and mechanic IDs, the same ones loadPlayerTeam used to
		// acquire the textures.
		rcRTMStaffTextureManager.Instance.ReleaseTextures( rtmGameData.Instance.user.userTeam.Driver.ID, rcRTMStaffTextureManager.StaffMember.Driver );
		rcRTMStaffTextureManager.Instance.ReleaseTextures( rtmGameData.Instance.user.userTeam.Mechanic.ID, rcRTMStaffTextureManager.StaffMember.Mechanic );
		
		//Unload Car Textures
		unloadCarTexs();
	}	
	
	////////////////////////////////////////////////////////////////////////////////////////
	private void loadCarTexs()
	{
		// Stored so that unloadCarTexs releases the same car model even if the current car changes
		// in between.
		m_displayedCar = rcVehicleFactory.GetCarModel( rtmGameData.Instance.user.currentCar );
		// The returned array is read at indices 0 to 2, one per assigned car slot; unassigned
		// slots are skipped.
		Texture[] carTextures = rcRTMCarTextureManager.Instance.AcquireTextures( m_displayedCar );
		if(m_CarTex1)	{	m_CarTex1.mainTexture = carTextures[0];	}
		if(m_CarTex2)	{ 	m_CarTex2.mainTexture = carTextures[1];	}
		if(m_CarTex3)	{	m_CarTex3.mainTexture = carTextures[2];	}
	}	
	
	////////////////////////////////////////////////////////////////////////////////////////
	private void unloadDriverTex()
	{
		m_DriverTex.mainTexture = null;
	}	
	
	////////////////////////////////////////////////////////////////////////////////////////
	private void unloadMechanicTex()
	{
		m_MechanicTex.mainTexture = null;
	}	
	
	////////////////////////////////////////////////////////////////////////////////////////
	private void unloadCarTexs()
	{
		if(m_CarTex1)	{ m_CarTex1.mainTexture = null; }
		if(m_CarTex2)	{ m_CarTex2.mainTexture = null; }
		if(m_CarTex3)	{ m_CarTex3.mainTexture = null; }
		
		rcRTMCarTextureManager.Instance.ReleaseTextures( m_displayedCar );
	}	
	
	////////////////////////////////////////////////////////////////////////////////////////
	private void setTeamName()
	{
		// The team name is blank only in the Start state.
		if(rcTutorialController.Instance().CurrentTutorialState != rcTutorialController.TutorialState.Start) {
			m_TeamName.text = rtmGameData.Instance.user.userTeam.teamName;
		} else {
			m_TeamName.text = string.Empty;
		}
	}	
}
