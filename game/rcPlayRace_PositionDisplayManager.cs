/*
 * Declares a class with no members, state or behaviour of its own.
 */
using UnityEngine;

public class rcPlayRace_PositionDisplayManager
{
}
