/*
 * Holds a list of race plans tagged with one category; the list is serialized but hidden from the
 * Inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class rcPlayRace_RacePlanList : MonoBehaviour {
	public enum RacePlansType
	{
		StandardChampionship = 0,
		Tutorial,
		PrePileUpChampionship,
		Endurance,
		ZalneRen,
		MAX
	};
	public RacePlansType racePlansType;
	
	[HideInInspector]public List<rcRacePlan> racePlans;
}
