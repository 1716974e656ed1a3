/*
 * Holds inspector-set arrays of effect objects, one array for each wheel.
 */
using UnityEngine;

public class rcParticleSystemConfig : MonoBehaviour
{
    public GameObject[] FrontWheelL;
    public GameObject[] FrontWheelR;
    public GameObject[] RearWheelL;
    public GameObject[] RearWheelR;
}
