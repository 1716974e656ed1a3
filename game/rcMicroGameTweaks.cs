/// <summary>
/// Tuning values of the micro games in one place: game lengths, the AI's timing and distances,
/// steering sensitivities, and the relative speeds (in MPH) above which a hit counts as a crash.
/// The crash tiers follow the championship's collision difficulty 0 to 4: the higher the tier,
/// the gentler the hit that already counts as a crash.
/// </summary>
public class rcMicroGameTweaks
{
	#region Common

	/// <summary>
	/// Each driving micro game opens in slow motion at this time scale and blends back to normal
	/// speed over common_IntroDuration seconds.
	/// </summary>
	public static float common_IntroTimeScale = 0.3f;
	public static float common_IntroDuration = 1.5f;
	/// <summary>
	/// True blends the time scale smoothly back to 1; false jumps at the end of the intro.
	/// </summary>
	public static bool common_IntroBlendTimeScale = true;

	#endregion

	#region Block

	/// <summary>
	/// Seconds of game time before the block game ends on its own.
	/// </summary>
	public static float block_GameTime = 9.0f;
	/// <summary>
	/// Seconds the AI waits after the player's swipe before following into the same lane.
	/// </summary>
	public static float block_AIChangeLaneReactionTime = 0.35f;
	/// <summary>
	/// Gap in metres at which the AI pulls out to overtake, and the closer gap at which it moves
	/// half a lane; speedways, being faster, use longer gaps.
	/// </summary>
	public static float block_AIOvertakeDistanceToPlayer = 10.0f;
	public static float block_AIOvertakeDistanceToPlayer2 = 6.0f;
	public static float block_AIOvertakeDistanceToPlayer_Speedway = 14.0f;
	public static float block_AIOvertakeDistanceToPlayer2_Speedway = 8.0f;
	public static float block_VehToVehCrashDetectionMPH = 20.0f;

	#endregion

	#region Corner overtake

	/// <summary>
	/// Steering input, in degrees of wheel or tilt, that gives full steering lock.
	/// </summary>
	public static float cornerOvertake_DegsToFullSteeringLock = 45.0f;
	/// <summary>
	/// A barrier hit at this angle to the driving line or more counts as a crash at any speed; a
	/// shallower hit needs proportionally more speed.
	/// </summary>
	public static float cornerOvertake_MaxCrashAtAngle_Default = 40.0f;
	public static float cornerOvertake_MaxCrashAtAngle_Speedway = 25.0f;
	public static float cornerOvertake_VehToBarCrashDetectionMPH_CornerDefault = 30.0f;
	public static float cornerOvertake_VehToBarCrashDetectionMPH_CornerSpeedway = 40.0f;
	public static float cornerOvertake_VehToVehCrashDetectionMPH_Tier0 = 25.0f;
	public static float cornerOvertake_VehToVehCrashDetectionMPH_Tier1 = 21.0f;
	public static float cornerOvertake_VehToVehCrashDetectionMPH_Tier2 = 17.0f;
	public static float cornerOvertake_VehToVehCrashDetectionMPH_Tier3 = 14.0f;
	public static float cornerOvertake_VehToVehCrashDetectionMPH_Tier4 = 11.0f;

	#endregion

	#region Gates

	/// <summary>
	/// Multiplier from the tilt steering value to the vehicle's steering input.
	/// </summary>
	public static float gates_GyroSteeringSensitivity = 1.0f;
	public static float gates_VehToBarCrashDetectionMPH = 30.0f;
	public static float gates_VehToVehCrashDetectionMPH_Tier0 = 20.0f;

	#endregion

	#region Pile-up avoid

	public static float pileUpAvoid_VehToBarCrashDetectionMPH = 30.0f;
	public static float pileUpAvoid_VehToVehCrashDetectionMPH = 15.0f;

	#endregion

	#region Slip stream

	/// <summary>
	/// Seconds of game time before the slip stream game ends on its own, and the extra seconds the
	/// later tutorial races get.
	/// </summary>
	public static float slipStream_GameTime = 10.0f;
	public static float slipStream_GameTimeTutorialExtra = 3.0f;
	/// <summary>
	/// Seconds at the start during which the AI may block.
	/// </summary>
	public static float slipStream_AICanBlockTime = 2.0f;
	/// <summary>
	/// Sideways distance in metres from the driving line when changing lane.
	/// </summary>
	public static float slipStream_PlayerChangeLaneOffset = 3.0f;
	public static float slipStream_AIChangeLaneOffset = 3.0f;
	public static float slipStream_VehToBarCrashDetectionMPH = 30.0f;
	public static float slipStream_VehToVehCrashDetectionMPH = 20.0f;

	#endregion

	#region Starting grid

	/// <summary>
	/// Seconds after the green lights before the starting grid game ends.
	/// </summary>
	public static float startingGrid_GameTime = 8.0f;
	public static float startingGrid_DegsToFullSteeringLock = 45.0f;
	public static float startingGrid_GyroSteeringSensitivity = 1.0f;
	public static float startingGrid_VehToBarCrashDetectionMPH = 30.0f;
	public static float startingGrid_VehToVehCrashDetectionMPH_Tier0 = 25.0f;
	public static float startingGrid_VehToVehCrashDetectionMPH_Tier1 = 21.0f;
	public static float startingGrid_VehToVehCrashDetectionMPH_Tier2 = 17.0f;
	public static float startingGrid_VehToVehCrashDetectionMPH_Tier3 = 14.0f;
	public static float startingGrid_VehToVehCrashDetectionMPH_Tier4 = 11.0f;

	#endregion
}
