/*
 * Component whose per-frame update is empty, so it does nothing.
 */
using UnityEngine;

public class rangeDemo : MonoBehaviour 
{
    void Update()
    {
    }
}
