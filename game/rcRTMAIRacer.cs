/*
 * AI racer that, at the start of each lap, queues either its one forced pit stop or the next of a
 * fixed list of microgames, and at the end of the lap turns what was queued into a random wanted
 * position change.
 */
using System;
using UnityEngine;

public class rcRTMAIRacer : rcRTMRacer
{
	const int c_minLapsBeforeForcePitStart = 6;
	const int c_minLapsBeforeForcePitEnd = 3;

	private rcModeBase.Mode[] m_microgamesToTrigger;
	private int m_forcedPitLapNumber;
	private bool m_hasForcePitted;

	public rcRTMAIRacer(int zStartPos, int zRaceID, int zRacerNumber, string zTeamName, rcVehicleFactory.eCarType zCarType, int zPaintConfigIndex, string zSponsorName, float[] zMicroGameRates, int zTotalNumLaps)
		: base(zStartPos, zRaceID, zRacerNumber, zMicroGameRates, zTotalNumLaps, zTeamName)
	{
		CarType = zCarType;
		PaintConfigIndex = zPaintConfigIndex;
		SponsorName = zSponsorName;

		// Alternating list: SlipStream, CornerOvertake, SlipStream, CornerOvertake.
		m_microgamesToTrigger = new rcModeBase.Mode[4];

		for (int _i = 0; _i < 4; ++_i)
		{
			m_microgamesToTrigger[_i] = _i % 2 == 0 ? rcModeBase.Mode.MicroGame_SlipStream : rcModeBase.Mode.MicroGame_CornerOvertake;
		}

		FuelEfficiencyMultiplier = UnityEngine.Random.Range(1f, 1.3f);
		m_tyreEfficiencyMultiplier = UnityEngine.Random.Range(1f, 1.3f);

		// Unity's integer Random.Range excludes the max, so with 20 laps the forced pit lap is 6
		// to 16; with 9 laps or fewer both bounds are 6 and the lap is 6.
		int _randomMaxLapToPit = Mathf.Max(c_minLapsBeforeForcePitStart, zTotalNumLaps - c_minLapsBeforeForcePitEnd);
		m_forcedPitLapNumber = UnityEngine.Random.Range(c_minLapsBeforeForcePitStart, _randomMaxLapToPit);
		m_hasForcePitted = false;
	}

	public override void RunNewLapLogic(int zCurrentLap)
	{
		ShouldDisplayPitIcon = false;
		updateFuelTyres(false);
		HasMovedThisLap = false;

		// On the forced pit lap no microgame is queued.
		if (doesWantToDoForcePitStop(zCurrentLap))
		{
			IsWaitingToPlayMicroGame = true;
			rcRaceLoggerUtil.Instance().WriteLog(string.Format("Racer {0} is waiting to pit", TeamName));
			m_microGameToPlay = rcModeBase.Mode.MicroGame_PitStopTyres;
			ShouldDisplayPitIcon = true;
		}
		else if (checkShouldRunEvent(zCurrentLap, totalNumlaps))
		{
			// Pits count toward microgames played, so subtracting them gives the next list entry;
			// after four entries no further microgame is queued.
			int _index = m_numberMicrogamesPlayed - numTimesPitted;
			if (_index < m_microgamesToTrigger.Length)
			{
				m_microGameToPlay = m_microgamesToTrigger[_index]; 
				IsWaitingToPlayMicroGame = true;
				rcRaceLoggerUtil.Instance().WriteLog(string.Format("Racer {0} is waiting for microgame {1}", TeamName, m_microGameToPlay.ToString()));
			}
		}
		else
		{
			IsWaitingToPlayMicroGame = false;
		}
	}

	public override void RunEndLapLogic(int zCurrentLap)
	{
		m_wantedPositionChange = 0;

		if (IsWaitingToPlayMicroGame)
		{
			switch (m_microGameToPlay)
			{
				case rcModeBase.Mode.MicroGame_CornerOvertake:
				case rcModeBase.Mode.MicroGame_SlipStream:
					// The integer Range excludes its max, giving -1 or 0.
					m_wantedPositionChange = UnityEngine.Random.Range(-1, 1); break;

				case rcModeBase.Mode.MicroGame_PitStopFuel:
				case rcModeBase.Mode.MicroGame_PitStopTyres:
					{
						m_wantedPositionChange = UnityEngine.Random.Range(1, 4); // bit of variety, could be up to 3 spots
						if (OnPit != null)
						{
							OnPit();
						}

						HasPittedThisLap = true;
						break;
					}
			}

			rcRaceLoggerUtil.Instance().WriteLog(string.Format("Racer {0} finished microgame {1}, wants to move {2} places", TeamName, m_microGameToPlay.ToString(), m_wantedPositionChange.ToString()));
			IsWaitingToPlayMicroGame = false;
		}
	}

	/// <summary>
	/// True on one lap only: the first one at or past the chosen pit lap.
	/// </summary>
	private bool doesWantToDoForcePitStop(int zCurrentLap)
	{
		if (m_hasForcePitted == false && zCurrentLap >= m_forcedPitLapNumber)
		{
			m_hasForcePitted = true;
			return true;
		}

		return false;
	}
}
