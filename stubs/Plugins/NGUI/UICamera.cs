// Stand-in for NGUI's UICamera (headless): marks the camera that would route touches to the UI; no input is read. A tap is simulated by
// sending "OnClick" to the tapped object (gameObject.SendMessage("OnClick")), as NGUI does.
using UnityEngine;

public class UICamera : MonoBehaviour
{
}
