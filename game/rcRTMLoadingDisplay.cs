/*
 * On Awake, finds the start screen and the not-supported screen in the children, hides both, then
 * shows and activates the start screen; both components must be present or Awake fails on a null
 * reference.
 */
using UnityEngine;

public class rcRTMLoadingDisplay : MonoBehaviour
{
    private rcRTMStartScreen m_startScreen;
    private rcRTMNotSupportedScreen m_notSupportedScreen;
    
    public rcRTMLoadingDisplay()
    {
    }

    private void Awake()
    {
        m_startScreen = gameObject.GetComponentInChildren<rcRTMStartScreen>();
        m_notSupportedScreen = gameObject.GetComponentInChildren<rcRTMNotSupportedScreen>();

        m_startScreen.gameObject.SetActive(false);
        m_notSupportedScreen.gameObject.SetActive(false);

        ActivateStartScreen();
    }

    /// <summary>
    /// Pairs with ActivateStartScreen, so disabling this object also deactivates the start screen.
    /// </summary>
    private void OnDisable()
    {
        m_startScreen.Deactivate();
    }

    private void ActivateStartScreen()
    {
        m_startScreen.gameObject.SetActive(true);
        m_startScreen.Activate();
    }

    private void ActivateNotSupportedScreen()
    {
        m_notSupportedScreen.gameObject.SetActive(true);
    }
}
