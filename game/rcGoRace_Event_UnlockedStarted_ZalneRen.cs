/*
 * Holds an enter-button reference for a started ZalneRen event, and its Start and Update do
 * nothing.
 */
using UnityEngine;

public class rcGoRace_Event_UnlockedStarted_ZalneRen : rcGoRace_BaseSetter_Main 
{
    public GameObject m_enterButton;
	
	void Start () 
    {
	
	}
	void Update () 
    {
	
	}
}
