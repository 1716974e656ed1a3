using System;
using UnityEngine;

namespace PrivoLor
{
	/// <summary>
	/// Switches the debug screens set and the game reads; all static, kept for the session only.
	/// </summary>
	public class DebugSettings
	{
		/// <summary>
		/// With forceUseSelectedTrack, the track the game loads instead of the one it would pick.
		/// </summary>
		public static rcTrackFactory.eTrackType	debugCurrentTrackType;
		public static bool						forceUseSelectedTrack			= false;

		/// <summary>
		/// With forceUseSponsor, the sponsor texture alias every car is painted with.
		/// </summary>
		public static string					debugForcedSponsorName			= "";
		public static bool						forceUseSponsor					= false;

		/// <summary>
		/// Corner-overtake steering: the default control, or a test wheel (on the right unless
		/// set to the left), or a test arc.
		/// </summary>
		public static bool						debugTestSteeringArcControl		= false;
		public static bool						debugTestSteeringWheelControl	= false;
		public static bool						debugTestSteeringWheelOnLeft	= false;

		/// <summary>
		/// Light beams behind the master opponent in the slipstream challenge.
		/// </summary>
		public static bool						debugUseLightBeams				= true;

		/// <summary>
		/// Which test vehicles report their debug output.
		/// </summary>
		public static bool						debugVehiclePlayer				= false;
		public static bool						debugVehicleMasterOpponent		= false;

		/// <summary>
		/// A challenge started from the debug menu, and whether it restarts when it ends.
		/// </summary>
		public static bool						isRunningDebugMicrogame			= false;
		public static bool						replayDebugMicrogames			= false;
	}
}
