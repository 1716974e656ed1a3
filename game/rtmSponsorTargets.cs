/*
 * Reads sponsor race targets from the "SponsorTargets" data table and answers questions about
 * them. rtmSponsorTargets.Load builds one rtmSponsorTarget per data row. Its lookups then filter
 * that list by id or by sponsor experience level, or pick a random entry. Each target turns its
 * limits into player-facing text, checks a finished racer against those limits, and maps its
 * expectation level to a reward from the game values. A crash or damage limit below zero switches
 * that check off, and a minimum position of "-1" switches the position check off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class rtmSponsorTarget
{

    public enum Properties
    {
        target_id,
        target_category,
        target_min_position,
        target_damage,
        target_overtake,
        
    }

    public int targetID { get; private set; }
    public int expectationLevel { get; private set; }
    public rtmTeamMember.ExperienceLevel sponsorExpectations { get; private set; }
    public string targetMinPosition { get; private set; }
    public int targetDamage { get; private set; }
    public int targetCrash { get; private set; }
    public int targetOvertake { get; private set; }
    public string targetDisplayStringKey { get; private set; }

    public void Load(rcGenericDataLoader.DataCluster data)
    {
        targetID = Convert.ToInt32(data.GetValueForKey("id", "0"));
        expectationLevel = Convert.ToInt32(data.GetValueForKey("expectationLevel", "0"));
        // Only the exact names Expert or Intermediate change the level. Any other value, including
        // Legend or a missing key, leaves the target at Rookie.
        string tExpectations = Convert.ToString(data.GetValueForKey("sponsorExpectation", "0").Trim());
        sponsorExpectations = rtmTeamMember.ExperienceLevel.Rookie;
        if (tExpectations.Equals(rtmTeamMember.ExperienceLevel.Expert.ToString("G")))
            sponsorExpectations = rtmTeamMember.ExperienceLevel.Expert;
        if (tExpectations.Equals(rtmTeamMember.ExperienceLevel.Intermediate.ToString("G")))
            sponsorExpectations = rtmTeamMember.ExperienceLevel.Intermediate;

        // Kept as text because it holds either a position number or a word such as "start", "none"
        // or "-1", which the methods below test for.
        targetMinPosition = Convert.ToString(data.GetValueForKey("minPosition", "0"));
        targetDamage = Convert.ToInt32(data.GetValueForKey("damage", "0"));
        targetCrash = Convert.ToInt32(data.GetValueForKey("crash", "0"));
        targetOvertake = Convert.ToInt32(data.GetValueForKey("overtake", "0"));
        targetDisplayStringKey = Convert.ToString(data.GetValueForKey("stringKey", "0"));
    }

    /// <summary>
    /// Adds ", " only when both parts are non-empty, so an empty part adds neither text nor a stray
    /// separator. For example, ("", "take no damage") gives "take no damage".
    /// </summary>
    private string appendDescription(string source, string desc)
    {
        if ((source.Length > 0) && (desc.Length > 0)) {
            source += ", ";
        }
        return source + desc;
    }

    /// <summary>
    /// Upper-cases only the first character; null or empty input gives an empty string.
    /// </summary>
    private string formatDescription(string source)
    {
        if ((source != null) && (source.Length > 0)) {
            string first = source[0].ToString().ToUpper();
            return first + source.Substring(1);
        }
        return string.Empty;
    }

    /// <summary>
    /// Builds the text from up to three parts. A limit below zero leaves its part empty, zero gives
    /// "no", and a positive value gives "less than". For example, minimum position "3", damage 0
    /// and crash -1 give "Finish before the 3 position, take no damage".
    /// </summary>
    public string GetTargetDescription()
    {
        string minPosPart = string.Empty;
        if (targetMinPosition == "start") {
            minPosPart += "finish before your starting position";
        } else {
            if (targetMinPosition != "none") {
                minPosPart = minPosPart + "finish before the " + targetMinPosition + " position";
            }
        }
        string damagePart = string.Empty;
        if (targetDamage == 0) {
            damagePart = "take no damage";
        }
        if (targetDamage > 0) {
            damagePart = "take less than " + targetDamage.ToString() + " damage";
        }
        string crashPart = string.Empty;
        if (targetCrash == 0) {
            crashPart = "take no crash";
        }
        if (targetCrash > 0) {
            crashPart = "take less than " + targetCrash.ToString() + " crash";
        }
        string description = string.Empty;
        description = appendDescription(description, minPosPart);
        description = appendDescription(description, damagePart);
        description = appendDescription(description, crashPart);
        description = formatDescription(description);
        return description;

    }

    public string GetTargetString()
    {
        // Stays 0 when the position text is not a number, such as "start".
        int _targetVar = 0;
        if (!targetMinPosition.Equals("-1")) {
            int.TryParse(targetMinPosition, out _targetVar);
        } else {
            // When the position check is off, a crash limit below 0 leaves the value at 0 whatever
            // the damage limit is. Otherwise the damage limit wins if it is at least 0, and the
            // crash limit is used only when it is not.
            if (targetCrash > -1) {
                _targetVar = targetCrash;
                if (targetDamage > -1) {
                    _targetVar = targetDamage;	
                }
            }
        }
        string _str = Localization.Get(targetDisplayStringKey.Trim());
        // Only strings with a placeholder are formatted, so text without one passes through
        // unchanged.
        if (_str.Contains("{")) {
            _str = string.Format(_str, _targetVar);
        }
        return _str;
    }

    /// <summary>
    /// Returns false at the first broken limit. For example, crash limit 2 with 3 crashes fails,
    /// and minimum position "4" fails at position 4 and passes at 3, since the current position
    /// must be below the number.
    /// </summary>
    public bool CheckSuccess(rcRTMRacer racer)
    {
        if ((targetCrash >= 0) && (racer.NumCrashes > targetCrash)) {
            return false;
        }
        // The damage limit is measured against NumCollisions, not a damage value.
        if ((targetDamage >= 0) && (racer.NumCollisions > targetDamage)) {
            return false;
        }
        if (!targetMinPosition.Equals("-1")) {
            if ((targetMinPosition.Equals("start")) && (racer.CurrentPosition >= racer.StartPosition)) {
                return false;
            }
            int _pos;
            // Words such as "start" or "none" fail the parse, so they add no numeric check here.
            if (int.TryParse(targetMinPosition, out _pos) && (racer.CurrentPosition >= _pos)) {
                return false;
            }	
        }
        return true;

    }

    /// <summary>
    /// Levels 1 to 10 map to reward indices 0 to 9, so level 4 reads entry 3; any other level earns
    /// 0.
    /// </summary>
    public int GetTargetReward()
    {
        if ((expectationLevel < 1) || (expectationLevel > 10)) {
            return 0;
        }
        return rtmGameData.Instance.gameValues.GetSponsorTargetReward(expectationLevel - 1);
    }

}


/// <summary>
/// Load must run before any lookup, since the list is only created there; calling it again replaces
/// the list.
/// </summary>
public class rtmSponsorTargets
{
    private List<rtmSponsorTarget> sponsorTargets;

    public rtmSponsorTargets()
    {

    }

    public void Load()
    {
        sponsorTargets = new List<rtmSponsorTarget>();
        DataManager dataMgr = DataManager.Instance();
        rcGenericDataLoader loader = dataMgr.GetDataForKey("SponsorTargets");
        foreach (var item in loader.DataLoaded) {
            rtmSponsorTarget target = new rtmSponsorTarget();
            target.Load(item);
            sponsorTargets.Add(target);
        }
    }

    /// <summary>
    /// Linear scan that returns the first target with the id, or null.
    /// </summary>
    public rtmSponsorTarget GetTarget(int id)
    {
        foreach (rtmSponsorTarget target in sponsorTargets) {
            if (target.targetID == id) {
                return target;
            }
        }
        return null;
    }

    public List<rtmSponsorTarget> GetAllTargetsForSponsor(rtmSponsor sponsor)
    {
        return GetAllTargetsForSponsor(sponsor.Experience);
    }

    public List<rtmSponsorTarget> GetAllTargetsForSponsor(rtmTeamMember.ExperienceLevel expectations)
    {
        // A new list on each call, empty when no target has the level.
        List<rtmSponsorTarget> returnList = new List<rtmSponsorTarget>();
        foreach (rtmSponsorTarget target in sponsorTargets) {
            if (target.sponsorExpectations == expectations) {
                returnList.Add(target);
            }
        }
        return returnList;
    }

    public rtmSponsorTarget GetRandomTargetForSponsor(rtmSponsor sponsor)
    {
        return GetRandomTargetForSponsor(sponsor.Experience);
    }

    /// <summary>
    /// Returns null when no target has the level.
    /// </summary>
    public rtmSponsorTarget GetRandomTargetForSponsor(rtmTeamMember.ExperienceLevel expectations)
    {
        List<rtmSponsorTarget> subSet = GetAllTargetsForSponsor(expectations);
        if (subSet.Count > 0) {
            // Range with int arguments excludes the upper bound. With 3 targets, indx is 1 to 3
            // and the element read is 0 to 2.
            int indx = UnityEngine.Random.Range(1, subSet.Count + 1);
            return subSet[indx - 1];
        }

        return null;
    }
}
