/*
 * Declares a config type deriving from rcMicroGameConfig without adding members.
 */
using UnityEngine;

public class rcMicroGameConfig_StartingGrid : rcMicroGameConfig
{
}
