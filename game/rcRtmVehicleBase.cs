/*
 * Adds race-specific state to the vehicle base: player or AI by index, camera and opponent flags,
 * micro-game mode and shadow objects. AwakeManual finds the game controller and takes its input
 * manager, which stays null if no controller is found. Each frame and each fixed step bumps a
 * counter. Once per interval of real time, UpdateManual turns both counts into per-second rates
 * and resets them.
 */
using UnityEngine;
using PrivoLor;


public class rcRtmVehicleBase : rcVehicleBase 
{
    //--------------------------------------------------------------------------------------------------
	public		enum	eMicroGame
	{
		Default,
		Block,
		CornerOvertake,
		PileUpAvoid,
		PitStopFuel,
		PitStopTyres,
		SlipStream,
	};	

	
	public	int							VehIndex							{get;set;}
	/// <summary>
	/// Only index 0 is the player; every other index, including negative ones, counts as AI.
	/// </summary>
	public	bool						IsPlayer							{get{return (VehIndex == 0);}}
	public	bool						IsAI								{get {return (VehIndex != 0);} }
	public	bool						IsCameraTarget						{get;set;}
	public	bool						IsMasterOpponent					{get;set;}
	public	bool						IsBackMarker						{get;set;}
	public	bool						IsFarAway							{get;set;}
	public	bool						ExcludeFromXPCalcs					{get;set;}
	public	eMicroGame					MicroGame							{get;set;}
	public	Material					ShadowMat							{get;set;}
	public	GameObject					ShadowGO							{get;set;}

	//protected
	protected	rcGameController			m_GameController;
	protected	rcInputManager			m_InputManager;

	float							m_LastInterval;
	/// <summary>
	/// Seconds of real time between rate samples.
	/// </summary>
	float							m_UpdateInterval = 1.0f;

	protected	float				m_FpsUpdate					= 0.0f;
	protected	float				m_FpsFixedUpdate			= 0.0f;

    //--------------------------------------------------------------------------------------------------
	public override	void				AwakeManual						()
	{
		base.AwakeManual();
		
		//get game controller
		m_GameController = rcUtils.FindObjectOfType<rcGameController>();

		if (m_GameController)
		{
			m_InputManager = m_GameController.InputManager;
		}
	}
	
    //--------------------------------------------------------------------------------------------------
    public override	void				UpdateManual			(float zRealDT, float deltaTime)
	{
		base.UpdateManual(zRealDT, deltaTime);
		
		m_UpdateCount++;
		float time = Time.realtimeSinceStartup;

		// m_LastInterval starts at 0, so the first sample divides by the whole time since startup.
		if (time > m_LastInterval + m_UpdateInterval)
		{
			// Dividing by the real elapsed time keeps the rate right when a frame overshoots the
			// interval, e.g. 65 updates over 1.08 s gives about 60.2 per second.
			float dt		= time - m_LastInterval;	//using interval may cause errors, can be more
			m_FpsUpdate		= m_UpdateCount      / dt;
			m_FpsFixedUpdate = m_FixedUpdateCount  / dt;

			m_UpdateCount		= 0;
			m_FixedUpdateCount	= 0;
			m_LastInterval		= time;
		}
	}
	
    //--------------------------------------------------------------------------------------------------
	public	override	void			FixedUpdateManual		()
	{
		base.FixedUpdateManual();
		
		m_FixedUpdateCount++;
	}
};
