/*
 * Builds and runs one physics vehicle: a chassis, four wheels, a gear drivetrain, two anti-roll
 * bars, drag and downforce, configured from the attached rcVehicleParams, plus the AI, particle
 * effects, surface tracking and engine audio around them. AwakeManual must run first, because it
 * wires the wheel transforms, configures every component, reads the starting sector of each wheel
 * and allocates the skid and surface state arrays that the per-frame code reads. FixedUpdateManual
 * steps physics and the AI; UpdateManual runs the AI, tyre and surface effects, sector tracking
 * and audio, and skips most visual and audio work when IsFarAway is set. OnCollisionEnter counts
 * contacts and records the first crash whose relative speed passes a threshold, then lowers wheel
 * grip. One static audio manager shared by every vehicle blends player and CPU volumes by outcome,
 * while each vehicle's own cMicroGameAudio runs at about 30 Hz and feeds speed, throttle and skid
 * into its engine sound.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using PrivoLor.Phys;
using PrivoLor.Phys.Vehicle;

using Math = PrivoLor.Phys.Math;

public class rcVehicle_HModel : rcRtmVehicleBase
{
	/// <summary>
	/// Full is the only value this class tests for: it gates the base physics step, the crash-speed
	/// lookup and the angle-based barrier threshold.
	/// </summary>
	public enum AIType
	{
		Null,
		Full,
		Simple,
	}

	/// <summary>
	/// Static, so every vehicle reads and changes the same volumes and outcome state; each player
	/// vehicle's audio Initialise resets it.
	/// </summary>
	static cMicroGameAudioManager m_AudioManager = new cMicroGameAudioManager();
	 
	/// <summary>
	/// m_Crashed is private and nothing in this class sets it back to None, so this stays true
	/// after the first crash.
	/// </summary>
	public bool Crashed { get { return (m_Crashed != eCrashType.None); } }
	public eCrashType CrashType { get { return m_Crashed; } }

    public rcVehicleParams vehicleParams { get; private set; }

	/// <summary>
	/// Barrier crash threshold in mph, read in OnCollisionEnter; a value of exactly -1 turns
	/// barrier crash detection off.
	/// </summary>
	public float VehToBarCrashDetectionMPH { get { return m_VehToBarCrashDetectionMPH; } set { m_VehToBarCrashDetectionMPH = value; } }

	public rcIVehicleAI VehicleAI { get; private set; }
	/// <summary>
	/// Queries VehicleAI on every read, so it needs VehicleAI to be set, which AwakeManual does.
	/// </summary>
	private AIType m_vehicleAIType { get { return VehicleAI.GetAIType(); } }
	/// <summary>
	/// Incremented on every OnCollisionEnter, whatever was hit; the counters below split it by kind
	/// of contact.
	/// </summary>
	public int NumCollisions { get; private set; }
	public int NumCollisionsMasterOpponent { get; private set; }
	public int NumCollisionsOtherOpponents { get; private set; }
	public int NumCollisionsBackMarkers { get; private set; }
	public int NumCollisionsBarrier { get; private set; }
	/// <summary>
	/// Vehicle-to-vehicle contacts below the crash speed, or contacts after this vehicle has
	/// already crashed.
	/// </summary>
	public int NumNudges { get; private set; }

	//Set this to false if the vehicle is just here to provide traffic for the player to negotiate around
	//  We do not want to modify grip if he just rams into it
	public bool ModifyGripOnCrash { get; set; }
    public bool RunFixedUpdate    { get; set; }

	/// <summary>
	/// Wheel transforms in the index order of WHEEL_FL, WHEEL_FR, WHEEL_BL and WHEEL_BR; used for
	/// wheel construction, sector lookups, raycasts and resistance forces.
	/// </summary>
	private Transform[] wheelsXForm = new Transform[4];

	public bool IsOversizedVehicle { get; set; }
	private bool reverseMode;

	/// <summary>
	/// Starts at 0 mph, so until a full AI input supplies a value, any vehicle contact with nonzero
	/// relative speed counts as a crash.
	/// </summary>
	private float m_VehToVehCrashDetectionMPH;
	private float m_VehToBarCrashDetectionMPH;
	/// <summary>
	/// Makes UpdateManual fetch the crash thresholds from the full AI input only once.
	/// </summary>
	private bool m_hasSetUpVehCrashSpeeds = false;

	public float GetCurrentSpeedMPH()
	{
		// Rigidbody speed in m/s converted to mph.
		return m_Chassis.RBody.velocity.magnitude * Math.cMetersPerSec_to_MPH;
	}

	private rcVehicleParticleMgr	m_particleMgr;
	private rcSectorMap				m_sectorMap;
	/// <summary>
	/// Limits the low-repair exhaust smoke to one play per AwakeManual.
	/// </summary>
	private bool					m_hasPlayedExhasustSmoke = false;

	/// <summary>
	/// Order matters here: vehicleParams must be fetched before setups are registered, the wheels
	/// must exist before the anti-roll bars are paired on them, and every component must exist
	/// before SetVehicleConfig configures it. VehicleAI is set last to a null AI so that
	/// m_vehicleAIType can be read before SetNewAI is called.
	/// </summary>
	public void AwakeManual(rcVehicleFactory.Output zOutput, rcSectorMap zSectorMap, rcVehicleParams.Setups setup)
	{
		base.AwakeManual();

		this.RunFixedUpdate	    = true;
		this.ModifyGripOnCrash = true;

        this.vehicleParams = this.GetComponent<rcVehicleParams>();
		// Uses the physics wheel transforms when the factory gave them, and otherwise the fixed
		// hubs; either array is read for exactly four entries.
		bool hasWheelsPhysics = zOutput.wheelsPhysics != null;
		if (hasWheelsPhysics)
		{
			for(int loop=0; loop<4; loop++)
			{
				wheelsXForm[loop]	= zOutput.wheelsPhysics[loop];
			}
		}
		else
		{
			for(int loop=0; loop<4; loop++)
			{
				wheelsXForm[loop]	= zOutput.wheelsFixedHubs[loop];
			}
		}

        // Setups are registered for this player and micro game before the requested one is made
        // current, so UpdateCurrentSetup can pick from them.
        vehicleParams.RegisterSetups(this.IsPlayer, this.MicroGame);
        vehicleParams.UpdateCurrentSetup(setup);

		// Both m_Colliders and m_Components are filled here; EnabledCollision later toggles every
		// collider found in this call.
		m_Chassis = new rcChassis(transform, false);
		m_Wheels = new rcWheelBase[4];
		m_Colliders = GetComponentsInChildren<Collider>();

		for (int loop = 0; loop < 4; loop++)
		m_Wheels[loop] = new rcWheel(wheelsXForm[loop], zOutput.wheelsModel[loop], m_Chassis, this);
		m_Drivetrain		= new rcDrivetrainGears(m_Chassis);
		m_AntiRollBarFront	= new rcAntiRollBar(m_Wheels[WHEEL_FL], m_Wheels[WHEEL_FR]);
		m_AntiRollBarRear	= new rcAntiRollBar(m_Wheels[WHEEL_BL], m_Wheels[WHEEL_BR]);
		m_AeroRes			= new rcAerodynamicResistance(m_Chassis);
		m_Downforce			= new rcDownforce(m_Chassis);

		// Adds each physics component to the inherited component list, in the order chassis,
		// wheels, drivetrain, front and rear anti-roll bar, drag, downforce.
		m_Components.Add(m_Chassis);
		m_Components.AddRange(m_Wheels);
		m_Components.Add(m_Drivetrain);
		m_Components.Add(m_AntiRollBarFront);
		m_Components.Add(m_AntiRollBarRear);
		m_Components.Add(m_AeroRes);
		m_Components.Add(m_Downforce);

		// Cached for applyResistanceToWheel, which pushes surface resistance onto this body.
		m_RBody = m_Chassis.RBody;

		SetVehicleConfig();		

		// Without a sector map, surfaces are never classified and every entry of m_wheelsSurface
		// keeps the default value 0, which is Grass, so audio counts all four wheels as off
		// tarmac.
		if (zSectorMap != null)
		{
			m_sectorMap = zSectorMap;
			setUpSectors();
		}

		m_particleMgr = GetComponentInChildren<rcVehicleParticleMgr>();
		m_hasPlayedExhasustSmoke = false;

		// Skid flags laid out as [wheel 2 or 3][skid level 0 to 2]; both this array and the
		// previous-state copy start all false, so the first skid level seen starts its effect.
		m_wheelsSkidStates = new bool[2][];
		for (int loop = 0; loop < 2; loop++) {
			m_wheelsSkidStates[loop] = new bool[3];
			for (int loop2 = 0; loop2 < 3; loop2++) {
				m_wheelsSkidStates[loop][loop2] = false;
			}
		}

		m_wheelsSkidStatesPrev = new bool[2][];
		for (int loop = 0; loop < 2; loop++) {
			m_wheelsSkidStatesPrev[loop] = new bool[3];
			for (int loop2 = 0; loop2 < 3; loop2++) {
				m_wheelsSkidStatesPrev[loop][loop2] = false;
			}
		}

		Track_Initialise();
		AudioInitialise();

		VehicleAI = new rcNullVehicleAI();
	}
	
	/// <summary>
	/// A Full AI receives the chassis, drivetrain and wheels before it is stored. Other AI types
	/// are stored unchanged. The cast throws if an AI reports Full but is not an rcFullVehicleAI.
	/// </summary>
	public void SetNewAI(rcIVehicleAI zVehicleAI)
	{
		if (zVehicleAI.GetAIType() == AIType.Full)
		{
			//	Cast & set up input
			rcFullVehicleAI fullVehicleAI = (rcFullVehicleAI) zVehicleAI;
			rcFullVehicleAI.sPhysicsModelInfo physicsModelInfo = new rcFullVehicleAI.sPhysicsModelInfo();
			physicsModelInfo.vehicleHModel = this;
			physicsModelInfo.vehicleChassis = m_Chassis;
			physicsModelInfo.vehicleDrivetrain = m_Drivetrain;
			physicsModelInfo.vehicleWheels = m_Wheels;

			fullVehicleAI.SetPhysicsModelInfo(physicsModelInfo);
			zVehicleAI = fullVehicleAI;

		}
		VehicleAI = zVehicleAI;
	}
	
	public override void FixedUpdateManual()
	{
		// Only a Full AI makes the base class run its fixed physics step; any other AI type still
		// gets its own fixed update below.
		if (m_vehicleAIType == AIType.Full)
		{
			base.FixedUpdateManual();
		}

		float zDT = Time.fixedDeltaTime;

		VehicleAI.UpdateFixed(zDT);

		// Player only: once the tutorial championship is complete and the current car's repair
		// state is below 0.3, both exhausts start smoking, and the flag keeps it to one time.
		if (IsPlayer)
		{
			if (rcTutorialController.Instance().IsTutorialChampionshipComplete() && m_particleMgr != null)
			{
				if (!m_hasPlayedExhasustSmoke && rtmGameData.Instance.user.currentCar.RepairState < 0.3f)
				{
					m_particleMgr.PlayEffectForEvent(rcVFXConfig.VFXNodeType.Exhaust_1, rcVFXEvent.VFXEvent.ExhaustSmoke, 0.0f);
					m_particleMgr.PlayEffectForEvent(rcVFXConfig.VFXNodeType.Exhaust_2, rcVFXEvent.VFXEvent.ExhaustSmoke, 0.0f);
					m_hasPlayedExhasustSmoke = true;
				}
			}
		}
	}
	
	public override void UpdateManual( float zRealDT, float deltaTime )
	{
		base.UpdateManual(zRealDT, deltaTime);
		// The thresholds are fetched once a Full AI gives an input object; the current values go
		// in as fallbacks, so the first call passes 0.
		if (m_hasSetUpVehCrashSpeeds == false && VehicleAI.GetAIType() == AIType.Full) 
		{
			rcVehicleInputFullAIBase fullAIInput = ((rcFullVehicleAI)VehicleAI).GetVehicleInput();
			if (fullAIInput != null) 
			{
				m_VehToVehCrashDetectionMPH = fullAIInput.GetVehToVehCrashDetectionSpeedMPH(m_VehToVehCrashDetectionMPH);
				m_VehToBarCrashDetectionMPH = fullAIInput.GetVehToBarCrashDetectionSpeedMPH(m_VehToBarCrashDetectionMPH);
				m_hasSetUpVehCrashSpeeds = true;
			}
		}
		// Tyre skid effects are updated even when the vehicle is far away; particles, sector
		// tracking and audio are not.
		checkTyres();
		if (m_particleMgr && !IsFarAway) {
			m_particleMgr.UpdateManual(zRealDT, deltaTime);
		}
		if (!IsFarAway) {
			Track_UpdateManual(zRealDT, deltaTime);
		}
		VehicleAI.UpdateManual(zRealDT, deltaTime);
		if (!IsFarAway) {
			AudioUpdate();
		}
	}


	private bool[][] m_wheelsSkidStates;
	private bool[][] m_wheelsSkidStatesPrev;

	/// <summary>
	/// Compares each skid level with the one from the previous call and starts or stops the
	/// matching particle event on the change. Only wheels at indices 2 and 3 are checked; the wheel
	/// index is cast to the node type and the level index to the event, so both enums must follow
	/// that order. Example: SkiddingLevel goes from 1 to 2, so flag 1 falls and stops event 1, and
	/// flag 2 rises and plays event 2. A level outside 0 to 2 sets every flag false.
	/// </summary>
	private void checkTyres()
	{
		if (m_particleMgr)
		{
			for (int loop = 0; loop < 2; loop++) {
				for (int loop2 = 0; loop2 < 3; loop2++) {
					m_wheelsSkidStatesPrev[loop][loop2] = m_wheelsSkidStates[loop][loop2];
				}
			}
			// current maps wheel 2 to row 0 and wheel 3 to row 1 of the skid arrays.
			for (int loop = 2; loop < 4; loop++) {
				int current = loop - 2;

				for (int loop2 = 0; loop2 < 3; loop2++) {
					m_wheelsSkidStates[current][loop2]	= ((int) m_Wheels[loop].SkiddingLevel == loop2);
					if (m_wheelsSkidStatesPrev[current][loop2]) {
						if (!m_wheelsSkidStates[current][loop2]) {
							m_particleMgr.StopEffectForEvent((rcVFXConfig.VFXNodeType) (loop), (rcVFXEvent.VFXEvent) (loop2), false);
						}
					} else {
						if (m_wheelsSkidStates[current][loop2]) {
							m_particleMgr.PlayEffectForEvent((rcVFXConfig.VFXNodeType) (loop), (rcVFXEvent.VFXEvent) (loop2), 0.0f);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// An axle with drive set adds its two wheels, so 0, 2 or 4 wheels are passed to the
	/// drivetrain. Front wheel parameters go to both front wheels and rear parameters to both rear
	/// wheels.
	/// </summary>
	private void SetVehicleConfig()
	{
		List<rcWheelBase>	drivenWheels = new List<rcWheelBase>(4);
		if (vehicleParams.WheelFrontParams.drive)
		{
			drivenWheels.Add(m_Wheels[WHEEL_FL]);
			drivenWheels.Add(m_Wheels[WHEEL_FR]);
		}

		if (vehicleParams.WheelRearParams.drive)
		{
			drivenWheels.Add(m_Wheels[WHEEL_BL]);
			drivenWheels.Add(m_Wheels[WHEEL_BR]);
		}

		m_Chassis.Configure(vehicleParams.ChassisParams);
		((rcDrivetrainGears) m_Drivetrain).Configure(vehicleParams.DrivetrainParams, drivenWheels.ToArray());
		((rcWheel) m_Wheels[WHEEL_FL]).Configure(vehicleParams.WheelFrontParams, m_Wheels.Length);
		((rcWheel) m_Wheels[WHEEL_FR]).Configure(vehicleParams.WheelFrontParams, m_Wheels.Length);
		((rcWheel) m_Wheels[WHEEL_BL]).Configure(vehicleParams.WheelRearParams, m_Wheels.Length);
		((rcWheel) m_Wheels[WHEEL_BR]).Configure(vehicleParams.WheelRearParams, m_Wheels.Length);
		m_AntiRollBarFront.Configure(vehicleParams.AntiRollBarFrontParams);
		m_AntiRollBarRear.Configure(vehicleParams.AntiRollBarRearParams);
		m_AeroRes.Configure(vehicleParams.AeroResParams);
		m_Downforce.Configure(vehicleParams.DownforceParams);
	}

	public enum eCrashType
	{
		None,
		VehicleToVehicle,
		VehicleToBarrier,
	}

	private eCrashType m_Crashed;

	void OnCollisionEnter(Collision zOther)
	{
		// Relative speed of the two bodies in mph, so a head-on hit counts both vehicles' speeds.
		float vel = zOther.relativeVelocity.magnitude *  Math.cMetersPerSec_to_MPH;

		NumCollisions++;

		// Kept so the grip change at the end runs only on the call that first sets a crash.
		bool crashedBefore = Crashed;
		
		rcVehicle_HModel otherVeh = zOther.gameObject.GetComponent<rcVehicle_HModel>();
		if(otherVeh)
		{
			// Master opponent is checked first, so a vehicle that is both master opponent and back
			// marker counts as master opponent.
			if(otherVeh.IsMasterOpponent)
			{
				NumCollisionsMasterOpponent++;
			}
			else if(otherVeh.IsBackMarker)
			{
				NumCollisionsBackMarkers++;
			}
			else
			{
				NumCollisionsOtherOpponents++;
			}

			// Example: a threshold of 20 mph and a 25 mph hit gives a VehicleToVehicle crash; a 15
			// mph hit, or any hit after a crash, counts as a nudge.
			if (vel > m_VehToVehCrashDetectionMPH && !Crashed)
			{
				m_Crashed = eCrashType.VehicleToVehicle;
			}
			else
			{
				NumNudges++;
			}
		}
		else if (zOther.gameObject.name == "Collision Sector Map Mesh")
		{
			NumCollisionsBarrier++;

			if (m_VehToBarCrashDetectionMPH != -1.0f)
			{
				//Allow detection speed to be variable based on angle collision
				float adjustedVel = m_VehToBarCrashDetectionMPH;

				// The threshold drops as the car turns away from the current driving line:
				// multiplier = 1 - angle / maxAngle. Example: a threshold of 30 mph, maxAngle 45
				// and angle 15 give 30 × (1 - 15/45) = 20 mph. At maxAngle or beyond, the
				// threshold is 0, so any contact speed crashes.
				if (m_vehicleAIType == AIType.Full)
				{
					rcFullVehicleAI fullAI = (rcFullVehicleAI)(VehicleAI);

					float maxAngle = m_GameController.CurTrackLayout == rcTrackLayout.eLayout.Speedway ? rcMicroGameTweaks.cornerOvertake_MaxCrashAtAngle_Speedway : rcMicroGameTweaks.cornerOvertake_MaxCrashAtAngle_Default;

					// The driving line position in metres is turned into a spline parameter by
					// multiplying by the inverse length, and clamped at the spline ends.
					rcSplineBaked.DataPoint drivingLinePoint = fullAI.GetCurDrivingLine().spline.GetDataPointAtTime((fullAI.GetCurDrivingLine().timeM * fullAI.GetCurDrivingLine().invLengthM), rcSplineBaked.AddressMode.Clamp);
					Vector3 drivingDir = drivingLinePoint.Tangent.normalized;
					float angle = Mathf.Clamp(Vector3.Angle(transform.forward, drivingDir), 0.0f, maxAngle);

					float multiplier = 1.0f - angle / maxAngle;
					adjustedVel *= multiplier;
				}
				if (vel > adjustedVel && !Crashed)
				{
					m_Crashed = eCrashType.VehicleToBarrier;
				}
			}
		}

		// Grip is changed only when this collision causes the first crash, and not for vehicles
		// with ModifyGripOnCrash turned off.
		if (Crashed && !crashedBefore && ModifyGripOnCrash)
		{
			for(int loop=0; loop<4; loop++)
			{
                    	((rcWheel)this.m_Wheels[loop]).ChangeGripDueToCrash();
            }
        }
    }

	/// <summary>
	/// Turns every collider cached by AwakeManual on or off, the child colliders included.
	/// </summary>
	public void EnabledCollision(bool zEnable)
	{
		for(int loop=0; loop<m_Colliders.Length; loop++)
		{
			m_Colliders[loop].enabled = zEnable;
		}
	}		

	public static void SetMicroGameVolume(float volume) {
		// Squared, so a slider value of 0.5 gives a master volume of 0.25.
		m_AudioManager.MasterVolume = volume * volume;
	}

	/// <summary>
	/// Only sets target volumes; the blend toward them happens in the manager's Update, at most 0.5
	/// per second.
	/// </summary>
	public static void SetMicroGameAudioState(bool success)
	{
		if (success) 
		{
			m_AudioManager.GameAudioState = rcVehicle_HModel.cMicroGameAudioManager.eMicroGameAudioState.Success;
		}
		else
		{
			m_AudioManager.GameAudioState = rcVehicle_HModel.cMicroGameAudioManager.eMicroGameAudioState.Failed;
		}
	}

	/// <summary>
	/// When true, CornerOvertake uses the ZalneRen play state and the engine uses ZalneRen update
	/// mode, as on a ZalneRen track.
	/// </summary>
	public bool UseRealAudioModel;
	private cMicroGameAudio m_MicroGameAudio = new cMicroGameAudio();

	private void AudioInitialise()
	{
		m_MicroGameAudio.Initialise(this);
	}

	/// <summary>
	/// Turns the four wheel surfaces into fractions. Any surface not listed (Pavement, NONE) counts
	/// as tarmac. Example: three Track wheels and one Grass wheel give onTarmac 0.75 and onGrass
	/// 0.25. Only the tarmac and rumble-strip fractions reach the audio.
	/// </summary>
	private void AudioUpdate()
	{
		float onGrass		= 0f;
		float onGravel		= 0f;
		float onSand		= 0f;
		float onTarmac		= 0f;
		float onRumbleStrip	= 0f;

		foreach (SurfaceType surface in m_wheelsSurface)
		{
			switch (surface)
			{
			case SurfaceType.Grass:			onGrass++;			break;
			case SurfaceType.Gravel:		onGravel++;			break;
			case SurfaceType.Sand:			onSand++;			break;
			case SurfaceType.Track:			onTarmac++;			break;
			case SurfaceType.RumbleStrip:	onRumbleStrip++;	break;
			default:						onTarmac++;			break;
			}
		}

		float numWheels = m_wheelsSurface.Length;
		onGrass			/= numWheels;
		onGravel		/= numWheels;
		onSand			/= numWheels;
		onTarmac		/= numWheels;
		onRumbleStrip	/= numWheels;

		m_MicroGameAudio.Update(this, onTarmac, onRumbleStrip);
	}

	/// <summary>
	/// Stops the engine loop sound with the vehicle, if one was loaded.
	/// </summary>
	void OnDestroy()
	{
		if (m_MicroGameAudio.m_crossFadeEngineSFX)
		{
			m_MicroGameAudio.m_crossFadeEngineSFX.StopAudio();
		}
	}

	/// <summary>
	/// Volume state shared by all vehicles: targets set by outcome, current volumes blended toward
	/// them, and a master volume on top.
	/// </summary>
	private class cMicroGameAudioManager {
		public enum eMicroGameAudioState {
			Unset,
			Success,
			Failed,
		}

		eMicroGameAudioState m_GameAudioState;
		/// <summary>
		/// Setting the state also sets the targets: Unset 0.5 for both, Failed favours the CPU
		/// (player 0.3, CPU 1.0), Success favours the player (1.0, 0.3).
		/// </summary>
		public eMicroGameAudioState GameAudioState {
			get { return m_GameAudioState;}
			set { 
				m_GameAudioState = value;
				switch (GameAudioState) {
					case eMicroGameAudioState.Unset:	{ m_playerVolumeTarget	= 0.5f;	m_cpuVolumeTarget	= 0.5f; } break;
					case eMicroGameAudioState.Failed:   { m_playerVolumeTarget	= 0.3f; m_cpuVolumeTarget	= 1.0f; } break;
					case eMicroGameAudioState.Success:  { m_playerVolumeTarget	= 1.0f; m_cpuVolumeTarget	= 0.3f; } break;
				}
			}
		}

		/// <summary>
		/// Stays at the float default 0 until SetMicroGameVolume is called, which makes every
		/// GetVehicleVolume result 0.
		/// </summary>
		public float MasterVolume {private get; set;}
		public float GetMasterVolume() { return MasterVolume; }

		float m_playerVolume		= 0.5f;
		float m_cpuVolume			= 0.5f;
		float m_playerVolumeTarget	= 0.5f;
		float m_cpuVolumeTarget		= 0.5f;

		public float GetVehicleVolume(bool isPlayer) {
			return ((isPlayer) ? MasterVolume * m_playerVolume : MasterVolume * m_cpuVolume);
		}

		/// <summary>
		/// Sets Unset, then snaps the current volumes to its 0.5 targets so a new game starts
		/// without a fade, and fires the intro swoosh.
		/// </summary>
		public void Reset() {
			GameAudioState = cMicroGameAudioManager.eMicroGameAudioState.Unset;
			m_playerVolume = m_playerVolumeTarget;
			m_cpuVolume = m_cpuVolumeTarget;
			rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_GAME_INTRO_SWOOSH");
		}

		/// <summary>
		/// Moves toward the target by at most 0.5 per second of frame time. Example: from 0.5 to
		/// 1.0 takes about one second.
		/// </summary>
		float VolumeBlend(float volume, float volumeTarget) {
			float delta = volumeTarget - volume;
			delta = Mathf.Max(delta, -Time.deltaTime * 0.5f);
			delta = Mathf.Min(delta, Time.deltaTime * 0.5f);
			return (volume + delta);
		}

		public void Update() {
			m_playerVolume = VolumeBlend(m_playerVolume, m_playerVolumeTarget);
			m_cpuVolume = VolumeBlend(m_cpuVolume, m_cpuVolumeTarget);
		}
	}

	/// <summary>
	/// Fake engine speed for Speedway layouts. In CornerOvertake with corner slow-down on, the
	/// deceleration rate replaces the acceleration rate until the timeout runs out, counted down by
	/// one audio interval per call.
	/// </summary>
	private class EngineFakeSpeed_Speedway
	{
		float m_audioFakeSpeed = 0;
		float m_slowDownTimeout = 0;
		public EngineFakeSpeed_Speedway(rcVehicle_HModel in_vehicle)
		{
			if (in_vehicle.MicroGame == eMicroGame.CornerOvertake && rcObjectMgr.audioManager.m_speedwayAudioSettings.m_doCornerSlowDown)
			{
				m_slowDownTimeout = rcObjectMgr.audioManager.m_speedwayAudioSettings.m_cornerSlowDownTimeOut;
			}
		}

		public float Update(float speed, float lastSpeed, ref float ref_audioThrottle, ref float ref_audioSkid) {
			float accelerationRate = rcObjectMgr.audioManager.m_speedwayAudioSettings.m_fakeAccel;
            m_slowDownTimeout -= cMicroGameAudio.m_audioUpdateInterval;
			if (m_slowDownTimeout > 0)
			{
				accelerationRate = rcObjectMgr.audioManager.m_speedwayAudioSettings.m_fakeDecel;
			}
            // Adding 0.3 lets small drops in speed (less than 0.3 per tick) still count as
            // accelerating.
            float alpha = speed + 0.3f - lastSpeed;

			// Above 20 m/s and accelerating, throttle rises, skid falls, and fake speed grows by
			// the rate minus the real change, so fake speed plus real speed climbs at the set
			// rate. Otherwise throttle and skid ease off and fake speed decays by 1% and by 10 per
			// second, with 0 as the floor.
			if (alpha >= 0 && speed > 20f) {
				ref_audioThrottle += alpha;
				ref_audioSkid -= (alpha + 0.02f) * 2.0f;

				float delta = accelerationRate - (speed - lastSpeed);
				m_audioFakeSpeed += delta;
				ref_audioThrottle += delta;
			} else {
				if (speed < 20f) { ref_audioSkid -= 0.1f; }
				ref_audioThrottle -= 0.1f;

				m_audioFakeSpeed *= 0.99f;
				m_audioFakeSpeed -= Time.deltaTime * 10f;
				m_audioFakeSpeed = Mathf.Max(m_audioFakeSpeed, 0f);
			}
			return m_audioFakeSpeed;
		}
	}

	/// <summary>
	/// Like the Speedway version, but the detection margin comes from settings, and fake speed
	/// grows by the real speed change, clamped to the set range, plus a fixed adder.
	/// </summary>
	private class EngineFakeSpeed_ZalneRen
	{
		float m_audioFakeSpeed = 0;
		public EngineFakeSpeed_ZalneRen(rcVehicle_HModel in_vehicle)
		{
		}

		public float Update(float speed, float lastSpeed, ref float ref_audioThrottle, ref float ref_audioSkid) {
			rcAudioManager.ZalneRenAudioSettings zalneRenSettings = rcObjectMgr.audioManager.m_zalneRenAudioSettings;

			float alpha = speed + zalneRenSettings.m_fakeSpeedDetect - lastSpeed;

			if (alpha >= 0 && speed > 20f) {
                ref_audioThrottle += alpha;
                ref_audioSkid -= (alpha + 0.02f) * 2.0f;

				float delta = speed - lastSpeed;
				delta = Mathf.Max(delta, zalneRenSettings.m_fakeSpeedMinClamp);
				delta = Mathf.Min(delta, zalneRenSettings.m_fakeSpeedMaxClamp);
				delta += zalneRenSettings.m_fakeSpeedAdder;

				m_audioFakeSpeed += delta;
				ref_audioThrottle += delta;
            } else {
				if (speed < 20f) { ref_audioSkid -= 0.1f; }
                ref_audioThrottle -= 0.1f;

				m_audioFakeSpeed *= 0.99f;
				m_audioFakeSpeed -= Time.deltaTime * 10f;
				m_audioFakeSpeed = Mathf.Max(m_audioFakeSpeed, 0f);
            }
			return m_audioFakeSpeed;
		}
	}

	/// <summary>
	/// Fake engine speed for every other play state, shaped by micro game and by how long the
	/// vehicle has played.
	/// </summary>
	private class EngineFakeSpeed
	{
		enum EventTrigger {
			Time,
			Success,
			Failed,
			SpeedBelow,
			SpeedAbove
		}

		private class Event {
			EventTrigger trigger;
			float target;
			float deltaSpeed;

			public Event(EventTrigger inTrigger, float inTarget) {
			}

			public void Update(EngineFakeSpeed engineFake) {
				if (engineFake.vehicle.IsPlayer == false) { return; }
			}
		}
	
		bool isPlayer;
        eMicroGame gameMode;
        float playTime = 0;
		float m_audioFakeSpeed = 0;
		rcVehicle_HModel vehicle;

		/// <summary>
		/// In SlipStream only the player starts with a fake speed of 10; everyone else starts at 0.
		/// </summary>
		public EngineFakeSpeed(rcVehicle_HModel in_vehicle) {
			vehicle = in_vehicle;
			isPlayer = vehicle.IsPlayer;
			gameMode = vehicle.MicroGame;
			if (isPlayer == true) {
				switch (gameMode) {
					case eMicroGame.Default: break;
					case eMicroGame.Block: break;
					case eMicroGame.CornerOvertake: break;
					case eMicroGame.PileUpAvoid: break;
					case eMicroGame.PitStopFuel: break;
					case eMicroGame.PitStopTyres: break;
					case eMicroGame.SlipStream: {
							m_audioFakeSpeed = 10f;
						} break;
				}
			}
		}

		/// <summary>
		/// In an opening phase the real speed change is subtracted, so fake plus real speed moves
		/// at a fixed rate; after it, a fixed rate per second is added, larger on Success. Example,
		/// Block in its first 4 s: with a frame time of 0.033 s and a real change of 0.2, the
		/// result is 0.033 - 0.2 = -0.167. Micro games with no case here return 0.
		/// </summary>
		public float GetFakeSpeedPlayerDelta(eMicroGame microGame, float realSpeedDelta) {
			float retDelta = 0;
			bool success = rcVehicle_HModel.m_AudioManager.GameAudioState == rcVehicle_HModel.cMicroGameAudioManager.eMicroGameAudioState.Success;

			switch (microGame) {
				case eMicroGame.Block: {
						if (playTime < 4f) {
							retDelta = 1f;
							retDelta *= Time.deltaTime;
							retDelta -= realSpeedDelta;
						} else {
							retDelta = 3f;
							if (success == true) { retDelta = 5f; }
							retDelta *= Time.deltaTime;
						}
					} break;
				case eMicroGame.CornerOvertake: {
						if (playTime < 1f) {
							retDelta = -8f;
							retDelta *= Time.deltaTime;
							retDelta -= realSpeedDelta;
						} else {
							retDelta = 6f;
							if (success == true) { retDelta = 8f; }
							retDelta *= Time.deltaTime;
						}
					} break;
				case eMicroGame.PileUpAvoid: {
						retDelta = 5f;
						retDelta *= Time.deltaTime;
					} break;
				case eMicroGame.PitStopFuel:
				case eMicroGame.PitStopTyres: {
						retDelta = 3f;
						retDelta *= Time.deltaTime;
					} break;
				case eMicroGame.SlipStream: {
						if (playTime < 2f) {
							retDelta = 3f;
							retDelta *= Time.deltaTime;
							retDelta -= realSpeedDelta;
						} else {
							retDelta = 5f;
							if (success == true) { retDelta = 10f; }
							retDelta *= Time.deltaTime;
						}
					} break;
			}
			return retDelta;
		}

		public float Update(float speed, float lastSpeed, ref float ref_audioThrottle, ref float ref_audioSkid) {
            float alpha = speed + 0.1f - lastSpeed;
			// Below 20 m/s, throttle and skid ease off and fake speed decays to 0; above it,
			// throttle follows acceleration and fake speed follows GetFakeSpeedPlayerDelta.
			if (speed < 20f) {
				ref_audioThrottle -= 0.1f;
				ref_audioSkid -= 0.1f;

				m_audioFakeSpeed *= 0.99f;
				m_audioFakeSpeed -= Time.deltaTime * 10f;
				m_audioFakeSpeed = Mathf.Max(m_audioFakeSpeed, 0f);
			} else {
				ref_audioThrottle += alpha;
				ref_audioSkid -= (alpha + 0.02f) * 2.0f;

				float delta = GetFakeSpeedPlayerDelta(vehicle.MicroGame, (speed - lastSpeed));
				m_audioFakeSpeed += delta;
				ref_audioThrottle += delta;
			}

			// Each call adds one frame's Time.deltaTime, and calls come once per audio tick, so
			// this sums the frame times of audio ticks.
			playTime += Time.deltaTime;

			return m_audioFakeSpeed;
		}
	}

	/// <summary>
	/// Engine, collision and skid audio for one vehicle, updated once per audio tick rather than
	/// every frame.
	/// </summary>
	private class cMicroGameAudio
	{
		const bool debugNoEngines = false;
		const bool debugNoCPUEngines = false;

		/// <summary>
		/// The audio tick length: 1/30 s.
		/// </summary>
		public static float m_audioUpdateInterval = 1.0f / 30.0f;

		/// <summary>
		/// Static and reset by a player's Initialise: the first CPU initialised after it gets the
		/// Cpu1 engine, the second gets Cpu2, and later ones load no engine sound.
		/// </summary>
		static int m_audioCPUToggle = 0;
	
		public rcCrossFadeEngineSFX m_crossFadeEngineSFX;

		bool m_audioLastCrashed = false;
		bool m_audioFirstFrame = true;

		float m_rpm = 0;
		float m_rpmTarget = 0;
		float m_pitStopTimer = 0;
		float m_audioThrottle = 1.0f;
		float m_audioSkid = 0;
		float m_updateTimer = 0;
		float m_audioVolume = 1.0f;
		float m_speedScaler = 150.0f;

		SkidValue dirtSkid		= new SkidValue();
		SkidValue tarmacSkidHalf = new SkidValue();
		SkidValue tarmacSkidFull	= new SkidValue();

		EngineFakeSpeed m_audioFakeSpeed;
		EngineFakeSpeed_Speedway m_audioFakeSpeedSpeedway;
		EngineFakeSpeed_ZalneRen	m_audioFakeSpeedZalneRen;

		float m_lastSpeed = 0;
		float m_speed = 0;

		bool m_allowWheelSpin = false;
		bool m_allowSkidStop = false;

		enum EnginePlayState {
			EnterPitStop,
			Revving,
			FakeSpeed,
			Speedway,
			ZalneRen,
		}

		EnginePlayState playState = EnginePlayState.FakeSpeed;
		bool m_pitstop = false;

		float playTime = 0;

		public cMicroGameAudio() {
		}

        /// <summary>
        /// Static, so the 0.1 s gap between ambient collision sounds holds across all CPU vehicles.
        /// </summary>
        static float lastCrashTime = -float.MaxValue;
		int lastNumCollisions;

		/// <summary>
		/// Picks the play state and speed scaler from track layout, micro game and player status,
		/// then chooses which engine slot to load, if any. Player pit stops start in EnterPitStop
		/// with a scaler of 40 so low speeds still move the engine sound.
		/// </summary>
		public void Initialise(rcVehicle_HModel vehicle) {
			rcCrossFadeEngineSFX.CarSettings carSFXSettings = new rcCrossFadeEngineSFX.CarSettings();
			EngineAudio location = EngineAudio.UnsetPlayer;
			bool loadEngineSound = false;
			playTime = 0;

			switch (vehicle.MicroGame) {
				case eMicroGame.CornerOvertake: { m_audioVolume = 0.75f; } break;
			}

			m_audioFakeSpeed = new EngineFakeSpeed(vehicle);
			m_audioFakeSpeedSpeedway = new EngineFakeSpeed_Speedway(vehicle);
			m_audioFakeSpeedZalneRen = new EngineFakeSpeed_ZalneRen(vehicle);

			playState = EnginePlayState.FakeSpeed;
			m_speedScaler = 150.0f;
			// ZalneRen sound applies only in CornerOvertake. A Speedway layout uses the Speedway
			// state in every mode except PileUpAvoid.
			if ((rcObjectMgr.gameController.CurTrackLayout == rcTrackLayout.eLayout.ZalneRen || vehicle.UseRealAudioModel) && vehicle.MicroGame == eMicroGame.CornerOvertake) {
				playState = EnginePlayState.ZalneRen;
				m_speedScaler = rcObjectMgr.audioManager.m_zalneRenAudioSettings.m_speedScaler;
			}
			else if (rcObjectMgr.gameController.CurTrackLayout == rcTrackLayout.eLayout.Speedway) {
				if (vehicle.MicroGame != eMicroGame.PileUpAvoid) {
					playState = EnginePlayState.Speedway;
				}
			}

			// A player vehicle resets the shared volume manager and the CPU engine slot counter,
			// so the player must be initialised before its CPU vehicles for them to get engine
			// sounds.
			if (vehicle.IsPlayer) {
				m_audioCPUToggle = 0;
				location = EngineAudio.UnsetPlayer;
				loadEngineSound = true;

				m_AudioManager.Reset();

				rcObjectMgr.audioManager.SetReverbForGameMode(vehicle.MicroGame);
				carSFXSettings.gearShiftSFXName = "ID_EVENT_SFX_GEARSHIFT";

				switch (vehicle.MicroGame) {
					case eMicroGame.Block: { 
						m_audioVolume = 0.75f; 
					} break;
					case eMicroGame.CornerOvertake: { 
					} break;
					case eMicroGame.PileUpAvoid: { 
						m_audioVolume = 1.0f;
					} break;
					case eMicroGame.PitStopFuel: 
					case eMicroGame.PitStopTyres: { 
						m_allowWheelSpin = true;
						m_allowSkidStop = true;
						m_speedScaler = 40f;
						carSFXSettings.idleVolume = 1.0f;

						playState = EnginePlayState.EnterPitStop;
						m_pitstop = true;
					} break;
				}
			} else {
				m_speedScaler = 80.0f;
                if (m_audioCPUToggle == 0)
                {
                    location = EngineAudio.UnsetCpu1;
                    loadEngineSound = true;
                }
                if (m_audioCPUToggle == 1)
                {
                    location = EngineAudio.UnsetCpu2;
                    loadEngineSound = true;
                }

                switch (vehicle.MicroGame)
                {
                    // PileUpAvoid CPU vehicles load no engine sound but still use up a slot
                    // number.
                    case eMicroGame.PileUpAvoid: { 
						loadEngineSound = false;
					} break;
                }
				m_audioCPUToggle++;
			}

			if (loadEngineSound) {
				m_crossFadeEngineSFX = rcObjectMgr.audioManager.LoadEngine(location, vehicle.IsPlayer);
				if (m_crossFadeEngineSFX) {
					m_crossFadeEngineSFX.ApplySettings(carSFXSettings);
				}
			}
		}

		/// <summary>
		/// On the first tick after a crash in PileUpAvoid, plays an ambient collision unless one
		/// played under 0.1 s before. The timestamp is updated even when the sound is skipped, so
		/// crashes each under 0.1 s after the previous one stay silent.
		/// </summary>
		public void UpdateCPU(rcVehicle_HModel vehicle) {
			if (m_audioLastCrashed == false && vehicle.Crashed == true) {
				switch (vehicle.MicroGame) {
					case eMicroGame.PileUpAvoid: {
						if ((Time.unscaledTime - lastCrashTime) > 0.1f) {
							rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_COLLISION_AMB", vehicle.gameObject, m_AudioManager.GetVehicleVolume(false));
						}
						lastCrashTime = Time.unscaledTime;
					} break;
				}
			}
		}

		public void UpdatePlayer(rcVehicle_HModel vehicle) {
			// Only player audio advances the shared volume blend, so CPU volumes fade only while a
			// player vehicle updates.
			m_AudioManager.Update();

			if (m_audioFirstFrame && vehicle.MicroGame == eMicroGame.CornerOvertake) {
				rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_SKID_CORNER", vehicle.gameObject, 0.5f);
			}
			switch (vehicle.MicroGame) {
				case eMicroGame.PitStopTyres: { 
				} break;
				default: {
					// The first crash resets the outcome to Unset (both targets 0.5) and plays a
					// collision; later, any change in the collision count plays one and records
					// the new count.
					if (m_audioLastCrashed == false && vehicle.Crashed == true) {
						m_AudioManager.GameAudioState = cMicroGameAudioManager.eMicroGameAudioState.Unset;
						rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_COLLISION", vehicle.gameObject, m_AudioManager.GetMasterVolume());
					} else if (vehicle.NumCollisions != lastNumCollisions) {
						rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_COLLISION", vehicle.gameObject, m_AudioManager.GetMasterVolume());
						lastNumCollisions = vehicle.NumCollisions;
					}
				} break;
			}
			// One-shot sounds in pit stops: wheelspin when starting to move from under 1 m/s after
			// 1 s, and a skid stop when dropping below 12 m/s after 0.5 s.
			if (m_allowWheelSpin && (m_updateTimer > 1f) && (m_speed > 1f) && (m_lastSpeed < 1f)) {
				rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_WHEELSPIN", vehicle.gameObject);
				m_allowWheelSpin = false;
			}
			if (m_allowSkidStop && (m_updateTimer > 0.5f) && (m_speed < 12f) && (m_lastSpeed > 12f)) {
				rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_SKIDSTOP", vehicle.gameObject);
				m_allowSkidStop = false;
			}
		}

		float m_updateTimeOut = 0;

		/// <summary>
		/// Runs at most once per audio interval, except that the first call always runs. The
		/// timeout is held at no lower than minus one interval, so after a long frame it catches up
		/// by one extra tick at most. Example: a 0.5 s hitch gives -0.5 + 0.033, clamped to -0.033,
		/// so only the next frame also runs.
		/// </summary>
		public void Update(rcVehicle_HModel vehicle, float onTarmac, float onRumbleStrip) {
			float delta = Time.unscaledDeltaTime;

			m_updateTimeOut -= delta;
			if (m_updateTimeOut < 0) {
				m_updateTimeOut += m_audioUpdateInterval;
				m_updateTimeOut = Mathf.Max(m_updateTimeOut, -m_audioUpdateInterval);
			} else if (m_audioFirstFrame == false) {
				return;
			}

			float fakeSpeedDelta = 0;

			{
				playTime += Time.unscaledDeltaTime;
				// Rigidbody speed in m/s; the gaps between this value and m_lastSpeed are per
				// audio tick.
				m_speed = vehicle.GetComponent<Rigidbody>().velocity.magnitude;

				// Seeding m_lastSpeed on the first tick keeps the first speed difference at 0. On
				// Speedway the scaler is set from the starting speed, so moddedSpeed starts at 1
				// with corner slow-down in CornerOvertake, or at the initial speed scale
				// otherwise, clamped to 1.
				if (m_audioFirstFrame) {
					m_lastSpeed = m_speed;

					if (playState == EnginePlayState.Speedway) {
						if (rcObjectMgr.audioManager.m_speedwayAudioSettings.m_doCornerSlowDown && vehicle.MicroGame == eMicroGame.CornerOvertake) {
							m_speedScaler = m_speed;
						} else {
							m_speedScaler = m_speed * (1f / rcObjectMgr.audioManager.m_speedwayAudioSettings.m_initialSpeedScale);
						}
					}
				}

				if (vehicle.IsPlayer) { UpdatePlayer(vehicle); } else { UpdateCPU(vehicle); }

				// Stored after UpdatePlayer or UpdateCPU so they can see the change from not
				// crashed to crashed.
				m_audioLastCrashed = vehicle.Crashed;

				switch (playState) {
					case EnginePlayState.FakeSpeed: { fakeSpeedDelta = m_audioFakeSpeed.Update(m_speed, m_lastSpeed, ref m_audioThrottle, ref m_audioSkid); } break;
					case EnginePlayState.Speedway: { fakeSpeedDelta = m_audioFakeSpeedSpeedway.Update(m_speed, m_lastSpeed, ref m_audioThrottle, ref m_audioSkid); } break;

					case EnginePlayState.ZalneRen: { 
						if (rcObjectMgr.audioManager.m_zalneRenAudioSettings.m_fakeCarSpeed)
						{
							fakeSpeedDelta = m_audioFakeSpeedZalneRen.Update(m_speed, m_lastSpeed, ref m_audioThrottle, ref m_audioSkid);
						}
						m_audioThrottle += (m_speed + 0.1f - m_lastSpeed);
					} break;
					// Once the car has almost stopped (after the first tick), takes the engine's
					// current rpm and starts revving with a random 1.5 to 2.5 s wait.
					case EnginePlayState.EnterPitStop: {
						if (m_speed < 1f && m_audioFirstFrame == false) {
							if (m_crossFadeEngineSFX) { m_rpm = m_crossFadeEngineSFX.GetState().m_rpm; }
							m_rpmTarget = 0;
							m_pitStopTimer = UnityEngine.Random.Range(1.5f, 2.5f);
							playState = EnginePlayState.Revving;
							m_speedScaler = 90f;
							if (m_pitstop) { rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_PITSTOP_IN"); }
						} else {
							m_audioThrottle += (m_speed + 0.1f - m_lastSpeed);
						}
					} break;
					// Blips the throttle: while the target is below the rpm, throttle eases off
					// and rpm decays; otherwise throttle rises and rpm climbs. Reaching a target
					// resets it to 0, so rpm decays until the timer picks a new target of 0.4 to
					// 0.7 after 0.7 to 1.5 s. Moving above 1 m/s returns to FakeSpeed.
					case EnginePlayState.Revving: {
						if (m_rpmTarget < m_rpm) {
							m_rpmTarget = 0;
							m_audioThrottle -= 0.1f;

							m_audioThrottle *= 0.97f;
							m_audioThrottle = Mathf.Clamp01(m_audioThrottle);

							float lerp = Time.deltaTime * 0.75f;
							m_rpm *= 1f - lerp + (m_audioThrottle*lerp);
							m_rpm -= lerp * 0.1f;
						} else {
							m_audioThrottle += 0.1f;
							m_audioThrottle = Mathf.Clamp01(m_audioThrottle);

							float lerp = Time.deltaTime * 1.5f;
							m_rpm += m_audioThrottle * lerp;
						}
						m_rpm = Mathf.Clamp01(m_rpm);

						m_pitStopTimer -= Time.deltaTime;
						if (m_pitStopTimer < 0) {
							m_rpmTarget = UnityEngine.Random.Range(0.4f, 0.7f);
							m_pitStopTimer = UnityEngine.Random.Range(0.7f, 1.5f);
						}

						if (m_speed > 1f && m_audioFirstFrame == false) {
							playState = EnginePlayState.FakeSpeed;
						}
					} break;
				}

				m_audioThrottle = Mathf.Clamp01(m_audioThrottle);
				m_audioSkid = Mathf.Clamp01(m_audioSkid);

				{ // Skids
					// halfSkid is twice the tarmac skid; fullSkid becomes positive only above 0.5.
					// Example: skid 0.8, onTarmac 1 and volume 0.5 give half 0.8 and full 0.3.
					// Dirt skid uses the off-tarmac fraction with at least 0.5 × speed/10 of skid.
					if (m_updateTimer > 0.5f) { // Don't want to be updating this every frame.
						float tarmacSkid = m_audioSkid * onTarmac;
						float velocityScaler = Mathf.Clamp01(m_speed / 10);
						float volume = m_AudioManager.GetVehicleVolume(vehicle.IsPlayer);

						float halfSkid = tarmacSkid * 2 * volume;
						float fullSkid = ((tarmacSkid-0.5f) * 2) * volume;
						float dirtSkid = Mathf.Clamp01(0.5f * velocityScaler + m_audioSkid) * (1f - onTarmac) * volume;

						if (vehicle.IsPlayer) {
							// The timer drops by fixedDeltaTime × speed/30 per audio tick and
							// fires a bump for each 0.2 used up, so faster cars bump more often.
							if (onRumbleStrip > 0) {
								rumbleBumpTimeout -= Time.fixedDeltaTime * (m_speed / 30f);
								if (rumbleBumpTimeout < 0) {
									rumbleBumpTimeout += 0.2f;
									rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_RUMBLE_BUMP", vehicle.gameObject, volume);
								}
							}
							tarmacSkidHalf.Update("ID_EVENT_SFX_SKID_LOOP_HALF", halfSkid, vehicle.gameObject);
							tarmacSkidFull.Update("ID_EVENT_SFX_SKID_LOOP_FULL", fullSkid, vehicle.gameObject);
							this.dirtSkid.Update("ID_EVENT_SFX_SKID_LOOP_DIRT", dirtSkid, vehicle.gameObject);
						} else {
							tarmacSkidHalf.Update("ID_EVENT_SFX_SKID_LOOP_HALF", halfSkid, vehicle.gameObject);
						}
					}
				}
			}
			// Example: a speed of 40, a fake speed of 20 and a scaler of 80 give (40+20)/80 =
			// 0.75.
			float moddedSpeed = Mathf.Clamp01((m_speed + fakeSpeedDelta) / m_speedScaler);
			float vehicleVolume = m_audioVolume*m_AudioManager.GetVehicleVolume(vehicle.IsPlayer);
			// PileUpAvoid ignores the shared manager's volumes and uses only this vehicle's own
			// volume.
			if (vehicle.MicroGame == eMicroGame.PileUpAvoid) { vehicleVolume = m_audioVolume; }

			if (m_crossFadeEngineSFX) {
				rcObjectMgr.audioManager.SetCarPosition(m_crossFadeEngineSFX, vehicle.gameObject);

				if (playState == EnginePlayState.Revving) {
					m_crossFadeEngineSFX.UpdateRevving(m_rpm, m_audioThrottle, vehicleVolume);
				}
				else {
					rcCrossFadeEngine.UpdateMode updateMode = rcCrossFadeEngine.UpdateMode.Default;
					// The update mode comes from the track type, not from the play state: Speedway
					// first, then ZalneRen or the real audio model.
					if (rcObjectMgr.gameController.CurTrackType == rcTrackFactory.eTrackType.Speedway) { updateMode = rcCrossFadeEngine.UpdateMode.Speedway; }
					else if (rcObjectMgr.gameController.CurTrackType == rcTrackFactory.eTrackType.Test1ZalneRen || vehicle.UseRealAudioModel) { updateMode = rcCrossFadeEngine.UpdateMode.ZalneRen; }
					m_crossFadeEngineSFX.UpdateManual(moddedSpeed, m_audioThrottle, m_audioSkid, vehicleVolume, updateMode);
				}
			}

			m_lastSpeed = m_speed;
			m_updateTimer += Time.deltaTime;

			m_audioFirstFrame = false;
		}

		/// <summary>
		/// Smooths a skid loop's level toward its target: each update moves half the gap, limited
		/// to -0.1 to +0.2. Example: from 0 to a target of 1 gives 0.2 on the first update, which
		/// starts the event. The loop stops below 0.15, and the playing sound gets the unsmoothed
		/// target volume.
		/// </summary>
		class SkidValue {
			float skidVolume;
			rcActionList actionList;

			const float minDelta = -0.1f;
			const float maxDelta = 0.20f;

			public void Update(string eventName, float volume, GameObject vehicleGameObject) {
				float delta = (volume - skidVolume) * 0.5f;
				delta = Mathf.Max(delta, minDelta);
				delta = Mathf.Min(delta, maxDelta);
				skidVolume = Mathf.Clamp01(skidVolume + delta);

				if (skidVolume < 0.15f) { 
					if (actionList != null) { 
						actionList.Stop();
						actionList = null;
					}
				} else {
					if (actionList == null) {
						actionList = rcObjectMgr.eventMgr.Fire(eventName, vehicleGameObject);
					}
					if (actionList) { actionList.volume = volume; }
				}
			}
		}

		private float rumbleBumpTimeout = 0;
	}

	/// <summary>
	/// Grass, Gravel and Sand are 0 to 2, the indices playSurfaceVFX loops over; values from
	/// MAX_VFX on have no particle effect. The default value 0 is Grass.
	/// </summary>
	private enum SurfaceType
	{
		NONE = -1,
		Grass,
		Gravel,
		Sand,

		MAX_VFX,

		Track,
		RumbleStrip,
		Pavement,
	}

	private SurfaceType[]	m_wheelsSurface			= new SurfaceType[4];
	private bool[]			m_wheelsCornerCutting	= new bool[4];
	private bool[]			m_wheelsWrongTurn		= new bool[4];

	/// <summary>
	/// Set true in Track_UpdateManual; nothing in this class sets it back to false.
	/// </summary>
	public bool KillThrottle { get; private set; }


	/// <summary>
	/// Any single wheel on Track means the car is on track; RumbleStrip, Pavement and NONE count as
	/// off track.
	/// </summary>
	public bool AreAllWheelsOffTrack()
	{
		for(int loop = 0; loop < 4; loop++)
		{
			if (m_wheelsSurface[loop] == SurfaceType.Track)
			{
				return false;
			}
		}
		return true;
	}

	public bool AreAllWheelsCornerCutting()
	{
		for (int loop = 0; loop < 4; loop++)
		{
			if (!m_wheelsCornerCutting[loop])
			{
				return false;
			}
		}
		return true;
	}

	public bool AreAllWheelsWrongTurn()
	{
		for (int loop = 0; loop < 4; loop++)
		{
			if (!m_wheelsWrongTurn[loop])
			{
				return false;
			}
		}
		return true;
	}

	private rcSectorMapSector[] m_wheelsCurrentSector = new rcSectorMapSector[4];
	
	private bool[][] m_wheelsVFXState;
	private bool[][] m_wheelsVFXStatePrev;
	private Dictionary<SurfaceType, rcVFXEvent.VFXEvent> m_surfaceEventDictionary;

	/// <summary>
	/// Surface particle flags laid out as [wheel][surface 0 to 2]. Sand uses the Grass particle
	/// event.
	/// </summary>
	private void Track_Initialise()
	{
		m_wheelsVFXState = new bool[4][];
		for (int loop = 0; loop < 4; loop++) {
			m_wheelsVFXState[loop] = new bool[3];
			for (int loop2 = 0; loop2 < 3; loop2++) {
				m_wheelsVFXState[loop][loop2] = false;
			}
		}
		m_wheelsVFXStatePrev = new bool[4][];
		for (int loop = 0; loop < 4; loop++) {
			m_wheelsVFXStatePrev[loop] = new bool[3];
			for (int loop2 = 0; loop2 < 3; loop2++) {
				m_wheelsVFXStatePrev[loop][loop2] = false;
			}
		}
		m_surfaceEventDictionary = new Dictionary<SurfaceType, rcVFXEvent.VFXEvent>();
		m_surfaceEventDictionary.Add(SurfaceType.Sand, rcVFXEvent.VFXEvent.Grass);
		m_surfaceEventDictionary.Add(SurfaceType.Grass, rcVFXEvent.VFXEvent.Grass);
		m_surfaceEventDictionary.Add(SurfaceType.Gravel, rcVFXEvent.VFXEvent.Gravel);
	}				

	/// <summary>
	/// The test (viewBits | flag) == flag passes when viewBits has no bits outside that flag, 0
	/// included, which matches Track first. A sector whose bits span two flags falls through to
	/// NONE.
	/// </summary>
	private void setUpSectors()
	{
		for(int loop=0; loop<4; loop++)
		{
			//	Find starting sector
			rcSectorMapSector sector		= m_sectorMap.FindSectorLS(wheelsXForm[loop].transform.position);
			m_wheelsCurrentSector[loop]	= sector;
			
			int viewBits = sector.viewBits;
			
			if((viewBits | (int) F1GameVisibilityBits.Track) == (int)F1GameVisibilityBits.Track)
			{
				m_wheelsSurface[loop] = SurfaceType.Track;
			}
			else if((viewBits | (int) F1GameVisibilityBits.Grass) == (int)F1GameVisibilityBits.Grass)
			{
				m_wheelsSurface[loop] = SurfaceType.Grass;
			}
			else if((viewBits | (int) F1GameVisibilityBits.Gravel) == (int)F1GameVisibilityBits.Gravel)
			{
				m_wheelsSurface[loop] = SurfaceType.Gravel;
			}
			else if((viewBits | (int) F1GameVisibilityBits.Sand) == (int)F1GameVisibilityBits.Sand)
			{
				m_wheelsSurface[loop] = SurfaceType.Sand;
			}
			else if((viewBits | (int) F1GameVisibilityBits.RumbleStrip) == (int)F1GameVisibilityBits.RumbleStrip)
			{
				m_wheelsSurface[loop] = SurfaceType.RumbleStrip;
			}
			else if((viewBits | (int) F1GameVisibilityBits.Pavement) == (int)F1GameVisibilityBits.Pavement)
			{
				m_wheelsSurface[loop] = SurfaceType.Pavement;
			}
			else
			{
				m_wheelsSurface[loop] = SurfaceType.NONE;
			}
		}
	}

	/// <summary>
	/// Follows each wheel from its last sector. A null result keeps the previous sector, surface
	/// and flags, and the surface is reclassified only when the sector changes. For the player, the
	/// game mode hears start or end of corner cutting and leaving or joining the track every frame,
	/// and a wrong turn only while all wheels are on one.
	/// </summary>
	private void trackSectors()
	{
		for(int loop=0; loop<4; loop++)
		{
			rcSectorMapSector sector = m_sectorMap.TrackSectorLS(m_wheelsCurrentSector[loop], wheelsXForm[loop].transform.position);

			if (sector != null)
			{
				m_wheelsCornerCutting[loop] = sector.isCornerCutting;
				m_wheelsWrongTurn[loop] = sector.isWrongTurn;

				if (sector != m_wheelsCurrentSector[loop])
				{
					m_wheelsCurrentSector[loop] = sector;

					int viewBits = sector.viewBits;

					if ((viewBits | (int)F1GameVisibilityBits.Track) == (int)F1GameVisibilityBits.Track)
					{
						m_wheelsSurface[loop] = SurfaceType.Track;
					}
					else if ((viewBits | (int)F1GameVisibilityBits.Grass) == (int)F1GameVisibilityBits.Grass)
					{
						m_wheelsSurface[loop] = SurfaceType.Grass;
					}
					else if ((viewBits | (int)F1GameVisibilityBits.Gravel) == (int)F1GameVisibilityBits.Gravel)
					{
						m_wheelsSurface[loop] = SurfaceType.Gravel;
					}
					else if ((viewBits | (int)F1GameVisibilityBits.Sand) == (int)F1GameVisibilityBits.Sand)
					{
						m_wheelsSurface[loop] = SurfaceType.Sand;
					}
					else if ((viewBits | (int)F1GameVisibilityBits.RumbleStrip) == (int)F1GameVisibilityBits.RumbleStrip)
					{
						m_wheelsSurface[loop] = SurfaceType.RumbleStrip;
					}
					else if ((viewBits | (int)F1GameVisibilityBits.Pavement) == (int)F1GameVisibilityBits.Pavement)
					{
						m_wheelsSurface[loop] = SurfaceType.Pavement;
					}
					else
					{
						m_wheelsSurface[loop] = SurfaceType.NONE;
					}
				}
			}

			if (m_particleMgr != null)
			{ 
				playSurfaceVFX(loop);
			}
			modifyWheelInSector(loop);
		}

		if (IsPlayer)
		{
			allWheelsOffTrack			= AreAllWheelsOffTrack();
			allWheelsCornerCutting		= AreAllWheelsCornerCutting();
			allWheelsWrongTurn			= AreAllWheelsWrongTurn();

			rcModeBaseVehicles gameMode = m_GameController.CurrentActiveMode as rcModeBaseVehicles;
			if (gameMode != null)
			{
				if (allWheelsCornerCutting)
				{
					gameMode.PlayerStartCornerCutting();
				}
				else
				{
					gameMode.PlayerEndCornerCutting();
				}

				if (allWheelsOffTrack)
				{
					gameMode.PlayerLeftTrack();
				}
				else
				{
					gameMode.PlayerJoinedTrack();
				}

				if (allWheelsWrongTurn)
				{
					gameMode.PlayerWrongTurn();
				}
			}
		}
	}		

	/// <summary>
	/// Raycasts down from 5 units above each front wheel and returns the angle in degrees between
	/// the line joining the two hit points and the car's right axis. A missed ray uses the world
	/// origin as its point.
	/// </summary>
	public float GetTrackAngle()
	{
		Ray ray1 = new Ray(wheelsXForm[WHEEL_FL].position + new Vector3(0, 5, 0), Vector3.down);
		RaycastHit hit;
		Vector3 wP1 = Vector3.zero;
		if (Physics.Raycast(ray1, out hit))
		{
			wP1 = hit.point;
		}
		else
		{
		}

		Ray ray2 = new Ray(wheelsXForm[WHEEL_FR].position + new Vector3(0, 5, 0), Vector3.down);
		Vector3 wP2 = Vector3.zero;
		if (Physics.Raycast(ray2, out hit))
		{
			wP2 = hit.point;
		}
		else
		{
		}

		Vector3 target = (wP2 - wP1).normalized;

		return Vector3.Angle(target, gameObject.transform.right);
	}

	/// <summary>
	/// For one wheel, compares the surfaces Grass, Gravel and Sand with the previous call and
	/// starts or stops that wheel's particle event on the change. The wheel index is cast to the
	/// node type. Every wheel's previous row is copied, but only this wheel's row can differ.
	/// </summary>
	private void playSurfaceVFX(int zWheel)
	{
		rcVFXConfig.VFXNodeType nodeType = (rcVFXConfig.VFXNodeType)zWheel;

		for (int loop = 0; loop < 4; loop++) {
			for (int loop2 = 0; loop2 < 3; loop2++) {
				m_wheelsVFXStatePrev[loop][loop2] = m_wheelsVFXState[loop][loop2];
			}
		}

		for (int loop = 0; loop < 3; loop++) {
			SurfaceType surfaceType = (SurfaceType)(loop);
			m_wheelsVFXState[zWheel][loop] = m_wheelsSurface[zWheel] == surfaceType;

			if (m_wheelsVFXStatePrev[zWheel][loop]) {
				if (!m_wheelsVFXState[zWheel][loop]) {
					m_particleMgr.StopEffectForEvent(nodeType, m_surfaceEventDictionary[surfaceType], false);
				}
			} else {
				if (m_wheelsVFXState[zWheel][loop]) {
					m_particleMgr.PlayEffectForEvent(nodeType, m_surfaceEventDictionary[surfaceType], 0.0f);
				}
			}
		}
	}

	/// <summary>
	/// Gravel and Pavement go through modifyWheelsOnGravel; Grass and Sand get grass resistance;
	/// other surfaces add no force.
	/// </summary>
	private void modifyWheelInSector(int zWheel)
	{
		switch (m_wheelsSurface[zWheel])
		{
		case SurfaceType.Gravel:
		case SurfaceType.Pavement:
            {
                modifyWheelsOnGravel(m_wheelsSurface[zWheel], zWheel);

            } break;

		case SurfaceType.Grass:
		case SurfaceType.Sand:
		{
			applyResistanceToWheel(zWheel, m_grassResistanceCoefficient, 0.9f);
		} break;
		}
	}

    /// <summary>
    /// Pavement slows the car only in the starting-grid mode. Either surface sets m_inGravel, which
    /// nothing in this class clears, and tells a mode whose name contains "MicroGame" that the
    /// player entered gravel.
    /// </summary>
    private void modifyWheelsOnGravel(SurfaceType zSurface, int zWheel)
    {
        Vector3 resistanceCoefficient = m_gravelResistanceCoefficient;

        if (zSurface == SurfaceType.Pavement)
        {
            rcMicroGame_StartingGrid startingGrid = m_GameController.CurrentActiveMode as rcMicroGame_StartingGrid;
            if (startingGrid == null)
            {
                return;
            }
            resistanceCoefficient = m_pavementResistanceCoefficient;
        }

		applyResistanceToWheel(zWheel, resistanceCoefficient, 1.2f);

        m_inGravel = true;

        if (m_GameController.CurrentMode.ToString().Contains("MicroGame"))
		{
			rcModeBaseVehicles gameMode = (rcModeBaseVehicles)m_GameController.CurrentActiveMode;
			if (gameMode != null && IsPlayer)
			{
				gameMode.PlayerEnteredGravel();
			}
		}
    }

	/// <summary>
	/// Resistance per local axis (x sideways, y up, z forward in Unity's convention); gravel
	/// resists forward motion most.
	/// </summary>
	Vector3 m_gravelResistanceCoefficient = new Vector3(3000f, 500f, 300f);
	Vector3 m_grassResistanceCoefficient = new Vector3(700f, 360f, 10f);
	Vector3 m_pavementResistanceCoefficient = new Vector3(2350f, 350f, 10f);

	/// <summary>
	/// Uses the whole body's velocity in local space, scales each axis by -2 × the coefficient, and
	/// applies the force at the wheel's position, so off-centre wheels also add a turning moment.
	/// Example: a local velocity of (1, 0, 20) on gravel gives (-6000, 0, -12000).
	/// </summary>
	private void applyResistanceToWheel(int zWheel, Vector3 zCoefficiencts, float zGrip)
	{
		Vector3 localWheelVelocity = m_RBody.transform.InverseTransformDirection(m_RBody.velocity);

		Vector3 wheelResistance = Vector3.Scale(localWheelVelocity, -2.0f * zCoefficiencts);

		m_RBody.AddForceAtPosition(m_RBody.transform.TransformDirection(wheelResistance), wheelsXForm[zWheel].position);
	}

	private bool m_inGravel = false;
	private float m_speedToKillThrottle = 10.0f;
	
	private bool allWheelsOffTrack = false;
	private bool allWheelsCornerCutting = false;
	private bool allWheelsWrongTurn = false;

	/// <summary>
	/// Sectors are tracked only when a sector map exists. Once the car has touched gravel and drops
	/// below 10 m/s, the throttle is killed.
	/// </summary>
	private void Track_UpdateManual(float zRealDT, float zDT)
	{
		if (m_sectorMap != null)
		{
			trackSectors();
		}

		if (m_inGravel)
		{
			Rigidbody rb = gameObject.GetComponent<Rigidbody>();
			float speed = rb.velocity.magnitude;
			if (speed < m_speedToKillThrottle)
			{
				KillThrottle = true;
			}
		}
	}
}
