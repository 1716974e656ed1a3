/*
 * Runs a pile-up micro game in which, after a configured game time, time slows and the camera
 * rises to a bird's-eye view where the player traces a line on screen for the car to follow past a
 * crash. InitializeMicroGame resets all per-round state, picks a tutorial or normal configuration
 * and sets the drawing time limit from upgrade progress. Each frame, UpdateManual runs RunLogic
 * for line building and end checks, then RunCameraLogic, which advances the camera state and
 * enables touch input once the bird's-eye state is reached. The traced gesture is resampled into
 * spaced points and baked into a spline that replaces the player AI's driving line. When drawing
 * stops, the car is moved back behind the bottom of the screen and normal time resumes;
 * triggerEndGame then records stats, shows a result message and starts the transition back to the
 * race screen.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class rcMicroGame_PileUpAvoid : rcModeBaseVehicles
{

	/// <summary>
	/// Segment length used to resample the gesture into evenly spaced points; the same value is
	/// also passed to the spline drawer.
	/// </summary>
	private const float c_SpacedPointsSegmentLength = 0.9f;
	/// <summary>
	/// Width handed to the spline drawer for the visible line.
	/// </summary>
	private const float c_VisibleLineWidth = 1.8f;

    public UILabel m_Timer;
    public UISprite m_TimerIcon;

    public Material m_LineMaterial;
	private rcInputManager.TouchArea m_TouchArea;
	private rcInputManager.Gesture m_Gesture;
	private rcSpacedPoints m_SpacedPoints;
	private rcSplineBaked m_SplineBaked;
	private rcSplineDrawer m_SplineDrawer;
	
	/// <summary>
	/// Cleared when the drawing time runs out outside the tutorial; while false, runLineLogic stops
	/// rebuilding the line from the gesture and only extends and finalises it.
	/// </summary>
	private bool m_AllowLineDrawing;
	/// <summary>
	/// Set once the first valid drawn line has been given to the AI. It limits spline flipping to
	/// that first hand-over and enables the extension step after the gesture ends.
	/// </summary>
	private bool m_DrivingLineSwitched = false;
	/// <summary>
	/// Baked spline length at the last valid rebuild; BuildSpline_PileupAvoidEnd extends the line
	/// from this length.
	/// </summary>
	private float m_LineLengthAtEndOfUserDrawing;
	/// <summary>
	/// Delay in seconds passed to every triggerEndGame call made here, so the outcome plays on
	/// screen before the transition starts.
	/// </summary>
	private float m_TimeToPlayAfterGameEnd = 2.0f;
	/// <summary>
	/// Set once runGameLogic has requested slow motion; until then RunLogic discards gesture input
	/// instead of running the line logic.
	/// </summary>
	public bool m_startedPauseToDraw { get; set; }
    private bool m_runTimer = false;
	public float m_slowMoSpeed						= 0.15f;
	public float m_slowMoTransitionTime =	0.3f;

	public static string LayerName = "Layer_MicroGame_PileUpAvoid" ;
	protected override rcModeBase.Mode GetMode() { return rcModeBase.Mode.MicroGame_PileUpAvoid ; }
	protected override string GetLayerName() { return LayerName; }
	protected override string GetMicroGameName() { return "PILE UP AVOID"; }

	/// <summary>
	/// Speedway only: a unit direction from the inside edge to the outside edge near the first
	/// drawn point. It is computed once per round and passed to the drawer, and it is null on other
	/// track types.
	/// </summary>
	private Vector3? m_dir = null;
	/// <summary>
	/// Half of the configured track width, used to clamp the car's sideways start offset from the
	/// original driving line.
	/// </summary>
	private	float m_halfTrackWidth;

	private string m_winMessage = string.Empty;
	bool m_warmedUpShaders = false;

	/// <summary>
	/// Default value only; InitializeMicroGame replaces it according to vehicle upgrade progress.
	/// </summary>
	private float m_timeToDrawLine				= 2.5f;

	private rcPileUpCameraLogic m_cameraLogic;
	
	private	Vector3 m_cameraTargetPos;
	private	float	m_cameraTimeM;
	private	bool	m_hasInitialisedCamPos = false;
	private	bool	m_hasInitialisedCamForward = false;
	private	float	m_CamWantedZoom;
	
	private float m_cameraOffset;
	private float m_cameraHeight;

	private Vector3	m_cameraPosition;
	private float	m_cameraWantedZoom;
	
	private Vector3 m_targetCamRight;
	private	Vector3 m_targetCamUp;

	private float m_cameraInsideTimeM	= 0.0f;
	private float m_cameraOutsideTimeM	= 0.0f;

	/// <summary>
	/// Guards EnableInput so touch is enabled at most once per round.
	/// </summary>
	private bool  m_EnableInput = false;
	/// <summary>
	/// Extra distance added when pushing the car back behind the point where the bottom of the
	/// screen meets the ground.
	/// </summary>
	private float m_playerCarOffsetFromScreen = 5.0f; 

	/// <summary>
	/// The AI's driving line captured at initialisation, before any drawn line replaces it; it is
	/// used to find which side of the track the touch started on.
	/// </summary>
	private rcFullVehicleAI.sDrivingLine m_playerStartDrivingLine;

	private float realTimeGameStarted = 0.0f;
	private bool setRealTimeGameStarted = false;

	private bool m_TutorialPaused;
	private int m_raceNumber;
	private bool m_isTutorial;
	private bool m_hasDisplayedFinger;

	private string m_localisedRaceWin1;
	private string m_localisedRaceWin2;
	private string m_localisedRaceWin3;
	private string m_localisedRaceUpgrade;
	private string m_localisedRaceNoLine;
	private string m_localisedRaceCrash;
	private string m_localisedRaceTarmac;
	private string m_localisedRaceTitle;
	private string m_localisedNoOvertake;
	
	/// <summary>
	/// Seconds of Time.time since the first RunLogic call of the round; compared against
	/// m_slowMoTime to trigger the bird's-eye phase.
	/// </summary>
	private float GetGameTime() 
	{
		return Time.time - realTimeGameStarted;
	}

	private float m_DrawnLengthM = 0.0f;
	
	private bool m_hasSetDrawnLineTimer = false;
	private bool m_startedTransition = false;

	/// <summary>
	/// One-time setup. Registers a touch area and a gesture with the input manager and adds
	/// reusable components for the line: 128 spaced points, and 256 baked points carrying tangent
	/// and width data. The camera logic must already be a component on this object, because its
	/// methods are called on the GetComponent result straight away.
	/// </summary>
	public override void AwakeManual()
	{
		useCommonScreenUI = false;
		useCommonMicroGameUI = true;

		base.AwakeManual ();
		
		m_TouchArea = gameController.InputManager.RegTouchArea();
		
		m_Gesture = gameController.InputManager.RegGesture();
		// Gesture world points are projected through the mode's game camera.
		m_Gesture.WorldCamera = modeGameCamera;
		
		m_SpacedPoints = gameObject.AddComponent<rcSpacedPoints>();
		m_SpacedPoints.Allocate(128);
		
		m_SplineDrawer = gameObject.AddComponent<rcSplineDrawer>();
		m_SplineDrawer.SetMaterial(m_LineMaterial);
		
		m_SplineBaked = gameObject.AddComponent<rcSplineBaked>();
		m_SplineBaked.AllocatePoints(256,rcSplineBaked.DataFlags.Tangent|rcSplineBaked.DataFlags.Width);
		m_SplineBaked.bakedSeperation[0] = 0.5f;

		m_cameraLogic = gameObject.GetComponent<rcPileUpCameraLogic>();
		m_cameraLogic.AwakeManual();
		m_cameraLogic.Initialise(modeGameCamera.gameObject, this);
	}
	
	/// <summary>
	/// Order per frame: base update, then stop entirely while the pause screen shows, then game
	/// logic (only when fully active and no popup or holding screen), then camera logic. Camera
	/// logic also runs during automatic transitions.
	/// </summary>
	public override void UpdateManual(float zRealDT, float zDT)
	{
		base.UpdateManual (zRealDT, zDT);

		// Don't do game logic when the pause screen is up.
		if(rcModeBaseVehicles.DisplayingPauseScreen == true)
		{
			return; 
		}

		// Clears the warm-up text that warmUpFonts shows at round start. The flag is reset each
		// round, so this runs on the first unpaused frame of every round.
		if (!m_warmedUpShaders)
		{
			commonMicroGameUI.HideMessages(true);
	        m_warmedUpShaders = true; 
		}

		if(FullyActive)
		{
			if(commonScreenUI.PopupWindowActive == false && holdingScreenActive == false)
			{
				UpdateStartMessage();
				
	            RunLogic(zRealDT, zDT);
				// While the tutorial pause is active, the first gesture touch stops the finger
				// animation and unpauses the game without audio.
				if(m_TutorialPaused)
				{
					if(m_ScreenSwipeDoneTrigger)
					{
						gameController.Pause( true, true, AudioPauseStyle.HyperReal );
						showStartMessages();
					}
					

					if(m_Gesture.GestureStarted)
					{
						rcTutorialFinger.StopFingerAnim();
						m_TutorialPaused = false;
						gameController.Pause( false, false, AudioPauseStyle.Silence );
					}
				}
				else
				{
					// Outside the tutorial pause, a completed screen swipe snaps the time scale
					// straight back to 1.
					if (m_ScreenSwipeDoneTrigger)
					{
						gameController.SetGameTimeScale_Instant(1.0f);
					}
				}
	    	}
      	}
		else
		{
			RunAutoTrans(zRealDT);
		}

		RunCameraLogic(zRealDT, zDT);
	}

	bool startMessageHidden = false;

	/// <summary>
	/// Runs its body at most once per round, when the game time scale has reached its target. It
	/// hides the messages and, if the tutorial championship is complete, calls HideMessages again
	/// with false.
	/// </summary>
	void UpdateStartMessage()
	{
		if (gameController.TimeScaleTriggerAtDst && !startMessageHidden)
		{
			
			startMessageHidden = true;
			
			commonMicroGameUI.HideMessages(true);
			if (rcTutorialController.Instance().IsTutorialChampionshipComplete())
			{
				commonMicroGameUI.HideMessages(false);
			}
		}
	}
	
	/// <summary>
	/// The start time is stamped on the first call of the round. Once a delayed end transition has
	/// started, neither line nor game logic runs again.
	/// </summary>
	private void RunLogic(float zRealDT,float zDT)
	{
		if (!setRealTimeGameStarted)
		{
			setRealTimeGameStarted = true;

			realTimeGameStarted = Time.time;
        }

        if (!m_startedTransition)
        {
            if (m_startedPauseToDraw)
            {
                runLineLogic(zRealDT);
            }
            else
            {
                // Before slow motion starts, the gesture is reset every frame, so touches made
                // before the drawing phase are discarded.
                m_Gesture.Reset();
            }

            runGameLogic(zRealDT);
        }
	}
	
	void showStartMessages()
	{
	}


    /// <summary>
    /// Finds the nearest points on the inside and outside edge splines to the given point and
    /// stores the normalised vector from the inside point to the outside point.
    /// </summary>
    private void getDir(Vector3 zFirstPoint)
    {
        rcSpline insideLine = gameController.GetCurTrackLayoutLayer().InsideLine;
        rcSpline outsideLine = gameController.GetCurTrackLayoutLayer().OutsideLine;

        float insideTime = insideLine.FindClosestTimeToPoint(zFirstPoint);
        float outsideTime = outsideLine.FindClosestTimeToPoint(zFirstPoint);

        rcSplineBaked.DataPoint insidePoint = insideLine.GetDataPointAtTime(insideTime);
        rcSplineBaked.DataPoint outsidePoint = outsideLine.GetDataPointAtTime(outsideTime);

        m_dir = (outsidePoint.Pos - insidePoint.Pos).normalized;
    }

    /// <summary>
    /// On Speedway tracks, each raw screen point is raycast up to 100 units into the scene. Points
    /// that miss are skipped, and the loop stops at the first point at or above the top of the
    /// screen, so the list may be shorter than the gesture or empty. Other tracks use the gesture's
    /// own world points.
    /// </summary>
    private List<Vector3> getWorldPoints()
    {
        if (gameController.CurTrackType == rcTrackFactory.eTrackType.Speedway)
        {
            List<Vector3> zRawPoints = m_Gesture.GetRawPixelPoints();
            List<Vector3> zWorldPoints = new List<Vector3>();

            for (int i = 0; i < zRawPoints.Count; i++)
            {
                if (zRawPoints[i].y >= Screen.height)
                {
                    break;
                }
                else
                {
                    Ray ray = modeGameCamera.GetComponent<Camera>().ScreenPointToRay(zRawPoints[i]);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, 100f))
                    {
                        zWorldPoints.Add(hit.point);
                    }
                }


            }

            return zWorldPoints;
        }
        else
        {
            return m_Gesture.GetWorldPoints();
        }
    }

	/// <summary>
	/// Has three phases. While drawing is allowed and the gesture is live, the spline is rebuilt
	/// from the whole gesture each frame and given to the AI. After that, while the gesture has
	/// started, the line is extended towards the centre line each frame. Once, when the gesture
	/// ends or drawing is disallowed, time is restored and the car is repositioned for the line.
	/// </summary>
	void runLineLogic(float zRealDT)
	{

        // This is constant, so the flip test below reduces to leftSide on the first hand-over.
        bool rightSide = true;

        if (m_Gesture.GestureStarted)
        {
            if (m_AllowLineDrawing && !m_Gesture.GestureEnded && !m_TutorialPaused)
            {
                List<Vector3> zWorldPoints = getWorldPoints();

                if (zWorldPoints.Count > 0) // Guess it's possible to touch off road to produce no valid points.
                {
                    m_SpacedPoints.Build(zWorldPoints.ToArray(), zWorldPoints.Count, c_SpacedPointsSegmentLength);

                    // The crash segment runs from the AI target's z to 15 units back along m_zDir.
                    // For example, target z 100 with the player car at z 80 gives m_zDir +1 and an
                    // end point at z 85.
                    float playerCrashPoint = playerFullVehicleAI.TargetPos.z;

                    if (!m_setDefaultZ)
                    {
                        // The sign of travel along z is taken once per round from the target's z
                        // relative to the player car's.
                        m_zDir = (playerFullVehicleAI.TargetPos.z - m_Vehicles[0].transform.position.z) > 0.0f ? 1.0f : -1.0f;
                        m_setDefaultZ = true;
                    }

                    float playerCrashEndPoint = playerCrashPoint - (15.0f * m_zDir);

                    bool leftSide;
                    // Returns whether the points form a usable avoid line and, through leftSide,
                    // which side it passes on.
                    bool lineIsValid = m_SpacedPoints.BuildSpline_PileupAvoid(m_SplineBaked, playerCrashPoint, playerCrashEndPoint, out leftSide);

                    if (lineIsValid)
                    {
                        // Recorded for the drawing-time check in RunCameraLogic.
                        m_DrawnLengthM = m_SplineBaked.length;

                        if (gameController.CurTrackType == rcTrackFactory.eTrackType.Speedway)
                        {
                            // Computed only on the first valid frame, so later rebuilds keep the
                            // same edge direction.
                            if (!m_dir.HasValue)
                            {
                                getDir(zWorldPoints[0]);
                            }
                           
                        }
                        else
                        {
                            m_dir = null;
                        }
                        
                        m_SplineDrawer.Set(m_SplineBaked, c_VisibleLineWidth, c_SpacedPointsSegmentLength, m_dir);

                        // Looping splines are turned off before the drawn line replaces the
                        // driving line.
                        playerFullVehicleAI.EnableLoopingSplines(false);
                        // Flipping applies only to the first hand-over; later rebuilds keep the
                        // orientation already in use.
                        bool flipSpline = (m_DrivingLineSwitched == false && leftSide == rightSide);
                        playerFullVehicleAI.SetNewDrivingLine(m_SplineBaked, flipSpline, m_SplineBaked.length );
                        
                        m_DrivingLineSwitched = true;
                        m_LineLengthAtEndOfUserDrawing = m_SplineBaked.length;
                    }
                }
            }
            else
            {
				commonMicroGameUI.microgameTutorialMessage.gameObject.SetActive(false);
                if (m_DrivingLineSwitched ) 
                {
                    // Uses the last point of the current spline and a centre-line position
                    // slightly ahead of it as the target. The spline is then extended from the
                    // recorded drawn length, and both the AI line and the visible line are
                    // refreshed from the result.
                    Vector3 zLastPoint = m_SplineBaked.dataPoints_Pos[m_SplineBaked.numDataPoints - 1];

                    float time = m_CentreLine.FindClosestTimeToPoint(zLastPoint);
                    Vector3 lastCentrePos = m_CentreLine.GetDataPointAtTime(time + 0.01f).Pos;
                    m_SpacedPoints.BuildSpline_PileupAvoidEnd(m_SplineBaked, 3, m_LineLengthAtEndOfUserDrawing, 50.0f, lastCentrePos, zRealDT);

                    playerFullVehicleAI.SetNewDrivingLine(m_SplineBaked, false, m_SplineBaked.length );
                    m_SplineDrawer.Set(m_SplineBaked, c_VisibleLineWidth, c_SpacedPointsSegmentLength,m_dir);

                }
            
            }
        }
        
        // Finalisation runs once per round, guarded by m_drawnLine. If the spline has fewer than 2
        // points, the gesture is reset instead, so another attempt can still be made.
        if(!m_AllowLineDrawing || m_Gesture.GestureEnded)
		{
			if(!m_drawnLine)
			{
				if(m_SplineBaked.numDataPoints >= 2)
				{
                    if (!m_drawnLine) 
                    {
                        StopBirdsEyeAudio();
                    }

                    // Returns the time scale to 1 over 0.3 seconds.
                    gameController.SetGameTimeScale_Target(1.0f, 0.3f, true);

                    m_drawnLine = true;
                    
                    // A ray through the bottom-centre of the screen (screen y 0 is the bottom
                    // edge) finds where the lower edge of the view meets the ground. If nothing is
                    // hit, the car is left where it is.
                    Ray ray = m_cameraLogic.Camera.GetComponent<Camera>().ScreenPointToRay(new Vector3(Screen.width / 2.0f, 0.0f, 0.0f));
                    RaycastHit hit;

                    if(Physics.Raycast(ray, out hit) )
                    {
                        rcVehicle_HModel playerCar = m_Vehicles[0];
                        Vector3 startPoint = m_Gesture.GetWorldPoints ()[0];

                        rcSplineBaked drivingLine = m_playerStartDrivingLine.spline;
                        float time = drivingLine.FindClosestTimeToPoint(startPoint);
                        rcSplineBaked.DataPoint dataPoint = drivingLine.GetDataPointAtTime(time);
                        Vector3 drivingLinePos = dataPoint.Pos;
	                    Vector3 drivingLineTangent = dataPoint.Tangent.normalized;
	                    Vector3 drivingLineSide = Vector3.Cross(drivingLineTangent, Vector3.up).normalized;
	
                        bool onInsideLine = true;

                        // If the vector from the touch start to the line points against the side
                        // vector, the start lies on the side-vector side and the offset is
                        // positive; otherwise it is negative. Either way the car ends up on the
                        // touched side.
                        if( Vector3.Angle(drivingLineSide, (drivingLinePos - startPoint).normalized) > 90.0f)
                        {
                            onInsideLine = false;
                        }

                        float side = onInsideLine ? -1.0f : 1.0f;

                        float betweenDist = Vector3.Distance(startPoint, drivingLinePos);

                        // The offset is clamped to half the track width; for example, a touch 7
                        // units from the line with a half width of 5 gives an offset of 5.
                        Vector3 playerCarStartPosition = drivingLinePos + drivingLineSide * Mathf.Clamp(side * betweenDist, -m_halfTrackWidth, m_halfTrackWidth);
                        // The car is moved back along the line by its distance to the screen-edge
                        // hit point plus the offset. For example, 12 units plus 5 moves it 17
                        // units back, just out of view.
                        Vector3 backwardsDir = -drivingLineTangent * ((Vector3.Distance(playerCarStartPosition, hit.point)) + m_playerCarOffsetFromScreen);
                       
                        playerCarStartPosition += backwardsDir;

						if (gameController.CurTrackType == rcTrackFactory.eTrackType.Speedway)
						{
							// On Speedway the car starts from the first spaced point, moved back
							// by the same vector. It is then dropped onto the surface by a
							// downward ray from 5 units above and lifted 0.05; if the ray misses,
							// the point is used unchanged.
							Vector3 startPos = m_SpacedPoints.m_Points[0] + backwardsDir;
                            Vector3 raycastStart = startPos + new Vector3(0f, 5f, 0f);
                            
                            Ray chasmRay = new Ray(raycastStart, Vector3.down);
                            RaycastHit chasmHit;

                            if (Physics.Raycast(chasmRay, out chasmHit))
                            {
                                startPos = chasmHit.point;
                                startPos += new Vector3(0f, 0.05f, 0f);
                            }
                            else
                            {
                                // no platform drop found.
                            }
                            
							playerCar.transform.position = startPos;
						}
						else
						{
							playerCar.transform.position = playerCarStartPosition;
						}


	                    // Aims at half the AI's forward target offset along the new spline,
	                    // converted to normalised time; for example, an offset of 10 on a spline
	                    // of length 40 gives time 0.125.
	                    float distance = playerFullVehicleAI.ForwardTargetOffsetM * 0.5f;
	                    Vector3 TargetPos = m_SplineBaked.GetDataPointAtTime( distance / m_SplineBaked.length ).Pos;	
	
	                    Vector3 initialDir = TargetPos - playerCar.transform.position; 
	                    // A zero vector cannot give a heading, so the car keeps its orientation
	                    // and velocity in that case.
	                    if( initialDir.magnitude != 0.0f )
	                    {
		                    Vector3 initialDirNorm = initialDir.normalized;
						    initialDirNorm.y = 0.0f;
						    playerCar.transform.forward = initialDirNorm;

	                        if(gameController.CurTrackType == rcTrackFactory.eTrackType.Speedway)
	                        {
		                        // On Speedway the track's bank angle is added as roll about z
		                        // after the heading is set.
		                        float trackAngle = playerCar.GetTrackAngle();
								Vector3 convertor = new Vector3(0f, 0f, trackAngle);
		                        Vector3 eulerPos = playerCar.transform.rotation.eulerAngles;
								Vector3 anglePos = eulerPos + convertor;
								playerCar.transform.rotation = Quaternion.Euler(anglePos);
                            }
							
						    // Keeps the car's current speed but points it along the new heading.
						    playerFullVehicleAI.SetInitialVelocity(  initialDirNorm * playerCar.Velocity.magnitude );
                        }
                    }
                }
                else
                {
                    m_Gesture.Reset();
                }
            }
        }
    }

	/// <summary>
	/// Counts non-player vehicles that are counted for XP and not far away, split into backmarkers
	/// and rivals. The rival count feeds two stats and the cached total; this runs only on a
	/// complete overtake.
	/// </summary>
	void getNumCarsOvertaken()
	{
		int numRivalsOvertaken = 0;
		int numBackmarkersOvertaken = 0;
		foreach (rcVehicle_HModel vehicle in m_Vehicles)
		{
			if(vehicle.ExcludeFromXPCalcs == false)
			{
                if (vehicle.IsPlayer == false )
				{
					if(vehicle.IsFarAway == false)
					{ 
                        if( vehicle.IsBackMarker )
	                    {
                            numBackmarkersOvertaken++;
                        }
                        else
                        {
                            numRivalsOvertaken ++;
                        }
                    } //else it's far away (and behind), and 'behind' for pile up means that the player overtook it!
				}
			}
		}

		rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumRivalsOvertaken , numRivalsOvertaken);
		rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumBackmarkersOvertaken , numBackmarkersOvertaken);
		rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumRivalsOvertakenInPileUpAvoid, numRivalsOvertaken);

		cacheNumCarsOvertaken(numRivalsOvertaken);
	}

	/// <summary>
	/// End checks run only until the game is over, in priority order: a crash first, then the
	/// player being in front of all cars, then all wheels off the track. Separately, slow motion
	/// and the bird's-eye audio start once when the game time passes m_slowMoTime.
	/// </summary>
	void runGameLogic(float zRealDT)
	{
        if (!m_gameOver)
        {
            
            if (m_Vehicles[0].Crashed)
            {
                if (m_Vehicles[0].CrashType == rcVehicle_HModel.eCrashType.VehicleToVehicle)
                {
                    triggerEndGame(EndGameState.Crash, false, true, m_TimeToPlayAfterGameEnd);
                }
                else if (m_Vehicles[0].CrashType == rcVehicle_HModel.eCrashType.VehicleToBarrier)
                {
                    triggerEndGame(EndGameState.Tarmac, false, true, m_TimeToPlayAfterGameEnd);
                }
				else
				{
					//Player overtook canned crash and is now facing the wrong way... doesn't matter.
				}
              
            }
            else if (IsPlayerCarInFrontOfAll())
            {
                getNumCarsOvertaken();
                triggerEndGame(EndGameState.CompleteOvertake, true, false, m_TimeToPlayAfterGameEnd);
            }
            else if (m_Vehicles[0].AreAllWheelsOffTrack())
            {
                triggerEndGame(EndGameState.Tarmac, false, true, m_TimeToPlayAfterGameEnd);
            }
        }

		if(!m_startedPauseToDraw)
		{

			if(GetGameTime() > m_slowMoTime)
			{
				StartBirdsEyeAudio();
				gameController.SetGameTimeScale_Target(m_slowMoSpeed,m_slowMoTransitionTime,true);
				m_startedPauseToDraw = true;
			
			}
        }
    }

    rcActionList pileUPAudioLoop;


    /// <summary>
    /// Keeps the loop handle so that StopBirdsEyeAudio can stop it later.
    /// </summary>
    private void StartBirdsEyeAudio()
    {
        rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_PILE_UP_INTRO");
        pileUPAudioLoop = rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_PILE_UP_LOOP");

    }


    /// <summary>
    /// Acts only while a loop handle exists. Both line finalisation and triggerEndGame call it, but
    /// the outro fires and the engine fade starts only once.
    /// </summary>
    private void StopBirdsEyeAudio()
    {
        if (pileUPAudioLoop != null)
        {
            rcTutorialFinger.StopFingerAnim();
            StartCoroutine(FadeUpEngineAudio());

            rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_PILE_UP_OUTRO");
            pileUPAudioLoop.Stop();
            
            pileUPAudioLoop = null;
        }
    }

    /// <summary>
    /// Raises the engine submix from 0 by the scaled Time.deltaTime each frame, so the ramp takes
    /// about one second at normal speed and longer while time is slowed.
    /// </summary>
    IEnumerator FadeUpEngineAudio()
    {
        float volume = 0f;
        while (volume < 1f)
        {
            rcObjectMgr.eventMgr.SetSubmixVolume(rcAction.AudioType.CarEngine, volume);
            volume += Time.deltaTime;
            yield return null;
        }
    }

bool m_gameOver = false;

/// <summary>
/// Marks the game over so runGameLogic stops checking, and hides the backmarker labels. With a
/// delay it starts a delayed transition and sets m_startedTransition, which stops RunLogic; without
/// one, it ends at once.
/// </summary>
void triggerEndGame(EndGameState zEndGameState, bool zSuccess, bool zPlayerCrashed,float zDelay = 0.0f)
{
    StopBirdsEyeAudio();
    m_gameOver = true;

	foreach(GameObject backmarkerLabel in m_backmarkerLabels)
	{
		backmarkerLabel.SetActive(false);
	}

    calculateMessageToDisplay(zEndGameState);

    if(zDelay > 0.0f)
    {
        StartAutoTrans_EndGameDelay( zSuccess, zPlayerCrashed, zDelay, rcModeBase.Mode.Screen_PlayRace );
        m_startedTransition = true;
    }
    else
    {
        StartAutoTrans_EndGame( zSuccess, zPlayerCrashed, rcModeBase.Mode.Screen_PlayRace );
    }
}




	/// <summary>
	/// Accumulates real time during the bird's-eye phase while no line has been finalised.
	/// </summary>
	private	float m_drawLineTimer = 0.0f;
	bool m_drawnLine = false;
	bool m_canUpdateCamera = false;

	float m_slowMoTime = 0.0f;

	/// <summary>
	/// Updates the camera only after InitializeMicroGame has enabled it. On the first bird's-eye
	/// frame, a tutorial round pauses and starts the trace-line finger, and input is enabled. With
	/// a delay of 0, the EnableInput coroutine completes inside StartCoroutine.
	/// </summary>
	void RunCameraLogic(float zRealDT,float zDT)
	{
		
		if(m_canUpdateCamera)
		{
			m_cameraLogic.UpdateManual(zRealDT, zDT);

			if(m_cameraLogic.CurrentCameraState == rcPileUpCameraLogic.CameraState.TransitionDown)
			{
				rcTutorialFinger.StopFingerAnim();
			}
			else if(m_cameraLogic.CurrentCameraState == rcPileUpCameraLogic.CameraState.BirdsEye)
				
			{
				if (!m_hasSetDrawnLineTimer)
                {
					if (m_isTutorial)
					{
						rcTutorialFinger.StartFingerAnim(rcTutorialFinger.AnimType.TraceLine, int.MaxValue);
                        gameController.Pause(true, true, AudioPauseStyle.HyperReal);
						showStartMessages();
						m_TutorialPaused = true;
					}
					StartCoroutine(EnableInput(0));
					m_hasSetDrawnLineTimer = true;
				}

				if (!m_isTutorial && !m_hasDisplayedFinger)
				{
					rcTutorialFinger.StartFingerAnim(rcTutorialFinger.AnimType.StaticDrawFinger, int.MaxValue);
				}

				

				if (!m_drawnLine)
                { 
					// Uses real time, so the countdown runs at normal speed during slow motion.
					// For example, with a 2.0 second limit, after 1.25 seconds the timer shows
					// "0.75".
					m_drawLineTimer += zRealDT;
					float drawLimit = Mathf.Clamp(m_drawLineTimer, 0.0f, m_timeToDrawLine);
					
                    if (m_runTimer)
                    {
                        m_Timer.text = string.Format("{0:0.00}", m_timeToDrawLine - drawLimit);
                        m_TimerIcon.gameObject.SetActive(true);
                    }
					
					// Only non-tutorial rounds have a time limit. When it expires, drawing stops;
					// a line of 4 or less also restores normal time here.
					if (m_drawLineTimer >= m_timeToDrawLine && !m_isTutorial)
					{

						if (m_DrawnLengthM > 4.0f)
						{
							m_AllowLineDrawing = false;
						}
						else
						{
							m_AllowLineDrawing = false;
							rcObjectMgr.gameController.SetGameTimeScale_Target(1.0f, 0.3f, true);
						}
					}
				}

            }
		}



	}

	
	/// <summary>
	/// Returns the midpoint of the two farthest-apart non-player vehicles (index 0 is skipped) that
	/// are near and counted for XP, comparing each pair in both orders. If no pair qualifies, both
	/// indices stay 0 and the player car's position is returned.
	/// </summary>
	public Vector3 GetAvgPosition()
	{
		Vector3 avgPos = Vector3.zero;

		float largestDistanceApart = 0.0f;

		int[] highestIndex = new int[2];

		for (int i = 1; i < m_Vehicles.Count; i++)
		{

			for (int j = 1; j < m_Vehicles.Count; j++)
			{
				if(i != j)
				{ 
					if(!m_Vehicles[i].IsFarAway && !m_Vehicles[j].IsFarAway && !m_Vehicles[i].ExcludeFromXPCalcs && !m_Vehicles[j].ExcludeFromXPCalcs)
					{
						float distanceApart = Vector3.Distance(m_Vehicles[i].transform.position, m_Vehicles[j].transform.position);

						if(distanceApart > largestDistanceApart)
						{
							largestDistanceApart = distanceApart;
							highestIndex[0] = i;
							highestIndex[1] = j;

						}
					}
				}

		
			}
         
		}

		avgPos = (m_Vehicles[highestIndex[0]].transform.position + m_Vehicles[highestIndex[1]].transform.position)/2.0f;

		return avgPos;
	}

	/// <summary>
	/// Returns the mean squared speed, not the speed, of the non-player vehicles that are not far
	/// away; for example, speeds 10 and 20 give (100 + 400) / 2 = 250.
	/// </summary>
	public float GetAvgCrashVelocity()
	{

		int vehicleCount = 0;
		float crashSpeed = 0.0f;

		for (int i = 1; i < m_Vehicles.Count; i++)
		{
			if(!m_Vehicles[i].IsFarAway)
			{ 
				crashSpeed += (m_Vehicles[i].Velocity.sqrMagnitude);
				vehicleCount++;	
			}
		}

		return crashSpeed/vehicleCount;
	}

	private IEnumerator EnableInput(float delay)
	{
		if(delay != 0f)
			yield return new WaitForSeconds(delay);

		if(!m_EnableInput)
		{
			m_Gesture.EnableTouch();
			m_TouchArea.Enable(true);
			m_EnableInput = true;
		}
	}

	bool m_setDefaultZ = false;
	float m_zDir = 1.0f;
	/// <summary>
	/// The triggerEndGame calls here pass Crash, Tarmac or CompleteOvertake;
	/// calculateMessageToDisplay also handles the other values.
	/// </summary>
	private enum EndGameState
	{
		Crash,
		NoLine,
		Tarmac,
		CompleteOvertake,
		PartialOvertake,
		NoOvertake,
		Upgrade

	};

	/// <summary>
	/// Every state other than CompleteOvertake counts as a lost pile-up, and Crash also adds a
	/// crash. A win picks one of three messages from a random value in [0, 3) after reseeding with
	/// whole seconds of Time.time. A crash adds the no-line text if no line was finalised.
	/// analyticsMessage becomes the state's name.
	/// </summary>
	void calculateMessageToDisplay(EndGameState state)
	{
        if (state == EndGameState.CompleteOvertake)
        {
            rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumPileupsAvoided, 1);
        }
        else
        {
            rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumPileupsLost, 1);
        }

        if (state == EndGameState.Crash)
        {
            rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumCrashes, 1);
        }

		switch (state)
		{
			case EndGameState.CompleteOvertake:
				{
					UnityEngine.Random.seed = (int)Time.time;
					float random = (UnityEngine.Random.value * 3.0f);
					
					if (random < 1.0f)
					{ 
						commonMicroGameUI.ShowMessage(m_localisedRaceWin1, rcMicrogame_Common_UISettings.TitleTextStyle.Success);
					}
					else if (random < 2.0f)
					{ 
						commonMicroGameUI.ShowMessage(m_localisedRaceWin2, rcMicrogame_Common_UISettings.TitleTextStyle.Success);
					}
					else
					{ 
						commonMicroGameUI.ShowMessage(m_localisedRaceWin3, rcMicrogame_Common_UISettings.TitleTextStyle.Success);
					}    
				}
				break;
			case EndGameState.NoOvertake:
				{
					commonMicroGameUI.ShowMessage(m_localisedNoOvertake, rcMicrogame_Common_UISettings.TitleTextStyle.Fail);
				}
				break;
			
			case EndGameState.Crash:
				{	
					if (m_drawnLine)
					{
						commonMicroGameUI.ShowMessage(m_localisedRaceCrash, rcMicrogame_Common_UISettings.TitleTextStyle.Fail);
					}
					else
					{
						commonMicroGameUI.ShowMessage(m_localisedRaceCrash + "\n" + m_localisedRaceNoLine, rcMicrogame_Common_UISettings.TitleTextStyle.Fail);
					}
				}
				break;
			case EndGameState.NoLine :
				{
					commonMicroGameUI.ShowMessage(m_localisedRaceNoLine, rcMicrogame_Common_UISettings.TitleTextStyle.Fail);
				}
				break;
			case EndGameState.Tarmac :
				{
					commonMicroGameUI.ShowMessage(m_localisedRaceTarmac, rcMicrogame_Common_UISettings.TitleTextStyle.Fail);
				}
				break;
			case EndGameState.Upgrade :
				{
					commonMicroGameUI.ShowMessage(m_localisedRaceUpgrade, rcMicrogame_Common_UISettings.TitleTextStyle.Fail);
					rcObjectMgr.randomAdviceManager.IncrementHandlingTooLow();
				}
				break;
			default :
				break;
		}

        analyticsMessage = state.ToString();
    }

	/// <summary>
	/// Counts non-backmarker vehicles whose z is below the player car's.
	/// </summary>
	private int numCarsOvertaken()
	{
		int numCarsOvertaken = 0;
		
		for (int i = 1; i < m_Vehicles.Count; i++)
		{
			if (m_Vehicles[0].transform.position.z > m_Vehicles[i].transform.position.z)
			{
				if (!m_Vehicles[i].IsBackMarker)
				{
					numCarsOvertaken++;
				}
			}
		}
		
		return numCarsOvertaken;
	}
	
	/// <summary>
	/// Resets every per-round field, because the same components and instance are reused. The
	/// configuration comes from the tutorial on the first NewEngland visit, otherwise from
	/// GetWantedConfiguration, and a debug-menu configuration overrides both. The engine submix
	/// starts muted and is faded up later by StopBirdsEyeAudio.
	/// </summary>
	protected override void InitializeMicroGame(bool zFromDebugMenu, rcTrackLayout.eLayout zTrackLayout)
	{
		rcObjectMgr.playerSettings.ResetChallengesChangedFlag();


		rcObjectMgr.eventMgr.SetSubmixVolume( rcAction.AudioType.CarEngine, 0f );
		rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_PILE_UP_START");

		PullMinigameData (zFromDebugMenu, zTrackLayout, rcMicroGameConfigManager.MicroGameType.PileUp);

		rcMicroGameConfig_PileUpAvoid config = null;

		if (gameController.CurTrackLayout == rcTrackLayout.eLayout.NewEngland && !rcObjectMgr.playerSettings.seenTutorialPileup)
		{
			// Any positive race number is reset to 0, so the tutorial always uses entry 0.
			if(m_raceNumber > 0)
			{
				m_raceNumber = 0;
			}

			config = (rcMicroGameConfig_PileUpAvoid)rcMicroGameConfigManager.Instance().TutorialConfigs[rcMicroGameConfigManager.MicroGameType.PileUp][m_raceNumber];
			m_raceNumber = 1;

			m_isTutorial = true;

			// Marked as seen immediately, so this tutorial branch runs only once.
			rcObjectMgr.playerSettings.seenTutorialPileup = true;
			m_raceDayManager = (rcRaceDayManager)gameController.GetCrossData("Race_Day_Manager");
		}
		else
		{
			config = (rcMicroGameConfig_PileUpAvoid)GetWantedConfiguration (rcMicroGameConfigManager.MicroGameType.PileUp, false, zTrackLayout);
			m_isTutorial = false;
		}

        
		
		if (zFromDebugMenu)
		{
			// A debug-menu configuration replaces the chosen one, and the cross data is cleared
			// after reading.
			config = (rcMicroGameConfig_PileUpAvoid)gameController.GetCrossData("CONFIG");
			gameController.ClearCrossData();
		}

		m_TutorialPaused = false;

		m_slowMoTime = config.CameraSlowMoTime;

        m_runTimer = (!m_isTutorial);

        m_Timer.text = string.Empty;
        m_TimerIcon.gameObject.SetActive(false);

		m_hasDisplayedFinger = false;
		m_hasSetDrawnLineTimer = false;

		modeGameObjectsContainer.gameObject.SetActive( true );
		gameController.ShowTrack(true);
		gameController.GameCamera = modeGameCamera;

        m_Gesture.DisableTouch();
        m_TouchArea.Enable(false);
        m_EnableInput = false;
        setRealTimeGameStarted = false;
        m_DrawnLengthM = 0.0f;
        m_AllowLineDrawing = true;
        m_DrivingLineSwitched = false;
        m_dir = null;
        m_halfTrackWidth = config.m_TrackWidth / 2.0f;
		m_drawLineTimer = 0.0f;
		m_startedPauseToDraw = false;
		m_drawnLine = false;
		m_canUpdateCamera = true;
		
		m_Gesture.Reset();
		m_SpacedPoints.Reset();
		m_SplineBaked.numDataPoints = 0;

		startMessageHidden = false;

		
		gameController.SetGameTimeScale_Instant(0.0f);

		ConfigureMicroGame(config, m_cameraLogic.Camera, rcObjectMgr.playerSettings.useSurfaceShadows, true, string.Empty );

		List<int> backmarkers = new List<int>();

		for ( int i = 0; i < config.VehiclePlaceables().Length; i++ )
		{
			if(config.VehiclePlaceables()[i].isBackmarker)
			{
				backmarkers.Add(i);
			}
		}
		
		warmUpFonts();

		PlacePositionLabelsOnCars(config);

		rcPileUpCameraLogic.sCameraInit init;
		init = new rcPileUpCameraLogic.sCameraInit();
		init.TransitionTime = config.CameraTransitionTime;
		init.StartOffset = config.CameraStartOffset;
		init.TargetHeight = config.CameraTargetHeight;
		init.TransitionSpeed = config.CameraTransitionSpeed;
		init.StartZoom = config.CameraStartZoom;
		init.TargetOffset = config.CameraTargetOffset;
		init.MaxEndZoom = config.CameraMaxEndZoom;
		init.FollowSpeed = config.CameraFollowSpeed;
		init.EndZoomSpeed = config.EndZoomSpeed;
		init.ThresholdBeforeEndZoom = config.ThresholdBeforeEndZoom;

		init.CentreLine = m_CentreLine;
		init.InsideLine = m_InsideLine;
		init.OutsideLine = m_OutsideLine;
		init.FullVehicleAI = playerFullVehicleAI;


		m_cameraLogic.Reset(init);

		// Drawing time depends on upgrade progress: 0.75 or more gives 2.5 s, 0.5 or more gives
		// 2.0 s, 0.25 or more gives 1.5 s, otherwise 1.0 s. For example, 0.6 gives 2.0 s.
		float vehicleUpgradeProgress =  rcPlaceable_Vehicle.s_VehUpgradeMod;

		if(	vehicleUpgradeProgress >= 0.75f)
		{
			m_timeToDrawLine = 2.5f;
		}
		else if(vehicleUpgradeProgress >= 0.5f)
		{
			m_timeToDrawLine = 2.0f;
		}
		else if(vehicleUpgradeProgress >= 0.25f)
		{
			m_timeToDrawLine = 1.5f;
		}
		else 
		{
			m_timeToDrawLine = 1.0f;
		}
		

		m_setDefaultZ = false;
		// Captured after ConfigureMicroGame, so it is the configured line before any drawn line
		// replaces it.
		m_playerStartDrivingLine = playerFullVehicleAI.GetCurDrivingLine();

		m_startedTransition = false;

		commonMicroGameUI.microGameName.text = m_localisedRaceTitle;
		commonMicroGameUI.HideMessages(true);

		m_gameOver = false;
		analyticsMessage = "Success";
        // The camera is added each round and removed again by the clear in CleanupMicroGame.
        m_Cameras.Add(m_cameraLogic.Camera);

		m_cameraLogic.InitCamera();
	}

	/// <summary>
	/// Undoes InitializeMicroGame: stops the finger animation, releases cameras and labels,
	/// disables input, clears the drawn line and restores the time scale to 1 so the next mode does
	/// not inherit slowed or frozen time.
	/// </summary>
	protected override void CleanupMicroGame()
	{
		rcTutorialFinger.StopFingerAnim();
	
		m_Cameras.Clear();

		m_cameraLogic.CleanUp();
		
		ReleaseMicroGame();
		
		if(m_backmarkerLabels.Count > 0)
		{
			foreach(GameObject backmarkerLabel in m_backmarkerLabels)
			{
				UnityEngine.Object.Destroy(backmarkerLabel);
			}
		}


		m_backmarkerLabels.Clear();
		
		modeGameObjectsContainer.gameObject.SetActive( false );
		gameController.ShowTrack(false);
		
		m_Gesture.DisableTouch();
		m_SplineDrawer.Clear();
		m_TouchArea.Enable(false);

		gameController.SetGameTimeScale_Instant(1.0f);
	}

	/// <summary>
	/// Shows every result string plus the digits once, so their text is generated before it is
	/// needed. Resetting m_warmedUpShaders makes the next UpdateManual hide it again.
	/// </summary>
	private void warmUpFonts()
	{
		UnityEngine.Random.seed = (int)Time.time;
		float random = UnityEngine.Random.Range(0, 2);
		
		if (random == 0)
		{ 
			m_winMessage = m_localisedRaceWin1;
		}
		else if (random == 1)
		{ 
			m_winMessage = m_localisedRaceWin2;
		}
		else
		{ 
			m_winMessage = m_localisedRaceWin3;
		}

		string zNumbers = "0123456789";
		string zMessage = m_localisedRaceUpgrade + m_localisedRaceNoLine + m_localisedRaceCrash + m_localisedRaceTarmac + m_localisedNoOvertake + m_winMessage + zNumbers;
		commonMicroGameUI.ShowMessage(zMessage, true, false); // Must only do once before one of the messages is needed, otherwise all the pre-generated text will disappear.

		m_warmedUpShaders = false;
	}

	/// <summary>
	/// Looks up all result strings once, so message display does no lookups during play.
	/// </summary>
	protected override void cacheTranslatedStrings()
	{
		base.cacheTranslatedStrings();

		m_localisedRaceWin1 = Localization.Get("TITLE_RACE_WIN_PILEUP1");
		m_localisedRaceWin2 = Localization.Get("TITLE_RACE_WIN_PILEUP2");
		m_localisedRaceWin3 = Localization.Get("TITLE_RACE_WIN_PILEUP3");
		m_localisedRaceUpgrade = Localization.Get("TITLE_RACE_FAIL_SLIPSTREAM_UPGRADE");
		m_localisedRaceNoLine = Localization.Get("TITLE_RACE_FAIL_PILEUP_NO_LINE");
		m_localisedRaceCrash = Localization.Get("TITLE_RACE_FAIL_SLIPSTREAM_CRASH");
		m_localisedRaceTarmac = Localization.Get("TITLE_RACE_FAIL_PILEUP_TARMAC");
		m_localisedNoOvertake = Localization.Get("TITLE_RACE_PILEUP_NO_OVERTAKE");
		m_localisedRaceTitle = Localization.Get("TITLE_RACE_PILEUP");
	}
}
