/*
 * Holds two debug flags and collision and trigger callbacks whose bodies take no action.
 */
using UnityEngine;

public class tcCollisionTester : MonoBehaviour 
{
    public bool DebugMe = false;
    public bool TestTrigger = false;

    void OnCollisionEnter(Collision collision)
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if(DebugMe && TestTrigger)
        {

        }
    }
}
