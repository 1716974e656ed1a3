/*
 * Drives a vehicle along baked splines by steering toward a point ahead on a driving line while
 * holding a scheduled target speed. Initialise finds the vehicle's position on the driving and
 * centre lines, builds an input handler for the micro-game type and hands it the shared
 * cInputData, which also holds the sAI throttle-controller state. UpdateManual re-tracks the
 * vehicle's distance along each line and advances the speed schedule. UpdateFixed picks the
 * look-ahead target and derives steering and throttle from it, then writes them to the drivetrain
 * and wheels. It then applies micro-game overrides and lets the handler adjust the result.
 * Initialise reads the vehicle transform from the physics info, so SetPhysicsModelInfo must be
 * called before it.
 */
using UnityEngine;
using PrivoLor;
using PrivoLor.Phys.Vehicle;

using PrivoLor.Phys;

public class rcFullVehicleAI : rcIVehicleAI
{
    /// <summary>
    /// Speed at which the look-ahead reaches the full ForwardTargetOffsetM, in the same units as
    /// Rigidbody velocity magnitude. UpdateFixed also uses it as the speed when
    /// dontSetTargetBasedOnSpeed is set, which always gives the full look-ahead.
    /// </summary>
    private const float c_ForwardTargetSpeed = 32.5f;

    /// <summary>
    /// Optional marker object; when set, UpdateFixed moves it to the steering target each step.
    /// </summary>
    public GameObject targetGO = null;


    /// <summary>
    /// Brake value passed to _ApplyControls on every fixed update; the AI computes no brake of its
    /// own.
    /// </summary>
    public float targetBreak = 0f;

    /// <summary>
    /// Any value other than -1 overrides the AI target speed on each throttle update, converted to
    /// KPH with Math.cMPH_to_KPH.
    /// </summary>
    public float targetSpeedMPH = -1f;

    /// <summary>
    /// Values exposed through GetDebugInfo. The ai field is a struct copy taken in Initialise, so
    /// later changes to the live sAI do not appear in it.
    /// </summary>
    public struct DebugInfo
    {
        public float initialSpeedKPH;
        public float curForwardOffsetM;
        public Vector3 targetPos;
        public sAI ai;
    }

    /// <summary>
    /// Throttle-controller and speed-schedule state. allTargetSpeedsKPH[i] applies until the
    /// vehicle passes allTrackTimesM[i], so the times array needs at least one entry fewer than the
    /// speeds array. min, max and centre are throttle values kept in 0..1. state is -1 until the
    /// first throttle update, then 0 inside the 5 KPH band and 1 outside it.
    /// </summary>
    public struct sAI
    {
        public float[] allTargetSpeedsKPH;
        public float targetSpeedKPH;
        public int targetSpeedIndex;
        public float[] allTrackTimesM;
        public float min;
        public float max;
        public float centre;
        public float mul;
        public float diff;
        public int state;
        public bool dontSetTargetBasedOnSpeed;
        public bool DisableTargetDPLooping;
        public int NumDrivingLineChanges;
        public int NextDrivingLineIndex;
    }

    /// <summary>
    /// A spline plus the vehicle's distance along it. timeM is in metres: spline times are
    /// multiplied by lengthM to get it, and timeM*invLengthM is passed back when sampling. Being a
    /// value type, assigning one line to another copies the fields and shares only the spline
    /// reference.
    /// </summary>
    public struct sDrivingLine
    {
        public rcSplineBaked spline;
        public float timeM;
        public float lengthM;
        public float invLengthM;
    }

    /// <summary>
    /// One scheduled line switch. After ChangeToDriveLineAfterTime seconds of accumulated
    /// fixed-update time, the target slides toward NewDrivingLine, moving TransitionSpeed × step
    /// time further each step; a TransitionSpeed of zero switches at once.
    /// </summary>
    public struct sDynamicDriveLineInfo
    {
        public float ChangeToDriveLineAfterTime;
        public float TransitionSpeed;
        public rcSpline NewDrivingLine;
    }

    /// <summary>
    /// Shared with the input handler, which receives it by ref in Initialise and UpdateFixed and
    /// may read or change any of its fields.
    /// </summary>
    private cInputData m_inputData = new cInputData();


    /// <summary>
    /// Line the target is taken from. It starts as a copy of m_OrgDrivingLine and is replaced by
    /// dynamic lines or by SetNewDrivingLine.
    /// </summary>
    private sDrivingLine m_CurDrivingLine = new sDrivingLine();
    /// <summary>
    /// Driving line given at Initialise. TrackSplines keeps its timeM current only while looping is
    /// on and the current line differs from it.
    /// </summary>
    private sDrivingLine m_OrgDrivingLine = new sDrivingLine();
    /// <summary>
    /// Track centre line, which is the driving line when none is given. Its timeM feeds
    /// CentreTrackTimeM and the player's wrong-way check.
    /// </summary>
    private sDrivingLine m_TrackCenterLine = new sDrivingLine();

    /// <summary>
    /// Seconds accumulated from zDT in UpdateFixed since Initialise. It schedules dynamic line
    /// changes and the pile-up steering and braking events.
    /// </summary>
    private float m_gameTime = 0f;

    /// <summary>
    /// Distance the target has been pulled toward the new line during a dynamic transition; reset
    /// to zero when a transition starts.
    /// </summary>
    private float m_dynamicSplineOffset = 0f;

    /// <summary>
    /// Non-null only while a dynamic line transition is in progress.
    /// </summary>
    private sDrivingLine? m_transitioningDynamicLine = null;

    /// <summary>
    /// Read only in _ApplyControls when hack is set. Above this speed along the line, steering is
    /// limited.
    /// </summary>
    public float MaxSteeringSpeedThresholdKPH = 30f;

    public float MaxSteering = 0.3f;

    public Vector3 TargetPos { get { return debugInfo.targetPos; } }

    public float CentreTrackTimeM { get { return m_TrackCenterLine.timeM; } }

    public float TrackTimeM { get { return m_CurDrivingLine.timeM; } }

    public float OffsetFromLine { get { return m_inputData.OffsetFromLine; } }

    /// <summary>
    /// Speed in KPH, set from the chassis rigidbody in GetThrottleForTargetSpeed and by
    /// SetInitialVelocity. _ApplyControls reads it, so the throttle update must run first in a
    /// step.
    /// </summary>
    private float currentkph = 0;

    public float ForwardTargetOffsetM { get { return m_inputData.ForwardTargetOffsetM; } }

    public float CurrentKph { get { return currentkph; } }

    /// <summary>
    /// Centre-line distance from the previous player update, used to detect driving backwards.
    /// </summary>
    private float lastCenterTimeM = 0f;

    public rcVehicle_HModel.AIType GetAIType()   // must be replaced by Poly or a better way
    {
        return rcVehicle_HModel.AIType.Full;
    }

    /// <summary>
    /// Physics parts of the vehicle. UpdateFixed and SetInitialVelocity index vehicleWheels 0 to 3,
    /// so at least four wheels are needed. The casts in _ApplyControls and DoInputGamepad need
    /// vehicleDrivetrain to be an rcDrivetrainGears.
    /// </summary>
    public struct sPhysicsModelInfo
    {
        public rcVehicle_HModel vehicleHModel;
        public rcChassis vehicleChassis;
        public rcWheelBase[] vehicleWheels;
        public rcDrivetrainBase vehicleDrivetrain;
    }

    private rcVehicleInputFullAIBase m_VehicleInput;
    /// <summary>
    /// Time.time at Initialise; DoInputGamepad ramps the steering limit over the first seconds
    /// after it.
    /// </summary>
    private float startGameTime;
    /// <summary>
    /// Last Time.time at which DoInputGamepad saw a wanted throttle below 0.1.
    /// </summary>
    private float endBrakeTime;

    /// <summary>
    /// Everything the input handler and this AI share. Because it is a class, both work on one
    /// instance.
    /// </summary>
    public class cInputData
    {
        public sPhysicsModelInfo m_PhysicsModelInfo;
        public sAI m_AI;
        public rcPlaceable_Vehicle m_Settings;
        public rtmCar.CarTypes m_CarType;
        public rcFullVehicleAI_Init m_initAI;
        public rcFullVehicleAI m_FullVehicleAI;

        public float OffsetFromLine = 0f;
        /// <summary>
        /// Full look-ahead distance in metres along the driving line; Initialise overwrites it from
        /// the settings.
        /// </summary>
        public float ForwardTargetOffsetM = 20f;
        /// <summary>
        /// Signed sideways distance of the start position from the driving line when
        /// keepOffsetFromDrivingLine is set. It is positive on the right of the line's direction.
        /// </summary>
        public float m_DrivingLineBaseOffset = 0f;
    }

    public rcFullVehicleAI.DebugInfo GetDebugInfo { get { return debugInfo; } }

    public rcVehicleInputFullAIBase GetVehicleInput()
    {
        return m_VehicleInput;
    }

    public void SetPhysicsModelInfo(sPhysicsModelInfo zInfo)
    {
        m_inputData.m_PhysicsModelInfo = zInfo;
    }

    /// <summary>
    /// zInit must actually be an rcFullVehicleAI_Init, or the cast throws InvalidCastException.
    /// </summary>
    public void Initialise(rcVehicleAI_Init zInit)
    {
        rcFullVehicleAI_Init fullInit = (rcFullVehicleAI_Init)zInit;

        m_inputData.ForwardTargetOffsetM = zInit.m_Settings.forwardTargetOffset;

        m_OrgDrivingLine.spline = fullInit.drivingLine;
        // The FindClosestTimeToPoint result is multiplied by the length to give a distance in
        // metres along the line.
        m_OrgDrivingLine.timeM = m_OrgDrivingLine.spline.FindClosestTimeToPoint(m_inputData.m_PhysicsModelInfo.vehicleHModel.transform.position) * m_OrgDrivingLine.spline.length;
        m_OrgDrivingLine.lengthM = m_OrgDrivingLine.spline.length;
        m_OrgDrivingLine.invLengthM = 1f / m_OrgDrivingLine.lengthM;

        // With no centre line given, the centre line is the driving line itself, so TrackSplines
        // copies the driving line's distance into it.
        m_TrackCenterLine.spline = fullInit.centerLine != null ? fullInit.centerLine : fullInit.drivingLine;
        m_TrackCenterLine.timeM = m_TrackCenterLine.spline.FindClosestTimeToPoint(m_inputData.m_PhysicsModelInfo.vehicleHModel.transform.position) * m_TrackCenterLine.spline.length;
        m_TrackCenterLine.lengthM = m_TrackCenterLine.spline.length;
        m_TrackCenterLine.invLengthM = 1f / m_TrackCenterLine.lengthM;

        // Struct copy: the current line starts equal to the original, but from here on the two are
        // tracked separately.
        m_CurDrivingLine = m_OrgDrivingLine;

        // Snapping moves only x and z onto the line, keeping the vehicle's height, and turns the
        // vehicle along the tangent.
        if (fullInit.snapToDrivingLine)
        {
            rcSplineBaked.DataPoint dp = m_CurDrivingLine.spline.GetDataPointAtTime(m_CurDrivingLine.timeM * m_CurDrivingLine.invLengthM);
            Vector3 p = m_inputData.m_PhysicsModelInfo.vehicleHModel.transform.position;
            p.x = dp.Pos.x;
            p.z = dp.Pos.z;
            m_inputData.m_PhysicsModelInfo.vehicleHModel.transform.position = p;
            m_inputData.m_PhysicsModelInfo.vehicleHModel.transform.forward = dp.Tangent;
        }

        if (fullInit.keepOffsetFromDrivingLine)
        {
            rcSplineBaked.DataPoint dp = m_CurDrivingLine.spline.GetDataPointAtTime(m_CurDrivingLine.timeM * m_CurDrivingLine.invLengthM);
            Vector3 zOffset = m_inputData.m_PhysicsModelInfo.vehicleHModel.transform.position - dp.Pos;
            zOffset.y = 0;
            m_inputData.m_DrivingLineBaseOffset = zOffset.magnitude;
            // (t.z, 0, -t.x) is the tangent turned to its right in Unity's axes; for example,
            // tangent (0,0,1) gives (1,0,0). A dot product of zero or less makes the offset
            // negative, and that includes a vehicle exactly on the line.
            Vector3 zSide = new Vector3(dp.Tangent.z, 0f, -dp.Tangent.x).normalized;

            if (Vector3.Dot(zOffset, zSide) <= 0f)
                m_inputData.m_DrivingLineBaseOffset = -m_inputData.m_DrivingLineBaseOffset;
        }

        // targetSpeedsKPH must have at least one element; the schedule starts at its first entry.
        m_inputData.m_AI.allTargetSpeedsKPH = fullInit.targetSpeedsKPH;
        m_inputData.m_AI.targetSpeedIndex = 0;
        m_inputData.m_AI.targetSpeedKPH = fullInit.targetSpeedsKPH[0];

        m_inputData.m_AI.allTrackTimesM = fullInit.trackTimesM;

        // The throttle window starts fully open, so the first output is either 0 or 1.
        m_inputData.m_AI.min = 0f;
        m_inputData.m_AI.max = 1f;
        m_inputData.m_AI.centre = 0.5f;

        m_inputData.m_AI.state = -1;

        m_inputData.m_AI.dontSetTargetBasedOnSpeed = fullInit.DontSetTargetBasedOnSpeed;

        m_inputData.m_AI.DisableTargetDPLooping = fullInit.DisableTargetDPLooping;

        // NumDrivingLineChanges and NextDrivingLineIndex are set only here; otherwise they keep
        // their default of zero.
        if (fullInit.UseDynamicDrivingLines)
        {
            m_inputData.m_AI.NumDrivingLineChanges = fullInit.DynamicDriveInfo.Length;
            m_inputData.m_AI.NextDrivingLineIndex = 0;
        }

        m_inputData.m_initAI = fullInit;

        m_inputData.m_Settings = zInit.m_Settings;
        m_inputData.m_CarType = zInit.m_CarType;

        m_inputData.m_FullVehicleAI = this;

        m_gameTime = 0f;

        // Copies the struct as it stands at this point.
        debugInfo.ai = m_inputData.m_AI;

        // The handler is chosen from the settings' micro-game type and initialised last, once all
        // shared data is filled.
        m_VehicleInput = getInput(zInit.m_Settings.GetMicrogGameType());

        m_VehicleInput.Initialise(ref m_inputData);

        // Both timers start here, so DoInputGamepad treats the start as the end of a brake.
        startGameTime = Time.time;
        endBrakeTime = Time.time;
    }

    public float GetCurDrivingLineTimeM()
    {
        return m_CurDrivingLine.timeM;
    }

    /// <summary>
    /// Maps each micro-game type to its input handler. PitStop and PitStopFuel share one handler
    /// type, and any other value gets rcVehicleInputNull_FullAI.
    /// </summary>
    private rcVehicleInputFullAIBase getInput(rcMicroGameConfigManager.MicroGameType zMicroGameType)
    {
        switch (zMicroGameType)
        {
            case rcMicroGameConfigManager.MicroGameType.Block: return new rcVehicleInputBlock_FullAI();
            case rcMicroGameConfigManager.MicroGameType.Gates: return new rcVehicleInputGates_FullAI();
            case rcMicroGameConfigManager.MicroGameType.Overtake: return new rcVehicleInputCornerOvertake_FullAI();
            case rcMicroGameConfigManager.MicroGameType.PileUp: return new rcVehicleInputPileUpAvoid_FullAI();
            case rcMicroGameConfigManager.MicroGameType.Slipstream: return new rcVehicleInputSlipStream_FullAI();
            case rcMicroGameConfigManager.MicroGameType.StartingGrid: return new rcVehicleInputStartingGrid_FullAI();
            case rcMicroGameConfigManager.MicroGameType.PitStop: return new rcVehicleInputPitStop_FullAI();
            case rcMicroGameConfigManager.MicroGameType.PitStopFuel: return new rcVehicleInputPitStop_FullAI();
            default: return new rcVehicleInputNull_FullAI();
        }
    }


    /// <summary>
    /// Only re-tracks the spline positions; both time arguments are unused here.
    /// </summary>
    public void UpdateManual(float zRealDT, float deltaTime)
    {
        TrackSplines();
    }


    /// <summary>
    /// One control step, and the order matters. Micro-game speeds are copied first, then the target
    /// point is built from the current line. Throttle is computed before _ApplyControls because
    /// _ApplyControls reads currentkph. Crash and pile-up braking overrides are written after it,
    /// and the handler's UpdateFixed runs last so it can change anything set before.
    /// </summary>
    public void UpdateFixed(float zDT)
    {
        m_gameTime += zDT;

        // In Block games an AI vehicle takes its target speed from the handler; in Slipstream
        // games only the player vehicle does.
        if (m_VehicleInput is rcVehicleInputBlock_FullAI)
        {
            rcVehicleInputBlock_FullAI zInputBlock = (rcVehicleInputBlock_FullAI)m_VehicleInput;
            if (m_inputData.m_PhysicsModelInfo.vehicleHModel.IsAI)
                m_inputData.m_AI.targetSpeedKPH = zInputBlock.InputBlock.ai.targetSpeedKPH;
        }


        if (m_VehicleInput is rcVehicleInputSlipStream_FullAI)
        {
            rcVehicleInputSlipStream_FullAI zInputSlipStream = (rcVehicleInputSlipStream_FullAI)m_VehicleInput;
            if (m_inputData.m_PhysicsModelInfo.vehicleHModel.IsPlayer)
                m_inputData.m_AI.targetSpeedKPH = zInputSlipStream.InputSlipStream.pl.targetSpeedKPH;
        }

        // do part of Apply all Controls

        Rigidbody rb = m_inputData.m_PhysicsModelInfo.vehicleHModel.GetComponent<Rigidbody>();

        // Speed used for the look-ahead, in Rigidbody units. With dontSetTargetBasedOnSpeed, the
        // constant gives the full ForwardTargetOffsetM.
        float speed = !m_inputData.m_AI.dontSetTargetBasedOnSpeed ? rb.velocity.magnitude : c_ForwardTargetSpeed;

        rcSplineBaked.DataPoint  dp = getTargetDP(m_CurDrivingLine, speed);
        Vector3 p = dp.Pos;
        // During a dynamic line change this moves p toward the new line's target and may complete
        // the switch.
        fixedUpdateDynamicSplineTransition(ref p, speed, zDT);
        // -Cross(tangent, up) points to the right of travel: tangent (0,0,1) gives (1,0,0). A
        // positive OffsetFromLine therefore moves the target right.
        p += -Vector3.Cross(dp.Tangent, Vector3.up) * OffsetFromLine;

        if (targetGO != null)
            targetGO.transform.position = p;


        debugInfo.targetPos = p;

        // calculate steering, broking, and throttle


        Vector3 delta = p - m_inputData.m_PhysicsModelInfo.vehicleHModel.transform.position;
        // Height is ignored in the distance used to normalise steering.
        delta.y = 0;
        float mag = delta.magnitude;

        Vector3 localTarget = m_inputData.m_PhysicsModelInfo.vehicleHModel.transform.InverseTransformPoint(p);
        // The sideways part of the target in vehicle space, divided by the flat distance. For
        // example, a target 10 m away and 5 m to the right gives 0.5. A target at the vehicle's
        // own position gives zero steering.
        float steer = mag == 0f ? 0f : localTarget.x / mag;

        float theBrake = targetBreak;
        float handbrake = 0f;
        float inputSteer = steer;

        // Steering stays zero until StartTimer has been called and for zeroSteeringGraceTime after
        // it, then scales up linearly over steeringRampUpTime. For example, with 0.3 s grace and a
        // 1 s ramp, 0.8 s after start gives half steering.
        if (timeStarted == 0f || (timeStarted > 0f && Time.time - timeStarted < zeroSteeringGraceTime))
        {
            inputSteer = 0f;
        }
        else if (timeStarted > 0f && Time.time < timeStarted + steeringRampUpTime + zeroSteeringGraceTime)
        {
            float rampT = (Time.time - (timeStarted + zeroSteeringGraceTime)) / steeringRampUpTime;
            float rampScale = Mathf.Lerp(0f, 1f, rampT);
            inputSteer *= rampScale;
        }

        if (m_VehicleInput is rcVehicleInputPileUpAvoid_FullAI)
        {
            rcVehicleInputPileUpAvoid_FullAI zCarInput = (rcVehicleInputPileUpAvoid_FullAI)m_VehicleInput;

            // Pile-up games can hold steering at zero from a scheduled game time onward.
            if (zCarInput.InputPileUpAvoid.killSteering && m_gameTime >= zCarInput.InputPileUpAvoid.killSteeringAtTime)
            {
                inputSteer = 0f;
            }
        }

        // GetThrottleForTargetSpeed also refreshes currentkph, which _ApplyControls uses.
        m_inputData.m_PhysicsModelInfo.vehicleDrivetrain.Input.wantedThrottle = GetThrottleForTargetSpeed(zDT);

        _ApplyControls(m_inputData.m_PhysicsModelInfo.vehicleDrivetrain.Input.wantedThrottle, theBrake, handbrake, inputSteer);

        // _ApplyControls therefore sees the previous step's target data point in its hack block.
        lastDataPoint = dp; //do this after applying all of the controls

        // These zero the throttle after _ApplyControls has written it; in pile-up games all four
        // wheels also get a light brake.
        if (rcGameController.EditorTweak_MicroGameVehiclesNoDrive || m_inputData.m_PhysicsModelInfo.vehicleHModel.Crashed || m_inputData.m_PhysicsModelInfo.vehicleHModel.KillThrottle)
        {
            m_inputData.m_PhysicsModelInfo.vehicleDrivetrain.Input.throttle = 0f;
            m_inputData.m_PhysicsModelInfo.vehicleDrivetrain.Input.wantedThrottle = 0f;

            if (m_VehicleInput is rcVehicleInputPileUpAvoid_FullAI)
            {
                for (int i = 0; i < 4; i++)
                {
                    m_inputData.m_PhysicsModelInfo.vehicleWheels[i].Input.brake = .1f;
                }
            }

        }

        if (m_VehicleInput is rcVehicleInputPileUpAvoid_FullAI)
        {
            rcVehicleInputPileUpAvoid_FullAI zCarInput = (rcVehicleInputPileUpAvoid_FullAI)m_VehicleInput;

            if (zCarInput.InputPileUpAvoid.ai != null)
            {
                // Lockup is either time based, applying from brakingLockupTime on, or speed based,
                // applying while faster than doBrakingLockupUntilKPH. Both flags lock the two
                // front wheels; left alone locks front-left and back-right; right alone locks
                // front-right and back-left. When lockup is not applied, all four brakes are
                // cleared, overriding the brake from _ApplyControls.
                if (zCarInput.InputPileUpAvoid.ai.doBrakingLockupLeft || zCarInput.InputPileUpAvoid.ai.doBrakingLockupRight)
                {
                    bool applyBrakingLockup = false;

                    if (zCarInput.InputPileUpAvoid.ai.isBrakingTimeBased)
                    {
                        applyBrakingLockup = m_gameTime >= zCarInput.InputPileUpAvoid.ai.brakingLockupTime;
                    }
                    else
                    {
                        applyBrakingLockup = (rb.velocity.magnitude * Math.cMetersPerSec_to_KPH) > zCarInput.InputPileUpAvoid.ai.doBrakingLockupUntilKPH;
                    }

                    if (applyBrakingLockup)
                    {
                        if (zCarInput.InputPileUpAvoid.ai.doBrakingLockupLeft && zCarInput.InputPileUpAvoid.ai.doBrakingLockupRight)
                        {
                            m_inputData.m_PhysicsModelInfo.vehicleWheels[rcVehicleBase.WHEEL_FL].Input.brake = 1f;
                            m_inputData.m_PhysicsModelInfo.vehicleWheels[rcVehicleBase.WHEEL_FR].Input.brake = 1f;
                        }
                        else if (zCarInput.InputPileUpAvoid.ai.doBrakingLockupLeft)
                        {
                            m_inputData.m_PhysicsModelInfo.vehicleWheels[rcVehicleBase.WHEEL_FL].Input.brake = 1f;
                            m_inputData.m_PhysicsModelInfo.vehicleWheels[rcVehicleBase.WHEEL_BR].Input.brake = 1f;
                        }
                        else
                        {
                            m_inputData.m_PhysicsModelInfo.vehicleWheels[rcVehicleBase.WHEEL_FR].Input.brake = 1f;
                            m_inputData.m_PhysicsModelInfo.vehicleWheels[rcVehicleBase.WHEEL_BL].Input.brake = 1f;
                        }

                    }
                    else
                    {
                        m_inputData.m_PhysicsModelInfo.vehicleWheels[rcVehicleBase.WHEEL_FL].Input.brake = 0f;
                        m_inputData.m_PhysicsModelInfo.vehicleWheels[rcVehicleBase.WHEEL_FR].Input.brake = 0f;
                        m_inputData.m_PhysicsModelInfo.vehicleWheels[rcVehicleBase.WHEEL_BL].Input.brake = 0f;
                        m_inputData.m_PhysicsModelInfo.vehicleWheels[rcVehicleBase.WHEEL_BR].Input.brake = 0f;
                    }
                }
            }
        }
        // Runs after all of the above, so the handler's changes take effect this step.
        m_VehicleInput.UpdateFixed(ref m_inputData, zDT);
    }

    /// <summary>
    /// Prepares the new line, carrying over the current distance in metres, and clears the
    /// accumulated slide. The switch itself happens in updateTransition.
    /// </summary>
    private void transitionToDynamicSpline(rcSpline zNewSpline)
    {
        var line = new sDrivingLine();
        line.spline = zNewSpline;
        line.lengthM = zNewSpline.length;
        line.invLengthM = 1f / line.lengthM;
        line.timeM = m_CurDrivingLine.timeM;

        m_transitioningDynamicLine = line;

        m_dynamicSplineOffset = 0f;
    }

    /// <summary>
    /// Each step samples the new line at the current line's distance plus look-ahead, then moves
    /// the old target toward that point by the total slide so far, which grows by TransitionSpeed ×
    /// zDT. For example, TransitionSpeed 10 with 0.02 s steps adds 0.2 per step, so after 1 s the
    /// target is 10 units toward the new line. When the moved point passes the new one, the
    /// direction flips, the dot product turns negative and the switch completes.
    /// </summary>
    private void updateTransition(ref Vector3 zTargetPos, float zSpeed, float zDT)
    {
        // A nullable struct cannot be changed in place, so it is copied, updated and stored back.
        sDrivingLine l = m_transitioningDynamicLine.Value;
        l.timeM = m_CurDrivingLine.timeM;
        m_transitioningDynamicLine = l;

        rcSplineBaked.DataPoint dp = getTargetDP(m_transitioningDynamicLine.Value, zSpeed);
        Vector3 p = dp.Pos;

        // NextDrivingLineIndex was incremented when the transition started, so minus one is the
        // entry in progress.
        float zKphTransition = m_inputData.m_initAI.DynamicDriveInfo[m_inputData.m_AI.NextDrivingLineIndex - 1].TransitionSpeed;

        if (zKphTransition != 0f)
        {
            Vector3 dir = (p - zTargetPos).normalized;
            float d = zKphTransition * zDT;
            m_dynamicSplineOffset += d;
            zTargetPos += dir * m_dynamicSplineOffset;

            Vector3 newDir = (p - zTargetPos).normalized;

            if (Vector3.Dot(dir, newDir) < 0f)
            {
                endDrivingLineTransition(ref zTargetPos, p);
            }
        }
        else
        {
            endDrivingLineTransition(ref zTargetPos, p);
        }
    }

    /// <summary>
    /// Places the target on the new line and copies the whole new line into the current one.
    /// m_OrgDrivingLine is kept, so TrackSplines then tracks it separately.
    /// </summary>
    private void endDrivingLineTransition(ref Vector3 zTargetPos, Vector3 zDesiredTargetPos)
    {
        zTargetPos = zDesiredTargetPos;
        m_CurDrivingLine.spline = m_transitioningDynamicLine.Value.spline;
        m_CurDrivingLine.invLengthM = m_transitioningDynamicLine.Value.invLengthM;
        m_CurDrivingLine.lengthM = m_transitioningDynamicLine.Value.lengthM;
        m_CurDrivingLine.timeM = m_transitioningDynamicLine.Value.timeM;
        m_transitioningDynamicLine = null;
    }

    /// <summary>
    /// While no transition is running, this starts at most one scheduled change per step, and the
    /// slide begins on the following step. Entries are taken in array order, each only once.
    /// </summary>
    private void fixedUpdateDynamicSplineTransition(ref Vector3 zTargetPos, float zSpeed, float zDT)
    {
        if (m_inputData.m_initAI.UseDynamicDrivingLines)
        {
            if (m_transitioningDynamicLine == null)
            {
                if (m_inputData.m_AI.NextDrivingLineIndex < m_inputData.m_initAI.DynamicDriveInfo.Length &&
                        m_gameTime >= m_inputData.m_initAI.DynamicDriveInfo[m_inputData.m_AI.NextDrivingLineIndex].ChangeToDriveLineAfterTime)
                {
                    rcSpline zNewDrivingLineSpline = m_inputData.m_initAI.DynamicDriveInfo[m_inputData.m_AI.NextDrivingLineIndex].NewDrivingLine;

                    transitionToDynamicSpline(zNewDrivingLineSpline);

                    m_inputData.m_AI.NextDrivingLineIndex++;
                }
            }

            else
            {
                updateTransition(ref zTargetPos, zSpeed, zDT);
            }
        }
    }

    /// <summary>
    /// With looping, distances wrap to zero at the end of the line and the look-ahead wraps around
    /// it.
    /// </summary>
    public void EnableLoopingSplines(bool zEnable)
    {
        m_inputData.m_AI.DisableTargetDPLooping = !zEnable;
    }


    /// <summary>
    /// Uses the first speed from the Initialise data rather than from an array set by
    /// SetAITargetSpeeds, and leaves targetSpeedIndex unchanged.
    /// </summary>
    public void ResetTargetSpeeds()
    {
        m_inputData.m_AI.targetSpeedKPH = (m_inputData.m_initAI.targetSpeedsKPH[0]);
    }

    public float GetTargetSpeedKPH() {
        return m_inputData.m_AI.targetSpeedKPH;
    }

    /// <summary>
    /// Restarts the schedule at the first entry. A null array is ignored; an empty one throws
    /// IndexOutOfRangeException. allTrackTimesM is not replaced.
    /// </summary>
    public void SetAITargetSpeeds(float[] targetSpeeds) {
        if (targetSpeeds != null)
        {
            m_inputData.m_AI.allTargetSpeedsKPH = targetSpeeds;
            m_inputData.m_AI.targetSpeedIndex = 0;
            m_inputData.m_AI.targetSpeedKPH = m_inputData.m_AI.allTargetSpeedsKPH[m_inputData.m_AI.targetSpeedIndex];    
        }
    }
    
    /// <summary>
    /// The look-ahead grows linearly with speed up to the constant. With ForwardTargetOffsetM 20, a
    /// speed of 16.25 gives 10 m, and any speed of 32.5 or more gives 20 m. With looping the target
    /// distance wraps: 995 + 10 on a 1000 m line samples at 5 m. Without looping the unwrapped time
    /// is passed as is.
    /// </summary>
    private rcSplineBaked.DataPoint getTargetDP(sDrivingLine zDrivingLine, float zSpeed)
    {
        float zForwardOffsetM = m_inputData.ForwardTargetOffsetM * Mathf.Clamp01(zSpeed / c_ForwardTargetSpeed);

        debugInfo.curForwardOffsetM = zForwardOffsetM;

        rcSplineBaked.DataPoint dataPoint;


        if (!m_inputData.m_AI.DisableTargetDPLooping)
        {
            float targetTimeM = (zDrivingLine.timeM + zForwardOffsetM) % zDrivingLine.lengthM;

            dataPoint = zDrivingLine.spline.GetDataPointAtTime(targetTimeM * zDrivingLine.invLengthM);
        }
        else
        {
            dataPoint = zDrivingLine.spline.GetDataPointAtTime((zDrivingLine.timeM + zForwardOffsetM) * zDrivingLine.invLengthM);
        }

        return dataPoint;
    }


    /// <summary>
    /// Switches the throttle between an adaptive min and max: below target it returns max, at or
    /// above target it returns min. Inside a 5 KPH band, centre creeps up only while under target,
    /// at 0.1 + 2·|dif|/5 per second. Meanwhile min and max move at 0.5/s toward centre − 0.01 and
    /// centre + 0.01, narrowing the swing. Outside the band they open by 1/s toward 0 and 1, and
    /// centre becomes their midpoint. For example, target 100 at 97 KPH gives dif −3, a rate of
    /// 1.3/s and an output of max.
    /// </summary>
    private float GetThrottleForTargetSpeed(float zDT)
    {
        if (targetSpeedMPH != -1f) {
            m_inputData.m_AI.targetSpeedKPH = targetSpeedMPH * Math.cMPH_to_KPH;
        }

        currentkph = m_inputData.m_PhysicsModelInfo.vehicleChassis.RBody.velocity.magnitude * Math.cMetersPerSec_to_KPH;

        float targetSpeed = m_inputData.m_AI.targetSpeedKPH;

        // Off the track the target is capped at the vehicle's off-track maximum, and a negative
        // target becomes zero.
        if (m_inputData.m_PhysicsModelInfo.vehicleHModel.AreAllWheelsOffTrack())
        {
            targetSpeed = Mathf.Clamp(targetSpeed, 0f, m_inputData.m_PhysicsModelInfo.vehicleHModel.vehicleParams.MaxSpeedOffTrackKph);
        }

        float dif = currentkph - targetSpeed;
        float dif_abs = Mathf.Abs(dif);

        float wantedThrottle = dif < 0 ? m_inputData.m_AI.max : m_inputData.m_AI.min;

        float thresh = 5f;

        if (dif_abs < thresh)
        {
            m_inputData.m_AI.state = 0;

            float a = dif < 0 ? 1f : 0f;
            float mul = 0.1f + 2f * (dif_abs / thresh);

            m_inputData.m_AI.centre = Mathf.Clamp01(m_inputData.m_AI.centre + a * mul * zDT);
            m_inputData.m_AI.min = Mathf.MoveTowards(m_inputData.m_AI.min, Mathf.Clamp01(m_inputData.m_AI.centre - 0.01f), 0.5f * zDT);
            m_inputData.m_AI.max = Mathf.MoveTowards(m_inputData.m_AI.max, Mathf.Clamp01(m_inputData.m_AI.centre + 0.01f), 0.5f * zDT);

            m_inputData.m_AI.mul = mul;
        }
        else
        {
            m_inputData.m_AI.state = 1;

            m_inputData.m_AI.min = Mathf.Clamp01(m_inputData.m_AI.min - 1f * zDT);
            m_inputData.m_AI.max = Mathf.Clamp01(m_inputData.m_AI.max + 1f * zDT);

            m_inputData.m_AI.centre = m_inputData.m_AI.min + (m_inputData.m_AI.max - m_inputData.m_AI.min) * 0.5f;
        }

        m_inputData.m_AI.diff = dif;

        m_inputData.m_PhysicsModelInfo.vehicleDrivetrain.Input.automatic = true;
        return wantedThrottle;
    }

    private DebugInfo debugInfo;


    private float distanceAlongTrackSpline;

    /// <summary>
    /// Re-finds each line's distance near its previous value by passing that distance minus
    /// zAllowance and twice zAllowance to the search. Far-away vehicles pass 2 instead of 3 as the
    /// last argument. With looping, a distance at or past the line length wraps to zero.
    /// </summary>
    private void TrackSplines()
    {
        float zAllowance = 3.5f;

        m_CurDrivingLine.timeM = m_CurDrivingLine.spline.FindClosestTimeToPoint(
            m_inputData.m_PhysicsModelInfo.vehicleHModel.transform.position,
            m_CurDrivingLine.timeM - zAllowance, 2.0f * zAllowance, 1.0f,
            m_inputData.m_PhysicsModelInfo.vehicleHModel.IsFarAway ? 2 : 3) * m_CurDrivingLine.lengthM;

        if (!m_inputData.m_AI.DisableTargetDPLooping && m_CurDrivingLine.timeM >= m_CurDrivingLine.lengthM)
            m_CurDrivingLine.timeM = 0f;

        // The centre line is searched on its own only when looping is on, it differs from the
        // driving line and the vehicle is not far away. Otherwise it copies the driving line's
        // distance.
        if (!m_inputData.m_AI.DisableTargetDPLooping && m_TrackCenterLine.spline != m_CurDrivingLine.spline && !m_inputData.m_PhysicsModelInfo.vehicleHModel.IsFarAway)
        {
            m_TrackCenterLine.timeM = m_TrackCenterLine.spline.FindClosestTimeToPoint(m_inputData.m_PhysicsModelInfo.vehicleHModel.transform.position,
            m_TrackCenterLine.timeM - zAllowance, 2f * zAllowance, 1.0f, 3) * m_TrackCenterLine.lengthM;

            if (m_TrackCenterLine.timeM >= m_TrackCenterLine.lengthM)
                m_TrackCenterLine.timeM = 0f;
        }
        else
        {
            m_TrackCenterLine.timeM = m_CurDrivingLine.timeM;
        }

        // For the player, a centre-line distance lower than at the last update reports wrong way
        // to the active vehicle mode; anything else reports right way.
        if (m_inputData.m_PhysicsModelInfo.vehicleHModel.IsPlayer)
        {
            rcModeBaseVehicles zPlayModeBase = rcObjectMgr.gameController.CurrentActiveMode as rcModeBaseVehicles;
            if (zPlayModeBase != null)
            {
                if (m_TrackCenterLine.timeM < lastCenterTimeM)
                {
                    zPlayModeBase.PlayerWrongWay();
                }
                else
                {
                    zPlayModeBase.PlayerRightWay();
                }
                lastCenterTimeM = m_TrackCenterLine.timeM;
            }
        }



        if (!m_inputData.m_AI.DisableTargetDPLooping && m_CurDrivingLine.spline != m_OrgDrivingLine.spline)
        {
            m_OrgDrivingLine.timeM = m_OrgDrivingLine.spline.FindClosestTimeToPoint(m_inputData.m_PhysicsModelInfo.vehicleHModel.transform.position,
                m_OrgDrivingLine.timeM - zAllowance, 2f * zAllowance, 1.0f, 2) * m_OrgDrivingLine.lengthM;

            if (m_OrgDrivingLine.timeM >= m_OrgDrivingLine.lengthM)
                m_OrgDrivingLine.timeM = 0f;
        }


        // Advances the speed schedule at most once per update. For example, speeds [80,120,60]
        // with times [500,1200] switch to 120 after passing 500 m and to 60 after 1200 m, then
        // stay at the last entry.
        if (m_inputData.m_AI.targetSpeedIndex < m_inputData.m_AI.allTargetSpeedsKPH.Length - 1 && CheckIfReachedTimeM(m_inputData.m_AI.allTrackTimesM[m_inputData.m_AI.targetSpeedIndex])) {
            goToNextTargetSpeed();
        }
    }

    /// <summary>
    /// True only when the current line distance is past zTrackTimeM by less than 150. For 400, a
    /// distance of 420 gives true, while 400 and 600 give false.
    /// </summary>
    public bool CheckIfReachedTimeM(float zTrackTimeM)
    {
        float CurTrackTimeM = m_CurDrivingLine.timeM;
        float diff = CurTrackTimeM - zTrackTimeM;
        if (CurTrackTimeM > zTrackTimeM && diff < 150)
        {
            return true;
        }
        return false;
    }

    public Vector3 GetClosestPositionOnDrivingLine()
    {
        return m_CurDrivingLine.spline.GetDataPointAtTime(m_CurDrivingLine.timeM * m_CurDrivingLine.invLengthM).Pos;
    }

    public rcSplineBaked.DataPoint GetClosestDataPointOnDrivingLine()
    {
        return m_CurDrivingLine.spline.GetDataPointAtTime(m_CurDrivingLine.timeM * m_CurDrivingLine.invLengthM);
    }

    public rcSplineBaked GetCurDrivingSpline()
    {
        return m_CurDrivingLine.spline;
    }

    public sDrivingLine GetCurDrivingLine()
    {
        return m_CurDrivingLine;
    }

    /// <summary>
    /// With zFirst the distance is set to zTest; otherwise the old distance in metres is kept on
    /// the new spline. Also clears OffsetFromLine and leaves m_OrgDrivingLine unchanged.
    /// </summary>
    public void SetNewDrivingLine(rcSplineBaked zSplineBaked, bool zFirst, float zTest)
    {
        m_CurDrivingLine.spline = zSplineBaked;
        if (zFirst)
        {
            // this copies location on the track
            m_CurDrivingLine.timeM = zTest;
        }
        m_CurDrivingLine.lengthM = m_CurDrivingLine.spline.length;
        m_CurDrivingLine.invLengthM = 1.0f / m_CurDrivingLine.lengthM;
        m_inputData.OffsetFromLine = 0;
    }

    private float m_currentTrackAngle = 0f;
    public float MaxTrackAngle = 0f;
    /// <summary>
    /// Enables the heading-based steering limit in _ApplyControls.
    /// </summary>
    public bool hack;

    /// <summary>
    /// Writes drive and wheel inputs. In forward mode the gearbox is kept above gear 1, and
    /// stopping with the brake held switches to reverse. In reverse mode the gearbox is kept below
    /// gear 1 and the brake becomes throttle, capped at 0.8; throttle with no brake switches back.
    /// Every wheel then gets the same steering and handbrake.
    /// </summary>
    public void _ApplyControls(float throttle, float brake, float handbrake, float inputSteer)
    {
        if (m_CurDrivingLine.spline != null && hack)
        {
            //-90 is left, 90 is right

            Vector3 curveRight = Vector3.Cross(Vector3.up, lastDataPoint.Tangent);
            // Signed angle between the vehicle heading and the line tangent, positive when heading
            // to the curve's right.
            m_currentTrackAngle = Vector3.Angle(m_inputData.m_PhysicsModelInfo.vehicleHModel.transform.forward, lastDataPoint.Tangent) * Mathf.Sign(Vector3.Dot(curveRight, m_inputData.m_PhysicsModelInfo.vehicleHModel.transform.forward));

            // Speed component along the line, so driving sideways or backwards counts as slower.
            var currentSpeed = currentkph * Vector3.Dot(m_inputData.m_PhysicsModelInfo.vehicleHModel.transform.forward, lastDataPoint.Tangent);

            // Steering further toward the side the vehicle already points past MaxTrackAngle is
            // dropped, then steering is limited to ±MaxSteering. For example, heading 25° right
            // with MaxTrackAngle 20 and steer 0.4 gives 0.
            if(currentSpeed > MaxSteeringSpeedThresholdKPH)
            {
                if (m_currentTrackAngle > MaxTrackAngle && inputSteer > 0)
                {
                    inputSteer = 0;
                }
                else if (m_currentTrackAngle < -MaxTrackAngle && inputSteer < 0)
                {
                    inputSteer = 0;
                }

                inputSteer = Mathf.Clamp(inputSteer, -MaxSteering, MaxSteering);
            }
        }

        rcDrivetrainGears zGears = (rcDrivetrainGears)m_inputData.m_PhysicsModelInfo.vehicleDrivetrain;

        if (!m_inputData.m_PhysicsModelInfo.vehicleHModel.ReverseMode)
        {
            m_inputData.m_PhysicsModelInfo.vehicleDrivetrain.Input.automatic = true;

            while (zGears.State.gear <= 1)
                zGears.ShiftUp();

            if (!m_inputData.m_PhysicsModelInfo.vehicleHModel.IsPlayer)
            {
                // Non-player vehicles in gear 3 or higher cap throttle at 0.2 while steering
                // harder than 0.8.
                if (zGears.State.gear - 1 > 1 && Mathf.Abs(inputSteer) > 0.8f)
                {
                    throttle = Mathf.Clamp(throttle, 0f, 0.2f);
                }
            }

            m_inputData.m_PhysicsModelInfo.vehicleDrivetrain.Input.wantedThrottle = throttle;

            // Truncation means any speed under 1 KPH counts as stopped.
            if (((int)currentkph) == 0 && brake > 0)
            {
                m_inputData.m_PhysicsModelInfo.vehicleHModel.SetReverseMode(true);
            }
        }
        else
        {
            m_inputData.m_PhysicsModelInfo.vehicleDrivetrain.Input.automatic = false;

            while (zGears.State.gear >= 1)
                zGears.ShiftDown();

            m_inputData.m_PhysicsModelInfo.vehicleDrivetrain.Input.wantedThrottle = Mathf.Clamp(brake, 0, 0.8f);

            if (throttle > 0 && brake == 0)
            {
                m_inputData.m_PhysicsModelInfo.vehicleHModel.SetReverseMode(false);
            }
        }

        foreach (rcWheelBase zWheel in m_inputData.m_PhysicsModelInfo.vehicleWheels)
        {
            // In reverse mode the throttle argument brakes the wheels, mirroring the
            // brake-as-throttle mapping above.
            zWheel.Input.brake = m_inputData.m_PhysicsModelInfo.vehicleHModel.ReverseMode ? throttle : brake;
            zWheel.Input.handbrake = handbrake;
            zWheel.Input.steering = inputSteer;
        }
    }


    /// <summary>
    /// Zero means StartTimer has not been called, which keeps UpdateFixed steering at zero.
    /// </summary>
    protected float timeStarted = 0f;
    protected float zeroSteeringGraceTime = 0.3f;
    protected float steeringRampUpTime = 1f;

    public void StartTimer(float zZeroSteeringGraceTime, float zSteeringRampUpTime)
    {
        zeroSteeringGraceTime = zZeroSteeringGraceTime;
        steeringRampUpTime = zSteeringRampUpTime;
        timeStarted = Time.time;
    }

    /// <summary>
    /// Gives the rigidbody zInitialVelocity and clears its spin. It then runs up to zNumIterations
    /// 0.02 s steps of wheel and drivetrain physics at full automatic throttle. The loop stops
    /// early once the back-left wheel's newWheelVelocity exceeds zInitialVelocity.z. currentkph
    /// keeps that wheel value until the next throttle update.
    /// </summary>
    public void SetInitialVelocity(Vector3 zInitialVelocity, int zNumIterations = 100)
    {
        if (rcGameController.EditorTweak_MicroGameVehiclesNoDrive)
            zInitialVelocity = Vector3.zero;

        debugInfo.initialSpeedKPH = zInitialVelocity.magnitude * Math.cMetersPerSec_to_KPH;
        m_inputData.m_PhysicsModelInfo.vehicleChassis.RBody.velocity = zInitialVelocity;
        m_inputData.m_PhysicsModelInfo.vehicleChassis.RBody.angularVelocity = Vector3.zero;

        float fakeDT = 0.02f;

        rcWheelBase zWheel = m_inputData.m_PhysicsModelInfo.vehicleWheels[rcVehicleBase.WHEEL_BL];

        int numLoops = 0;
        for (int i = 0; i < zNumIterations; i++)
        {
            m_inputData.m_PhysicsModelInfo.vehicleWheels[0].UpdatePhysics(fakeDT, 0, true, false);
            m_inputData.m_PhysicsModelInfo.vehicleWheels[1].UpdatePhysics(fakeDT, 0, true, false);
            m_inputData.m_PhysicsModelInfo.vehicleWheels[2].UpdatePhysics(fakeDT, 0, true, false);
            m_inputData.m_PhysicsModelInfo.vehicleWheels[3].UpdatePhysics(fakeDT, 0, true, false);

            m_inputData.m_PhysicsModelInfo.vehicleDrivetrain.Input.automatic = true;
            m_inputData.m_PhysicsModelInfo.vehicleDrivetrain.Input.wantedThrottle = 1f;
            m_inputData.m_PhysicsModelInfo.vehicleDrivetrain.UpdatePhysics(fakeDT, 0, true, false);

            currentkph = zWheel.Output.newWheelVelocity;
            numLoops++;

            if (currentkph > zInitialVelocity.z)
                break;
        }
    }


    /// <summary>
    /// Pre-increments the index, so callers must first check it is below the last entry, as
    /// TrackSplines does.
    /// </summary>
    private void goToNextTargetSpeed()
    {
        m_inputData.m_AI.targetSpeedKPH = m_inputData.m_AI.allTargetSpeedsKPH[++(m_inputData.m_AI.targetSpeedIndex)];
    }

    /// <summary>
    /// Applies player-style input. The steering limit is 20% of maxSteering whenever the
    /// drivetrain's wanted throttle, still from the previous update, is under 0.1. Otherwise the
    /// limit ramps from 20% to full over the first second after start, or after braking ends; 0.5 s
    /// gives 60%. zSetSteering and zSetAccelBrake choose which wheel inputs are written.
    /// </summary>
    public void DoInputGamepad(float maxSteering, float inputSteer, float inputAccelBrake, bool zSetSteering = true, bool zSetAccelBrake = true)
    {
        rcDrivetrainGears zGears = (rcDrivetrainGears)m_inputData.m_PhysicsModelInfo.vehicleDrivetrain;

        float finalThrottle = 0f;
        float finalBrake = 0f;

        rcDrivetrainBase.cInput i = m_inputData.m_PhysicsModelInfo.vehicleDrivetrain.Input;

        float zCurMaxSteering = maxSteering;
        if (i.wantedThrottle < 0.1f)
        {
            endBrakeTime = Time.time;
            zCurMaxSteering = maxSteering * 0.2f;

        }
        else
        {
            float timeSinceStart = Time.time - startGameTime;

            if (timeSinceStart < 2f)
            {
                // just started, only allow a limited amount of turn
                zCurMaxSteering = Mathf.Lerp(maxSteering * 0.2f, maxSteering, timeSinceStart);
            }
            else
            {
                float timeSinceBrake = Time.time - endBrakeTime;
                if (timeSinceBrake < 1f)
                {
                    // just stopped braking, only allow a limited amount of turn
                    zCurMaxSteering = Mathf.Lerp(maxSteering * 0.2f, maxSteering, timeSinceBrake);
                }
            }
        }

        inputSteer = Mathf.Clamp(inputSteer, -zCurMaxSteering, zCurMaxSteering);


        if (zSetAccelBrake)
        {
            float kph = m_inputData.m_PhysicsModelInfo.vehicleChassis.RBody.velocity.magnitude * Math.cMetersPerSec_to_KPH;

            if (!m_inputData.m_PhysicsModelInfo.vehicleHModel.ReverseMode)
            {
                i.automatic = true;

                while (zGears.State.gear <= 1)
                    zGears.ShiftUp();

                // Forward mode: positive input is throttle, negative input is brake, and zero
                // leaves both at zero. Pressing below −0.1 while under 1 KPH switches to reverse.
                if (inputAccelBrake > 0f)
                {
                    finalThrottle = inputAccelBrake;
                    finalBrake = 0f;
                }
                else if (inputAccelBrake < 0f)
                {
                    finalBrake = 1f - inputAccelBrake;
                    finalThrottle = 0f;
                }


                if (inputAccelBrake < -0.1f && ((int)kph) == 0)
                {
                    m_inputData.m_PhysicsModelInfo.vehicleHModel.SetReverseMode(true);
                }
            }
            else
            {
                i.automatic = false;

                while (zGears.State.gear >= 1)
                    zGears.ShiftDown();

                // Reverse mode: throttle is (1 − input) × 0.4, so −1 gives 0.8 and −0.5 gives 0.6,
                // while brake stays zero. Any input of −0.1 or above leaves reverse.
                finalThrottle = 1f - inputAccelBrake;
                finalThrottle *= 0.4f;

                if (!(inputAccelBrake < -0.1f))
                {
                    m_inputData.m_PhysicsModelInfo.vehicleHModel.SetReverseMode(false);
                }
            }

            i.wantedThrottle = finalThrottle;
        }

        float handbrake = 0f;

        foreach (rcWheelBase zWheel in m_inputData.m_PhysicsModelInfo.vehicleWheels)
        {
            if (zSetAccelBrake)
            {
                zWheel.Input.brake = finalBrake;
                zWheel.Input.handbrake = handbrake;
            }

            if (zSetSteering)
            {
                zWheel.Input.steering = inputSteer;
            }
        }
    }

    private rcSplineBaked.DataPoint lastDataPoint;
}
