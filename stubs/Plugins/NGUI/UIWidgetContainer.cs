// Stand-in for NGUI's UIWidgetContainer (headless): the common base of NGUI's widget-holding controls.
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}
