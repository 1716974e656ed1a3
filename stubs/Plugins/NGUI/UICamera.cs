// Stand-in for NGUI's UICamera (headless): marks the camera that would route touches to the UI; no input is read, so nothing is tapped.
using UnityEngine;

public class UICamera : MonoBehaviour
{
}
