/*
 * Drives a vehicle kinematically along baked splines instead of through physics.
 * rcSimpleVehicleAI_Init carries the model, the speeds and up to three lines. Initialise turns off
 * the box colliders, makes the rigidbody kinematic without gravity, sets the wheel hubs on the
 * ground, then finds each line's start position and runs one zero-time update. Each UpdateManual
 * ramps speed from the initial to the target value, tracks the nearest point on the driving line,
 * aims at a point ahead and to the side, and steps the model towards it. When both inside and
 * outside lines exist the track counts as banked: those lines set the roll and a raycast sets the
 * height; otherwise the model stays at y = 0 and level.
 */
using UnityEngine;
using PrivoLor;



/// <summary>
/// The line objects are written to by the AI on every update, so they hold live tracking state as
/// well as settings; the inside and outside splines may be null.
/// </summary>
public class rcSimpleVehicleAI_Init : rcVehicleAI_Init
{
	public rcVehicle_HModel				m_VehicelHModel;

	public float						m_InitialSpeedKPH;
	public float						m_TargetSpeedKPH;
	/// <summary>
	/// Seconds the speed ramp takes; SetNewTargetSpeedKPH can replace it.
	/// </summary>
	public		 float					m_SpeedChangeDuration	= 2.5f;

	public rcFullVehicleAI.sDrivingLine	m_DrivingLine			= new rcFullVehicleAI.sDrivingLine();
	public rcFullVehicleAI.sDrivingLine	m_InsideLine			= new rcFullVehicleAI.sDrivingLine();
	public rcFullVehicleAI.sDrivingLine	m_OutsideLine			= new rcFullVehicleAI.sDrivingLine();

	/// <summary>
	/// When true, line times past the end are neither reset to 0 nor wrapped when the look-ahead
	/// point is picked.
	/// </summary>
	public bool							DisableTargetDPLooping	= false;
}




public class rcSimpleVehicleAI : rcIVehicleAI
{
	/// <summary>
	/// Speed in m/s at which the full forward target offset applies; lower speeds scale it down
	/// linearly.
	/// </summary>
	private const	float   c_ForwardTargetSpeed 				= 32.5f;
	/// <summary>
	/// Between these two speeds the sideways offset blends from the spawn offset to the current
	/// one.
	/// </summary>
	private const	float	c_SpeedMPHToUseFullDriveLineOffset	= 60.0f;
	private const	float	c_SpeedMPHToStartUsingDriveLineOffset = 20.0f;
	/// <summary>
	/// Used only as the height above the car from which the banked-track ground raycast starts.
	/// </summary>
	private const	float	c_maxSteerAnglesDeg					= 5.0f;
	private rcSimpleVehicleAI_Init		m_input;
	
	private bool						m_isBankedTrack;
	private float						m_gameTime;
	/// <summary>
	/// Signed sideways distance from the driving line at spawn; positive is to the right of the
	/// line's direction of travel.
	/// </summary>
	private float						m_baseOffsetFromDrivingLne;
	/// <summary>
	/// Current sideways offset; AddNewOffsetToDrivingLine adds to it.
	/// </summary>
	private float						m_offsetFromDrivingLne;


	//--------------------------------------------------------------------------------------------------
	public rcFullVehicleAI.sDrivingLine				DrivingLine										{ get { return m_input.m_DrivingLine; } }
	
	//--------------------------------------------------------------------------------------------------
	public			rcVehicle_HModel.AIType			GetAIType										()
	{
		return rcVehicle_HModel.AIType.Simple;
	}

	//--------------------------------------------------------------------------------------------------
	public			float							GetCurDrivingLineTimeM							()
	{
		return DrivingLine.timeM;
	}

	//--------------------------------------------------------------------------------------------------
	public			void							SetNewTargetSpeedKPH							(float zSpeedKPH, bool zResetGameTime = true, float zSpeedChangeDuration = -1.0f)
	{
		// Samples the speed the ramp has reached, so a reset starts the new ramp from there
		// without a jump, e.g. halfway through a 2.5 s ramp from 0 to 100 km/h this gives 50.
		float	curSpeedKPH			= Mathf.Lerp( m_input.m_InitialSpeedKPH, m_input.m_TargetSpeedKPH, Mathf.Clamp01(m_gameTime / m_input.m_SpeedChangeDuration) );
		m_input.m_TargetSpeedKPH	= zSpeedKPH;

		// Without a reset the old start speed and elapsed time stay, so a ramp that has already
		// finished goes straight to the new target.
		if (zResetGameTime)
		{
			m_input.m_InitialSpeedKPH	= curSpeedKPH;
			m_gameTime = 0.0f;
		}

		// -1 keeps the current duration.
		if (zSpeedChangeDuration != -1.0f)
		{
			m_input.m_SpeedChangeDuration = zSpeedChangeDuration;
		}
	}

	//--------------------------------------------------------------------------------------------------
	public	void									AddNewOffsetToDrivingLine						(float zNewOffset)
	{
		// Offsets add up; UpdateManual only applies them in full above the high blend speed.
		m_offsetFromDrivingLne += zNewOffset;
	}
	
	//--------------------------------------------------------------------------------------------------
	public			void							Initialise										(rcVehicleAI_Init zInit)
	{
		// Any other init type makes this cast throw InvalidCastException.
		m_input = (rcSimpleVehicleAI_Init)zInit;
		
		// With colliders off and a kinematic body without gravity, only this class moves the
		// transform.
		BoxCollider[]	boxes	= m_input.m_VehicelHModel.GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider box in boxes)
		{
			box.enabled = false;
		}

		m_input.m_VehicelHModel.GetComponent<Rigidbody>().isKinematic	= true;
		m_input.m_VehicelHModel.GetComponent<Rigidbody>().useGravity	= false;

		setModelWheelsOnGround();

		m_gameTime		= 0.0f;

		initialiseSplines();
	}

	//--------------------------------------------------------------------------------------------------
	private			void							setModelWheelsOnGround							()
	{
		// Each of the four hubs must exist and have a child named Normal that carries a
		// MeshRenderer.
		string	wheelTemplateGOName	= "Models/FixedWheelHub_{0}/Model";
		string[]wheelNames			= new string[] { "FL", "FR", "BL", "BR" };

		for (int lp = 0; lp < 4; ++lp)
		{
			Transform	wheelHubTransform	= m_input.m_VehicelHModel.transform.Find(string.Format(wheelTemplateGOName, wheelNames[lp]));
			Transform	wheelTransform		= wheelHubTransform.Find("Normal");

			// This is the mesh's full height, so halving it puts the hub centre one radius above y
			// = 0, e.g. a height of 0.6 gives y = 0.3.
			float		radius				= wheelTransform.GetComponent<MeshRenderer>().bounds.size.y;
			Vector3		newPos				= wheelHubTransform.position;
			newPos.y						= radius * 0.5f;

			wheelHubTransform.position		= newPos;
		}
	}

	//--------------------------------------------------------------------------------------------------
	private			void							initialiseSplines							()
	{
		m_input.m_DrivingLine.lengthM	= m_input.m_DrivingLine.spline.length;
		// Turns the spline's 0 to 1 closest time into metres, measured from the placeable's
		// position rather than the model's.
		m_input.m_DrivingLine.timeM		= m_input.m_DrivingLine.spline.FindClosestTimeToPoint( m_input.m_Settings.transform.position ) * m_input.m_DrivingLine.lengthM;
		// invLengthM turns metres back into the 0 to 1 time that GetDataPointAtTime takes.
		m_input.m_DrivingLine.invLengthM= 1.0f / m_input.m_DrivingLine.lengthM;

		rcSplineBaked.DataPoint	drivingLineDP = m_input.m_DrivingLine.spline.GetDataPointAtTime(m_input.m_DrivingLine.timeM * m_input.m_DrivingLine.invLengthM);
		Vector3 drivingLinePosXZ	= drivingLineDP.Pos;		drivingLinePosXZ.y	= 0.0f;

		if (m_input.m_Settings.keepOffsetFromDrivingLine)
		{
			Vector3 offset				= m_input.m_VehicelHModel.transform.position - drivingLinePosXZ;
			offset.y					= 0.0f;
			m_offsetFromDrivingLne		= offset.magnitude;

			// (T.z, 0, -T.x) is the tangent turned right in XZ; a car on the other side, or
			// exactly on the perpendicular, gets a negative offset.
			if (Vector3.Dot(offset.normalized, (new Vector3(drivingLineDP.Tangent.z, 0.0f, -drivingLineDP.Tangent.x)).normalized) <= 0.0f)
			{
				m_offsetFromDrivingLne	= -m_offsetFromDrivingLne;
			}
		}
		else
		{
			m_offsetFromDrivingLne = 0.0f;
		}
		m_baseOffsetFromDrivingLne		= m_offsetFromDrivingLne;

		Vector3 drivingLineSide			= Vector3.Cross(drivingLineDP.Tangent, Vector3.up);
		// -Cross(tangent, up) points right in Unity's left-handed space, so snapping places the
		// car in its own lane at y = 0, not on the centre line.
		drivingLinePosXZ				+= -drivingLineSide * m_offsetFromDrivingLne;

		if (m_input.m_Settings.snapToDrivingLine)
		{
			m_input.m_VehicelHModel.transform.position	= drivingLinePosXZ;
		}




		if (m_input.m_InsideLine.spline != null)
		{
			m_input.m_InsideLine.lengthM	= m_input.m_InsideLine.spline.length;
			m_input.m_InsideLine.timeM		= m_input.m_InsideLine.spline.FindClosestTimeToPoint( m_input.m_Settings.transform.position ) * m_input.m_InsideLine.lengthM;
			m_input.m_InsideLine.invLengthM = 1.0f / m_input.m_InsideLine.lengthM;
		}

		if (m_input.m_OutsideLine.spline != null)
		{
			m_input.m_OutsideLine.lengthM	= m_input.m_OutsideLine.spline.length;
			m_input.m_OutsideLine.timeM		= m_input.m_OutsideLine.spline.FindClosestTimeToPoint( m_input.m_Settings.transform.position ) * m_input.m_OutsideLine.lengthM;
			m_input.m_OutsideLine.invLengthM= 1.0f / m_input.m_OutsideLine.lengthM;
		}

		// Banking needs both edges; with only one, the track is handled as flat.
		if ((m_input.m_InsideLine.spline != null) && (m_input.m_OutsideLine.spline != null))
		{
			m_isBankedTrack = true;
		}

		// A zero-time update applies the height rule (ground raycast when banked, y = 0 otherwise)
		// before the first frame, leaving the XZ position unchanged.
		UpdateManual(0.0f, 0.0f);
	}

	//--------------------------------------------------------------------------------------------------
	public			void							UpdateManual									(float zRealDT, float deltaTime)
	{
		m_gameTime += zRealDT;

		float	speedLerpT		= Mathf.Clamp01(m_gameTime / m_input.m_SpeedChangeDuration);
		float	speedKPH		= Mathf.Lerp( m_input.m_InitialSpeedKPH, m_input.m_TargetSpeedKPH, speedLerpT );
		// km/h to m/s: 90 / 3600 × 1000 = 25 m/s.
		float	speedMS			= speedKPH / 3600f * 1000f;

		Vector3	curPos			= m_input.m_VehicelHModel.transform.position;

		float	drivingLineSearchRange	= 3.0f;
		// The search is seeded with the previous time, so tracking stays near where the vehicle
		// last was.
		m_input.m_DrivingLine.timeM = m_input.m_DrivingLine.spline.FindClosestTimeToPoint(curPos, m_input.m_DrivingLine.timeM, drivingLineSearchRange * 2.0f, 1.0f, 2) * m_input.m_DrivingLine.lengthM;

		// Time is held in metres, so reaching lengthM means the lap is done and tracking restarts
		// at 0.
		if (!m_input.DisableTargetDPLooping && (m_input.m_DrivingLine.timeM >= m_input.m_DrivingLine.lengthM))
		{
			m_input.m_DrivingLine.timeM = 0.0f;
		}

		rcSplineBaked.DataPoint		drivingLineDP		= getTargetDP(m_input.m_DrivingLine, speedMS);
		Vector3 drivingLineSide		= Vector3.Cross(drivingLineDP.Tangent, Vector3.up);

		float	offsetSpeedHigh		= c_SpeedMPHToUseFullDriveLineOffset * PrivoLor.Phys.Math.cMPH_to_KPH / 3600f * 1000f;
		float	offsetSpeedLow		= c_SpeedMPHToStartUsingDriveLineOffset * PrivoLor.Phys.Math.cMPH_to_KPH / 3600f * 1000f;

		// A speed halfway between the two limits gives 0.5, putting the offset halfway between the
		// spawn and current offsets; below the low limit the spawn offset is used.
		float	offsetLerpT			= Mathf.Clamp01((speedMS - offsetSpeedLow) / (offsetSpeedHigh - offsetSpeedLow));
		float	newOffset			= Mathf.Lerp(m_baseOffsetFromDrivingLne, m_offsetFromDrivingLne, offsetLerpT);

		Vector3	newPos				= drivingLineDP.Pos + -drivingLineSide * newOffset;
		// Only the direction is used; the step length is speed × deltaTime, so a long step can
		// pass the target.
		Vector3	normal				= (newPos - curPos).normalized;
		Vector3	steppedPos			= m_input.m_VehicelHModel.transform.position + normal * speedMS * deltaTime;

		Vector3	forward;
		Vector3	right;
		Vector3	up;
		// steppedPos goes by ref because its height is rewritten; forward and right are not used
		// here.
		if (getLocalTransforms(curPos, ref steppedPos, out forward, out right, out up, speedMS))
		{
			m_input.m_VehicelHModel.transform.LookAt(steppedPos, up);			
		}

		// Flat tracks drop the pitch so the car stays level.
		if (!m_isBankedTrack)
		{
			Vector3 rot		= m_input.m_VehicelHModel.transform.rotation.eulerAngles;
			rot.x			= 0.0f;
			m_input.m_VehicelHModel.transform.rotation		= Quaternion.Euler(rot);
		}


		// Position is set after LookAt, so the rotation is taken from the old position.
		m_input.m_VehicelHModel.transform.position = steppedPos;
	}

	//--------------------------------------------------------------------------------------------------
	private			rcSplineBaked.DataPoint			getTargetDP										(rcFullVehicleAI.sDrivingLine zDrivingLine, float zSpeed)
	{
		// Look-ahead distance grows with speed, e.g. an offset of 10 at 16.25 m/s aims 5 m ahead.
		float	forwardOffset				= m_input.m_Settings.forwardTargetOffset * Mathf.Clamp01(zSpeed / c_ForwardTargetSpeed);

		rcSplineBaked.DataPoint	drivingLineTDP;

		if (!m_input.DisableTargetDPLooping)
		{
			// % wraps past the end: on a 1000 m line, 995 + 10 gives 5 m.
			float		drivingWrappedTime	= (zDrivingLine.timeM + forwardOffset) % zDrivingLine.lengthM;
			drivingLineTDP					= zDrivingLine.spline.GetDataPointAtTime(drivingWrappedTime * zDrivingLine.invLengthM);
		}
		else
		{
			drivingLineTDP					= zDrivingLine.spline.GetDataPointAtTime((zDrivingLine.timeM + forwardOffset) * zDrivingLine.invLengthM);
		}

		return drivingLineTDP;
	}

	//--------------------------------------------------------------------------------------------------
	private			bool							getLocalTransforms								(Vector3 zCurPos, ref Vector3 zNewPos, out Vector3 zForward, out Vector3 zRight, out Vector3 zUp, float zSpeed)
	{
		// Becomes false only when a banked-track step has zero length, which makes the caller skip
		// LookAt.
		bool	wasFollowingZeroOffset = true;

		if (m_isBankedTrack)
		{
			float	searchRange			= 1.0f;
			m_input.m_InsideLine.timeM	= m_input.m_InsideLine.spline.FindClosestTimeToPoint(zCurPos, m_input.m_InsideLine.timeM, searchRange * 2.0f, 1.0f, 3) * m_input.m_InsideLine.lengthM;
			
			if (!m_input.DisableTargetDPLooping && (m_input.m_InsideLine.timeM >= m_input.m_InsideLine.lengthM))
			{
				m_input.m_InsideLine.timeM = 0.0f;
			}
			
			rcSplineBaked.DataPoint		insideLineDP		= getTargetDP(m_input.m_InsideLine, zSpeed);
			
			m_input.m_OutsideLine.timeM	= m_input.m_OutsideLine.spline.FindClosestTimeToPoint(zCurPos, m_input.m_OutsideLine.timeM, searchRange * 2.0f, 1.0f, 3) * m_input.m_OutsideLine.lengthM;

			if (!m_input.DisableTargetDPLooping && (m_input.m_OutsideLine.timeM >= m_input.m_OutsideLine.lengthM))
			{
				m_input.m_OutsideLine.timeM = 0.0f;
			}
			
			rcSplineBaked.DataPoint		outsideLineDP		= getTargetDP(m_input.m_OutsideLine, zSpeed);

			

			if (zNewPos == zCurPos)
			{
				wasFollowingZeroOffset					= false;
			}

			zForward									= (zNewPos - zCurPos).normalized;
			// The right axis runs from the inside line to the outside line, so up leans with the
			// banking.
			zRight										= (outsideLineDP.Pos - insideLineDP.Pos).normalized;
			zUp											= Vector3.Cross(zForward, zRight).normalized;

			RaycastHit hit;
			// Casts down up to 100 units; a miss leaves the new height unchanged.
			if (Physics.Raycast(zCurPos + Vector3.up * c_maxSteerAnglesDeg, -Vector3.up, out hit, 100.0f))
			{
				float newHeight							= hit.point.y;
				zNewPos.y								= newHeight;
			}
		}
		else
		{
			zForward									= (zNewPos - zCurPos).normalized;
			zUp											= Vector3.up;
			zRight										= Vector3.Cross(zForward, zUp).normalized;
			// Flat tracks keep the car at y = 0.
			zNewPos.y									= 0.0f;
		}

		return wasFollowingZeroOffset;
	}

	//--------------------------------------------------------------------------------------------------
	public			void							UpdateFixed										(float zDT)
	{}
}
