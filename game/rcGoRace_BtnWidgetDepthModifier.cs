/*
 * Holds depth and enable settings for a button's UIWidget.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class rcGoRace_BtnWidgetDepthModifier : MonoBehaviour {

    public int m_DepthModifier;
    public bool m_DisableOnInactive;
    public bool m_DoNotAffectEnable;
}
