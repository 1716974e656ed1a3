/*
 * Holds settings for the corner-overtake micro game, most hidden from the inspector, and can fill
 * four overtake times around a base time.
 */
using UnityEngine;

public class rcMicroGameConfig_CornerOvertake : rcMicroGameConfig {
	
	[HideInInspector]
	public bool SpecifyManualTimes = false;
	[HideInInspector]
	public float[] CornerOvertakeTimes;
	[HideInInspector]
	public float TimeMForDistanceBasedGame;
	
	public bool isRight = true;
	
	[HideInInspector]
	public float CornerOvertakeBaseTime = 5.0f;
	[HideInInspector]
	public bool DisableCarsAfterOvertake = true;
	
	[HideInInspector]
	public bool IsTimeBased = true;
	
	static float[] s_timeModifications = new float[] {-1,-0.5f,0,0.5f};
	
	/// <summary>
	/// An existing array of length 4 or more is reused, and only its first four entries are
	/// overwritten. A base of 5 gives 4, 4.5, 5 and 5.5.
	/// </summary>
	public void AutoGenerateOvertakeTimes() {
		if(CornerOvertakeTimes == null || CornerOvertakeTimes.Length < 4){
			CornerOvertakeTimes = new float[4];	
		}
		for(int i = 0; i < 4; ++i) {
			CornerOvertakeTimes[i] = CornerOvertakeBaseTime + s_timeModifications[i];
		}
	}
}
