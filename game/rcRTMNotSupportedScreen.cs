/*
 * Marker component that rcRTMLoadingDisplay finds among its children and hides.
 */
using UnityEngine;

public class rcRTMNotSupportedScreen : MonoBehaviour
{
}
