using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gathers the race screen's rcPlayRace_RacePlanLists (set in m_RacePlanLists, or else found among
/// the children) and hands out the plans of one type.
/// </summary>
public class rcPlayRace_RacePlanManager : MonoBehaviour
{
	public rcPlayRace_RacePlanList[] m_RacePlanLists;

	/// <summary>
	/// Every plan of the lists of type zType, in list order. The list returned is a new one, so the
	/// caller may reorder it.
	/// </summary>
	public List<rcRacePlan> GetRacePlans(rcPlayRace_RacePlanList.RacePlansType zType)
	{
		if (m_RacePlanLists == null || m_RacePlanLists.Length == 0)
		{
			m_RacePlanLists = GetComponentsInChildren<rcPlayRace_RacePlanList>(true);
		}

		List<rcRacePlan> plans = new List<rcRacePlan>();
		foreach (rcPlayRace_RacePlanList list in m_RacePlanLists)
		{
			if (list != null && list.racePlansType == zType && list.racePlans != null)
			{
				plans.AddRange(list.racePlans);
			}
		}

		if (plans.Count == 0)
		{
			Debug.LogWarning("rcPlayRace_RacePlanManager: no race plans of type " + zType);
		}
		return plans;
	}
}
