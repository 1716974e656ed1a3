using UnityEngine;

/// <summary>
/// Pit-stop timing, scaled by championship and by staff level.
/// </summary>
public class rcPitStopData : MonoBehaviour
{
    [System.Serializable]
    public struct ChampFinishTimes
    {
        public float[] ThresholdTimes;
    }

    public ChampFinishTimes[] m_ChampFinishTimes;

    public float[] m_AutoCompleteTimes;

    // Number of seconds it takes a car to enter (driver skill affects this )
    public float m_MinCarEnterTime;
    public float m_MaxCarEnterTime;

    // Number of seconds it takes to change one tyre (mechanic skill affects this )
    public float m_MinTyreReplaceTime;
    public float m_MaxTyreReplaceTime;

    // Number of seconds it takes to change fuel tank (mechanic skill affects this )
    float m_fuelAdjustmentValue = 0.3f; //Extra adjustment time marginally faster than tyres when mechanics are at full level

    const int c_minStaffLevel = 1;
    const int c_MaxStaffLevel = 10;

    public float[] GetThresholdTimes()
    {
        if (rtmGameData.Instance.ActiveChampionship.ChampionshipID > m_ChampFinishTimes.Length - 1)
        {
        }
        // m_ChampFinishTimes needs an entry for every ChampionshipID in use.
        return m_ChampFinishTimes[rtmGameData.Instance.ActiveChampionship.ChampionshipID].ThresholdTimes;
    }

    public float GetAutocmpleteTime()
    {
        if (rtmGameData.Instance.ActiveChampionship.ChampionshipID > m_ChampFinishTimes.Length - 1)
        {
        }
        // m_AutoCompleteTimes is indexed by the same ID, so it needs as many entries.
        return m_AutoCompleteTimes[rtmGameData.Instance.ActiveChampionship.ChampionshipID];
    }

    public float GetCarEnterTime()
    {
        int level = Mathf.Clamp(rtmGameData.Instance.user.userTeam.Driver.GetActiveLevel(), c_minStaffLevel, c_MaxStaffLevel);
        // Level is clamped to 1..10, so t runs 0.1..1 and level 10 gives m_MinCarEnterTime.
        return Mathf.Lerp(m_MaxCarEnterTime, m_MinCarEnterTime, level / (float)c_MaxStaffLevel);
    }

    public float GetTyreReplaceTime()
    {
        float mechanicLevel = Mathf.Clamp(rtmGameData.Instance.user.userTeam.Mechanic.GetActiveLevel(), c_minStaffLevel, c_MaxStaffLevel);
        float level = mechanicLevel / c_MaxStaffLevel;
        // Reversed lerp: level 10 gives m_MinTyreReplaceTime exactly.
        return Mathf.Lerp(m_MaxTyreReplaceTime, m_MinTyreReplaceTime, level);
    }

    public float GetFuelReplaceTime()
    {
        float mechanicLevel = Mathf.Clamp(rtmGameData.Instance.user.userTeam.Mechanic.GetActiveLevel(), c_minStaffLevel, c_MaxStaffLevel);
        float level = mechanicLevel / c_MaxStaffLevel;
        // Level 10 gives max minus 0.3; e.g. min 2, max 4 gives 3.7.
        return Mathf.Lerp(m_MinTyreReplaceTime, m_MaxTyreReplaceTime - m_fuelAdjustmentValue, level);
    }

}
