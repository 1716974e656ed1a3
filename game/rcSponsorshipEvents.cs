/*
 * Holds special race events, each decoded from a ';'-separated string received with a sender and a
 * Facebook ID. The SpecialEvent constructor reads header fields in a fixed order and accepts three
 * layouts for the block after the round count. It deactivates the event on a missing or unparsable
 * field, then reads type/details pairs as prizes. ToFacebookString writes the header layout back
 * without prizes. During a race the two ReplaceBlockedEvents overloads keep events the allow flags
 * permit and swap the rest for a random allowed one.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class rcSponsorshipEvents : MonoBehaviour
{
	[HideInInspector] public SpecialEvent[] events;

	[System.Serializable]
	public class SpecialEvent
	{
		[System.Serializable]
		public class rcLapEventFilter
		{
			rcRacePlan.rcRacePlanCondition_Position condition;
			public bool allowEmpty = true;
			public bool allowBlock = true;
			public bool allowSlipstream = true;
			public bool allowCorner = true;
			public bool allowPileup = true;
		}

		public enum EventType
		{
			Cup,
			Rules
		}
		public enum RaceResults
		{
			topTeamWon,
			bottomTeamWon,
			toBeRun
		}
		/// <summary>
		/// Only SoftCurrency, PremiumCurrency, Driver and Mechanic are produced by the decoding
		/// constructor.
		/// </summary>
		public class Prize
		{
			public enum PrizeType
			{
				Nothing,
				CarPart,
				SoftCurrency,
				PremiumCurrency,
				Driver,
				Mechanic,
				Livery
			}
			public PrizeType prizeType;
			public string prizeDetails = string.Empty;
		}
		public string specialEventName = string.Empty;
		public List<rcLapEventFilter> eventFilters;
		public List<Prize> prizes = new List<Prize>();
		string raceDetails;
		public string facebookID = string.Empty;
		public bool noPits = false;
		public bool oneHitKill = false;
		public bool active = false;
		public bool inProgress = false;
		public bool allowEmpty = true;
		public bool allowBlock = true;
		public bool allowSlipstream = true;
		public bool allowCorner = true;
		public bool allowPileup = true;
		public rcFacebookFriend sender;
		public float configPlaceMultiplier = 1f;
		/// <summary>
		/// -99 marks no forced car; only the longest layout of the block after rounds sets it.
		/// </summary>
		public int forceCarID = -99;
		public int passFinishPosition = 7;
		public int year = 1;
		public int month = 1;
		public int day = 1;

		public int hour = 1;
		public int minute = 1;

		public int playerStartingPosition = 15;
		/// <summary>
		/// A negative value means none. ToString leaves it out.
		/// </summary>
		public int challengerFinishPos = -1;  //Zero based finishing position value!
		public int numberOfRacers = 20;
		public int laps = 25;
		public int rounds = 1;

		//Cup data
		public string[] teams;
		/// <summary>
		/// Both cup arrays stay null unless the decoded event has more than one round, in which
		/// case InitCupData fills them.
		/// </summary>
		public RaceResults[] wintable;

		public SpecialEvent()
		{
			forceCarID = -99;
		}

		/// <summary>
		/// Expected layout:
		/// name;active;year;month;day;hour;minute;racers;start;pass;laps;rounds;[block ending in
		/// allowEmpty];block;slipstream;corner;pileup;noPits;oneHitKill; then prize type;details
		/// pairs.
		/// </summary>
		public SpecialEvent(string encodedEvent, rcFacebookFriend _sender, string _facebookID)
		{
			sender = _sender;
			raceDetails = encodedEvent;
			string cursor = encodedEvent;
			bool success = true;
			facebookID = _facebookID;
			configPlaceMultiplier = 1f;
			forceCarID = -99;

			// The name is cut by hand rather than through SplitBy, so an empty name is kept
			// instead of counting as a failure.
			string currentField = cursor.Substring(0, cursor.IndexOf(';') + 1);
			cursor = cursor.Substring(cursor.IndexOf(';') + 1, cursor.Length - currentField.Length);
			specialEventName = currentField.Substring(0, currentField.Length - 1);
			success &= SplitBy(cursor, ';', out currentField, out cursor);
			// A failed parse does not stop decoding: success only collects failures, and TryParse
			// leaves the field at 0 or false. When SplitBy runs out of fields it returns ";", so
			// stripping the last character gives an empty string that fails to parse instead of
			// throwing.
			success &= bool.TryParse(currentField.Substring(0, currentField.Length - 1), out active);

			success &= SplitBy(cursor, ';', out currentField, out cursor);
			success &= int.TryParse(currentField.Substring(0, currentField.Length - 1), out year);

			success &= SplitBy(cursor, ';', out currentField, out cursor);
			success &= int.TryParse(currentField.Substring(0, currentField.Length - 1), out month);

			success &= SplitBy(cursor, ';', out currentField, out cursor);
			success &= int.TryParse(currentField.Substring(0, currentField.Length - 1), out day);

			success &= SplitBy(cursor, ';', out currentField, out cursor);
			success &= int.TryParse(currentField.Substring(0, currentField.Length - 1), out hour);

			success &= SplitBy(cursor, ';', out currentField, out cursor);
			success &= int.TryParse(currentField.Substring(0, currentField.Length - 1), out minute);

			success &= SplitBy(cursor, ';', out currentField, out cursor);
			success &= int.TryParse(currentField.Substring(0, currentField.Length - 1), out numberOfRacers);

			success &= SplitBy(cursor, ';', out currentField, out cursor);
			success &= int.TryParse(currentField.Substring(0, currentField.Length - 1), out playerStartingPosition);

			success &= SplitBy(cursor, ';', out currentField, out cursor);
			success &= int.TryParse(currentField.Substring(0, currentField.Length - 1), out passFinishPosition);

			success &= SplitBy(cursor, ';', out currentField, out cursor);
			success &= int.TryParse(currentField.Substring(0, currentField.Length - 1), out laps);

			success &= SplitBy(cursor, ';', out currentField, out cursor);
			success &= int.TryParse(currentField.Substring(0, currentField.Length - 1), out rounds);

			// The field after rounds picks the layout. A bool here is allowEmpty alone. Otherwise
			// it is challengerFinishPos followed by configPlaceMultiplier, and the next field is
			// either allowEmpty or forceCarID with allowEmpty after it. For example
			// ...;1;-1;1;true; gives rounds 1, challengerFinishPos -1, multiplier 1 and allowEmpty
			// true.
			success &= SplitBy(cursor, ';', out currentField, out cursor);

			if (!System.Boolean.TryParse(currentField.Substring(0, currentField.Length - 1), out allowEmpty))
			{
				success &= int.TryParse(currentField.Substring(0, currentField.Length - 1), out challengerFinishPos);

				if (!System.Boolean.TryParse(currentField.Substring(0, currentField.Length - 1), out allowEmpty))
				{
					success &= SplitBy(cursor, ';', out currentField, out cursor);
					success &= float.TryParse(currentField.Substring(0, currentField.Length - 1), out configPlaceMultiplier);
				}

				success &= SplitBy(cursor, ';', out currentField, out cursor);

				if (!System.Boolean.TryParse(currentField.Substring(0, currentField.Length - 1), out allowEmpty))
				{
					success &= int.TryParse(currentField.Substring(0, currentField.Length - 1), out forceCarID);
					success &= SplitBy(cursor, ';', out currentField, out cursor);
					success &= System.Boolean.TryParse(currentField.Substring(0, currentField.Length - 1), out allowEmpty);
				}
			}

			success &= SplitBy(cursor, ';', out currentField, out cursor);
			success &= System.Boolean.TryParse(currentField.Substring(0, currentField.Length - 1), out allowBlock);

			success &= SplitBy(cursor, ';', out currentField, out cursor);
			success &= System.Boolean.TryParse(currentField.Substring(0, currentField.Length - 1), out allowSlipstream);

			success &= SplitBy(cursor, ';', out currentField, out cursor);
			success &= System.Boolean.TryParse(currentField.Substring(0, currentField.Length - 1), out allowCorner);

			success &= SplitBy(cursor, ';', out currentField, out cursor);
			success &= System.Boolean.TryParse(currentField.Substring(0, currentField.Length - 1), out allowPileup);

			success &= SplitBy(cursor, ';', out currentField, out cursor);
            success &= System.Boolean.TryParse(currentField.Substring(0, currentField.Length - 1), out noPits);

			// A missing or empty oneHitKill field deactivates the event and returns before the
			// failure handling, so no notification is deleted, no cup data is built and no prizes
			// are read.
			success &= SplitBy(cursor, ';', out currentField, out cursor);
			if (currentField.Length <= 1)
			{
				active = false;
				return;
			}

			success &= System.Boolean.TryParse(currentField.Substring(0, currentField.Length - 1), out oneHitKill);

			// Any earlier split or parse failure deactivates the event and, when an ID was given,
			// deletes the matching challenge result notification.
			if (!success)
			{
				if (!string.IsNullOrEmpty(facebookID))
				{
					rcObjectMgr.facebookManager.FacebookManager.DeleteChallengeResultNotification(facebookID);
				}
				active = false;
				return;
			}

			if (rounds > 1)
			{
				InitCupData();
			}

			// Prizes are read as type;details pairs until a type matches none of the four
			// keywords; running out of text ends the loop too, since an empty field matches
			// nothing. Types match by substring in the order soft, premium, driver, mechanic, and
			// details keep their trailing ';'.
			bool processingPrize = true;
			while (processingPrize)
			{
				string currentField1 = cursor.Substring(0, cursor.IndexOf(';') + 1);
				cursor = cursor.Substring(cursor.IndexOf(';') + 1, cursor.Length - currentField1.Length);
				string currentField2 = cursor.Substring(0, cursor.IndexOf(';') + 1);
				cursor = cursor.Substring(cursor.IndexOf(';') + 1, cursor.Length - currentField2.Length);

				if (currentField1.Contains("soft"))
				{
					Prize prize = new Prize();
					prize.prizeType = Prize.PrizeType.SoftCurrency;
					prize.prizeDetails = currentField2;
					prizes.Add(prize);
				}
				else if (currentField1.Contains("premium"))
				{
					Prize prize = new Prize();
					prize.prizeType = Prize.PrizeType.PremiumCurrency;
					prize.prizeDetails = currentField2;
					prizes.Add(prize);
				}
				else if (currentField1.Contains("driver"))
				{
					Prize prize = new Prize();
					prize.prizeType = Prize.PrizeType.Driver;
					prize.prizeDetails = currentField2;
					prizes.Add(prize);
				}
				else if (currentField1.Contains("mechanic"))
				{
					Prize prize = new Prize();
					prize.prizeType = Prize.PrizeType.Mechanic;
					prize.prizeDetails = currentField2;
					prizes.Add(prize);
				}
				else
				{
					processingPrize = false;
				}
			}
		}

		public string RaceDetails
		{
			get { return raceDetails; }

		}

		/// <summary>
		/// Stored in the shared player settings, so every SpecialEvent reads and writes the same
		/// counter.
		/// </summary>
		public int roundsCompleted
		{
			get { return rcObjectMgr.playerSettings.specialEventProgress; }
			set { rcObjectMgr.playerSettings.specialEventProgress = value; }
		}

		/// <summary>
		/// splitChar is ignored and the split is always on ';'. first keeps the ';'. first comes
		/// back as ";" alone, last comes back empty and false is returned when there is no ';' or
		/// the field is empty.
		/// </summary>
		private bool SplitBy(string main, char splitChar, out string first, out string last)
		{
			int i = main.IndexOf(';');
			if (i <= 0)
			{
				first = ";";
				last = string.Empty;
				return false;
			}
			first = main.Substring(0, i + 1);
			last = main.Substring(i+1, main.Length - first.Length);
			return true;
		}

		/// <summary>
		/// This writes the decoder's layout with active always true. challengerFinishPos is always
		/// written, and forceCarID is never written.
		/// </summary>
		public string ToFacebookString()
		{
			// Booleans are written as True or False, which bool.TryParse reads back because it
			// ignores case. Prizes and cup data are not written, so decoding this string gives an
			// event with no prizes that takes the middle layout of the block after rounds.
			return specialEventName + ";true;" +
					year + ";" +
					month + ";" +
					day + ";" +
					hour + ";" +
					minute + ";" +
					numberOfRacers + ";" +
					playerStartingPosition + ";" +
					passFinishPosition + ";" +
					laps + ";" +
					rounds + ";" +
					challengerFinishPos + ";" +
					(configPlaceMultiplier) + ";" +
					allowEmpty + ";" +
					allowBlock + ";" +
					allowSlipstream + ";" +
					allowCorner + ";" +
					allowPileup + ";" +
					noPits + ";" +
					oneHitKill + ";";
		}

		/// <summary>
		/// Builds an eight-team cup: index 0 holds the player's team name, and 1 to 7 become Team A
		/// to Team G. wintable holds seven results, each set to toBeRun at i-1 in the same loop.
		/// </summary>
		private void InitCupData()
		{
			teams = new string[8];
			teams[0] = rcObjectMgr.playerSettings.teamName;

			wintable = new RaceResults[7];

			for (int i = 1; i < 8; i++)
			{
				teams[i] = "Team " + (char)('A' + (i - 1));
				wintable[i-1] = RaceResults.toBeRun;
			}
		}

		public override string ToString()
		{
			string returnString = specialEventName + "\n";

			returnString += "\nRacers: " + numberOfRacers;
			returnString += "\nStart position: " + playerStartingPosition;
			returnString += "\nPass requirement: " + passFinishPosition;
			if (challengerFinishPos >= 0)
				returnString += "\nChallenger requirement: " + challengerFinishPos;

			returnString += "\nLaps: " + laps;
			returnString += "\n\nExtra:";
			if (noPits)
				returnString += "\n      No Pits";
			if (oneHitKill)
				returnString += "\n      One Hit Kill";
			// forceCarID defaults to -99, so a car is printed only when the decoder set one.
			if (forceCarID >= 0)
				returnString += "\n      Force car: " + forceCarID;
			returnString += "\n\nAllowed Modes:";
			if (allowEmpty)
				returnString += "\n      Empty";
			if (allowBlock)
				returnString += "\n      Block";
			if (allowSlipstream)
				returnString += "\n      Slipstream";
			if (allowCorner)
				returnString += "\n      Corner";
			if (allowPileup)
				returnString += "\n      Pileup";

			return returnString;
		}

		/// <summary>
		/// Block, corner overtake, pile-up and straight overtake are kept only when their allow
		/// flag is set and otherwise replaced by a random draw. Start, end, pit stop and none pass
		/// through, and any value not listed is replaced. Unlike the RaceEvent overload, none is
		/// kept even when allowEmpty is false.
		/// </summary>
		public rtmRaceUtils.LapEvents ReplaceBlockedEvents(rtmRaceUtils.LapEvents lapEvent)
		{
			switch (lapEvent)
			{
				case rtmRaceUtils.LapEvents.e_Block:
				{
					if (allowBlock)
					{
						return rtmRaceUtils.LapEvents.e_Block;
					}
					else
					{
						return RandomLapEventFromAllowed();
					}
				}
				case rtmRaceUtils.LapEvents.e_CornerOvertake:
				{
					if (allowCorner)
					{
						return rtmRaceUtils.LapEvents.e_CornerOvertake;
					}
					else
					{
						return RandomLapEventFromAllowed();
					}
				}
				case rtmRaceUtils.LapEvents.e_Crash:
				{
					// Always allow crashes when replaying races
					return rtmRaceUtils.LapEvents.e_Crash;
				}
				case rtmRaceUtils.LapEvents.e_End:
				{
					return rtmRaceUtils.LapEvents.e_End;
				}
				case rtmRaceUtils.LapEvents.e_None:
				{
					return rtmRaceUtils.LapEvents.e_None;
				}
				case rtmRaceUtils.LapEvents.e_PileUpAvoid:
				{
					if (allowPileup)
					{
						return rtmRaceUtils.LapEvents.e_PileUpAvoid;
					}
					else
					{
						return RandomLapEventFromAllowed();
					}
				}
				case rtmRaceUtils.LapEvents.e_PitStop:
				{
					return rtmRaceUtils.LapEvents.e_PitStop;
				}
				case rtmRaceUtils.LapEvents.e_Start:
				{
					return rtmRaceUtils.LapEvents.e_Start;
				}
				case rtmRaceUtils.LapEvents.e_StraightOvertake:
				{
					if (allowSlipstream)
					{
						return rtmRaceUtils.LapEvents.e_StraightOvertake;
					}
					else
					{
						return RandomLapEventFromAllowed();
					}
				}
				default:
				{
					return RandomLapEventFromAllowed();
				}
			}
		}

		/// <summary>
		/// With none of the four event flags set this returns e_None at once, whatever allowEmpty
		/// is; without it, the loop below could never return when allowEmpty is also false.
		/// </summary>
		rtmRaceUtils.LapEvents RandomLapEventFromAllowed()
		{
			if (!allowBlock && !allowCorner && !allowPileup && !allowSlipstream)
			{
				return rtmRaceUtils.LapEvents.e_None;
			}

			while (true)
			{
				// Thresholds are checked in the order 0.2, 0.4, 0.6, 0.8, so a low draw whose
				// event is off falls through to the next allowed one: with block off and corner
				// on, 0.1 gives a corner overtake. A draw that matches nothing gives e_None only
				// if allowEmpty is set, otherwise the loop draws again.
				float rand = Random.Range(0f, 1f);
				if (rand < 0.2f && allowBlock)
				{
					return rtmRaceUtils.LapEvents.e_Block;
				}
				else if (rand < 0.4f && allowCorner)
				{
					return rtmRaceUtils.LapEvents.e_CornerOvertake;
				}
				else if (rand < 0.6f && allowPileup)
				{
					return rtmRaceUtils.LapEvents.e_PileUpAvoid;
				}
				else if (rand < 0.8f && allowSlipstream)
				{
					return rtmRaceUtils.LapEvents.e_StraightOvertake;
				}
				else if (allowEmpty)
				{
					return rtmRaceUtils.LapEvents.e_None;
				}
			}
		}

		/// <summary>
		/// Same substitution for race-plan events, except that empty is also checked against
		/// allowEmpty and every other value is replaced.
		/// </summary>
		public rcRacePlan.RaceEvent ReplaceBlockedEvents(rcRacePlan.RaceEvent raceEvent)
		{
			switch (raceEvent)
			{
				case rcRacePlan.RaceEvent.block:
				{
					if (allowBlock)
					{
						return rcRacePlan.RaceEvent.block;
					}
					else
					{
						return RandomEventFromAllowed();
					}
				}
				case rcRacePlan.RaceEvent.cornerOvertake:
				{
					if (allowCorner)
					{
						return rcRacePlan.RaceEvent.cornerOvertake;
					}
					else
					{
						return RandomEventFromAllowed();
					}
				}
				case rcRacePlan.RaceEvent.pileUp:
				{
					if (allowPileup)
					{
						return rcRacePlan.RaceEvent.pileUp;
					}
					else
					{
						return RandomEventFromAllowed();
					}
				}
				case rcRacePlan.RaceEvent.straightOvertake:
				{
					if (allowSlipstream)
					{
						return rcRacePlan.RaceEvent.straightOvertake;
					}
					else
					{
						return RandomEventFromAllowed();
					}
				}
				case rcRacePlan.RaceEvent.empty:
				{
					if (allowEmpty)
					{
						return rcRacePlan.RaceEvent.empty;
					}
					else
					{
						return RandomEventFromAllowed();
					}
				}
				default:
				{
					return RandomEventFromAllowed();
				}
			}
		}

		rcRacePlan.RaceEvent RandomEventFromAllowed()
		{
			// Mirrors the lap version: empty when no event flag is set, otherwise repeated draws
			// over the same thresholds until one lands on an allowed event or, with allowEmpty, on
			// empty.
			if (!allowBlock && !allowCorner && !allowPileup && !allowSlipstream)
			{
				return rcRacePlan.RaceEvent.empty;
			}

			while (true)
			{
				float rand = Random.Range(0f, 1f);
				if (rand < 0.2f && allowBlock)
				{
					return rcRacePlan.RaceEvent.block;
				}
				else if (rand < 0.4f && allowCorner)
				{
					return rcRacePlan.RaceEvent.cornerOvertake;
				}
				else if (rand < 0.6f && allowPileup)
				{
					return rcRacePlan.RaceEvent.pileUp;
				}
				else if (rand < 0.8f && allowSlipstream)
				{
					return rcRacePlan.RaceEvent.straightOvertake;
				}
				else if (allowEmpty)
				{
					return rcRacePlan.RaceEvent.empty;
				}
			}
		}
	}

}
