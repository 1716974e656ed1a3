/// <summary>
/// How a vehicle answered a collision, in the vehicle's own crash type.
/// </summary>
public class rcCollisionResponse
{
	public static class eCrashType
	{
		/// <summary>
		/// A contact that only plays the crash sound and does not count as a crash: the vehicle's
		/// crash type stays None.
		/// </summary>
		public const rcVehicle_HModel.eCrashType PlayCrashAudioOnly = rcVehicle_HModel.eCrashType.None;
	}
}
