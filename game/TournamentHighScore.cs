/*
 * Holds a tournament result of ten race placings and a total score, and converts it to and from
 * one delimited string. The parsing constructor reads the string that FacebookString writes, so
 * both must keep the same field order: ten places separated by ';', then a segment whose number
 * follows a ':'. GetRaceScore and SetRaceScore map a TournamentData.TournamentTracks value to the
 * matching place field, and the read-only RaceNPlace properties expose the same fields. Until a
 * place or the score is set or parsed, each place is -1 and the score is 0.
 */
using System;
using UnityEngine;

public class TournamentHighScore
{
	/// <summary>
	/// Filled from the text after the ':' in the parsed string.
	/// </summary>
	public int score = 0;
	
	/// <summary>
	/// -1 marks a race with no recorded place; GetRaceScore also returns -1 for an unknown race, so
	/// callers cannot tell the two apart.
	/// </summary>
	private int race1Place = -1;
	private int race2Place = -1;
	private int race3Place = -1;
	private int race4Place = -1;
	private int race5Place = -1;
	private int race6Place = -1;
	private int race7Place = -1;
	private int race8Place = -1;
	private int race9Place = -1;
	private int race10Place = -1;
	
	public int Race1Place{ get { return race1Place; } }
	public int Race2Place{ get { return race2Place; } }
	public int Race3Place{ get { return race3Place; } }
	public int Race4Place{ get { return race4Place; } }
	public int Race5Place{ get { return race5Place; } }
	public int Race6Place{ get { return race6Place; } }
	public int Race7Place{ get { return race7Place; } }
	public int Race8Place{ get { return race8Place; } }
	public int Race9Place{ get { return race9Place; } }
	public int Race10Place{ get { return race10Place; } }
	
	public TournamentHighScore(string _facebookString) {
		// Parsing runs only when a ';' sits at index 1 or later. A null or empty string, one with
		// no ';', or one whose first field is empty leaves every place at -1 and the score at 0.
		if (!string.IsNullOrEmpty(_facebookString) && _facebookString.IndexOf(';') > 0) {
			int index = 0;
			string remainingString = string.Empty;
			
			string race1Result = string.Empty;
			string race2Result = string.Empty;
			string race3Result = string.Empty;
			string race4Result = string.Empty;
			string race5Result = string.Empty;
			string race6Result = string.Empty;
			string race7Result = string.Empty;
			string race8Result = string.Empty;
			string race9Result = string.Empty;
			string race10Result = string.Empty;
			
			bool success = true;
			
			if (!string.IsNullOrEmpty(_facebookString)) {
				// Each of the ten steps below takes the text before the next ';' as one race field
				// and keeps what follows it. For "3;1;..." the first step yields "3" and leaves
				// "1;...". The repeated emptiness checks test the whole input, which the outer
				// guard has already found non-empty.
				index = _facebookString.IndexOf(';');
				race1Result = _facebookString.Substring(0, index);
				remainingString = _facebookString.Substring(index+1,
					(_facebookString.Length-index-1));
			} else {
				success = false;
			}
			
			if (!string.IsNullOrEmpty(_facebookString)) {
				index = remainingString.IndexOf(';');
				race2Result = remainingString.Substring(0, index);
				remainingString = remainingString.Substring(index+1,
					(remainingString.Length-index-1));
			} else {
				success = false;
			}
			
			if (!string.IsNullOrEmpty(_facebookString)) {
				index = remainingString.IndexOf(';');
				race3Result = remainingString.Substring(0, index);
				remainingString = remainingString.Substring(index+1,
					(remainingString.Length-index-1));
			} else {
				success = false;
			}
			
			if (!string.IsNullOrEmpty(_facebookString)) {
				index = remainingString.IndexOf(';');
				race4Result = remainingString.Substring(0, index);
				remainingString = remainingString.Substring(index+1,
					(remainingString.Length-index-1));
			} else {
				success = false;
			}
			
			if (!string.IsNullOrEmpty(_facebookString)) {
				index = remainingString.IndexOf(';');
				race5Result = remainingString.Substring(0, index);
				remainingString = remainingString.Substring(index+1,
					(remainingString.Length-index-1));
			} else {
				success = false;
			}
			
			if (!string.IsNullOrEmpty(_facebookString)) {
				index = remainingString.IndexOf(';');
				race6Result = remainingString.Substring(0, index);
				remainingString = remainingString.Substring(index+1,
					(remainingString.Length-index-1));
			} else {
				success = false;
			}
			
			if (!string.IsNullOrEmpty(_facebookString)) {
				index = remainingString.IndexOf(';');
				race7Result = remainingString.Substring(0, index);
				remainingString = remainingString.Substring(index+1,
					(remainingString.Length-index-1));
			} else {
				success = false;
			}
			
			if (!string.IsNullOrEmpty(_facebookString)) {
				index = remainingString.IndexOf(';');
				race8Result = remainingString.Substring(0, index);
				remainingString = remainingString.Substring(index+1,
					(remainingString.Length-index-1));
			} else {
				success = false;
			}
			
			if (!string.IsNullOrEmpty(_facebookString)) {
				index = remainingString.IndexOf(';');
				race9Result = remainingString.Substring(0, index);
				remainingString = remainingString.Substring(index+1,
					(remainingString.Length-index-1));
			} else {
				success = false;
			}
			
			if (!string.IsNullOrEmpty(_facebookString)) {
				index = remainingString.IndexOf(';');
				race10Result = remainingString.Substring(0, index);
				remainingString = remainingString.Substring(index+1,
					(remainingString.Length-index-1));
			} else {
				success = false;
			}
			
			// After ten fields, the remainder is the score segment. For
			// "1;2;3;4;5;6;7;8;9;10;p:250" the remainder is "p:250", the ':' is at index 1, and
			// Substring(2, 3) gives "250". With no ':', IndexOf returns -1 and the whole remainder
			// is taken.
			index = remainingString.IndexOf(':');
			string score = remainingString.Substring(index+1,
				(remainingString.Length-index-1));
			
			// When the text is not a number, int.TryParse writes 0 to its out field. A malformed
			// field therefore replaces the -1 default with 0 rather than leaving it unset.
			success &= int.TryParse(race1Result, out race1Place);
			success &= int.TryParse(race2Result, out race2Place);
			success &= int.TryParse(race3Result, out race3Place);
			success &= int.TryParse(race4Result, out race4Place);
			success &= int.TryParse(race5Result, out race5Place);
			success &= int.TryParse(race6Result, out race6Place);
			success &= int.TryParse(race7Result, out race7Place);
			success &= int.TryParse(race8Result, out race8Place);
			success &= int.TryParse(race9Result, out race9Place);
			success &= int.TryParse(race10Result, out race10Place);
			success &= int.TryParse(score, out this.score);
		}
	}
	
	/// <summary>
	/// Creates an empty result, with every place at -1 and the score at 0.
	/// </summary>
	public TournamentHighScore() {}
	
	/// <summary>
	/// The race is the int value of a TournamentData.TournamentTracks member. Any other value
	/// returns -1.
	/// </summary>
	public int GetRaceScore(int race) {
		switch(race) {
		case (int)TournamentData.TournamentTracks.Race1:
			return race1Place;
		case (int)TournamentData.TournamentTracks.Race2:
			return race2Place;
		case (int)TournamentData.TournamentTracks.Race3:
			return race3Place;
		case (int)TournamentData.TournamentTracks.Race4:
			return race4Place;
		case (int)TournamentData.TournamentTracks.Race5:
			return race5Place;
		case (int)TournamentData.TournamentTracks.Race6:
			return race6Place;
		case (int)TournamentData.TournamentTracks.Race7:
			return race7Place;
		case (int)TournamentData.TournamentTracks.Race8:
			return race8Place;
		case (int)TournamentData.TournamentTracks.Race9:
			return race9Place;
		case (int)TournamentData.TournamentTracks.Race10:
			return race10Place;
		}
		return -1;
	}
	
	/// <summary>
	/// Stores a place for a race given as a TournamentTracks int value. A value that matches no
	/// case changes nothing.
	/// </summary>
	public void SetRaceScore(int race, int place) {
		switch(race) {
		case (int)TournamentData.TournamentTracks.Race1:
			race1Place = place;
			break;
		case (int)TournamentData.TournamentTracks.Race2:
			race2Place = place;
			break;
		case (int)TournamentData.TournamentTracks.Race3:
			race3Place = place;
			break;
		case (int)TournamentData.TournamentTracks.Race4:
			race4Place = place;
			break;
		case (int)TournamentData.TournamentTracks.Race5:
			race5Place = place;
			break;
		case (int)TournamentData.TournamentTracks.Race6:
			race6Place = place;
			break;
		case (int)TournamentData.TournamentTracks.Race7:
			race7Place = place;
			break;
		case (int)TournamentData.TournamentTracks.Race8:
			race8Place = place;
			break;
		case (int)TournamentData.TournamentTracks.Race9:
			race9Place = place;
			break;
		case (int)TournamentData.TournamentTracks.Race10:
			race10Place = place;
			break;
		}
	}
	
	/// <summary>
	/// Writes the format that the parsing constructor reads. An empty result gives ten "-1;" fields
	/// followed by "p:0". That string parses back to the same values, because the first field "-1"
	/// is non-empty and negative numbers parse.
	/// </summary>
	public string FacebookString() {
		return (race1Place + ";" + race2Place + ";" + race3Place + ";" + race4Place + ";"
			+ race5Place + ";" + race6Place + ";" + race7Place + ";" + race8Place + ";"
			+ race9Place + ";" + race10Place + ";p:" + score);
	}
}
