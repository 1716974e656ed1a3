/*
 * Declares no members, so all behaviour comes from rcGoRace_BaseCommonState.
 */
using UnityEngine;

public class rcGoRace_CommonState : rcGoRace_BaseCommonState
{
	
}
