using System;

/// <summary>
/// A scripted order of race situations for the player: events[n] is the micro-game offered at the
/// n-th overtaking opportunity (rcRTMPlayerRacer). Plans are set up in the race screen's
/// rcPlayRace_RacePlanLists; rcRaceDayManager picks the one whose conditions fit the player best.
/// </summary>
[Serializable]
public class rcRacePlan
{
	public enum RaceEvent
	{
		empty = 0,
		block,
		cornerOvertake,
		straightOvertake,
		pileUp
	}

	/// <summary>
	/// Met when the racer's position (0 = first) lies between minPosition and maxPosition, both
	/// included.
	/// </summary>
	[Serializable]
	public class rcRacePlanCondition_Position
	{
		public int minPosition;
		public int maxPosition;

		public bool IsMet(rcRTMRacer zRacer)
		{
			return zRacer.CurrentPosition >= minPosition && zRacer.CurrentPosition <= maxPosition;
		}
	}

	public RaceEvent[] events = new RaceEvent[0];
	public rcRacePlanCondition_Position[] positionConditions = new rcRacePlanCondition_Position[0];

	/// <summary>
	/// How well the plan fits the racer: the share of its conditions that are met (0..1). A plan
	/// without conditions fits anyone and scores 0, so a plan made for the situation wins over it.
	/// </summary>
	public float ConditionsMet(rcRTMRacer zRacer)
	{
		if (positionConditions == null || positionConditions.Length == 0)
		{
			return 0.0f;
		}

		int met = 0;
		foreach (rcRacePlanCondition_Position condition in positionConditions)
		{
			if (condition != null && condition.IsMet(zRacer))
			{
				met++;
			}
		}
		return (float)met / positionConditions.Length;
	}
}
