/*
 * Common state for main carousel entries, adding an enter button reference.
 */
using UnityEngine;

public class rcGoRace_CommonState_Main : rcGoRace_BaseCommonState
{
    public GameObject		m_EnterButton;
}
