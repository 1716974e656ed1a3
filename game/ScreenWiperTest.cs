/*
 * Drives a screen wiper found on the same object, wiping the target up or down off screen over
 * time or snapping it left or right off screen at once.
 */
using UnityEngine;

public class ScreenWiperTest : MonoBehaviour 
{
    public GameObject m_GOToMove = null;
    public Camera m_Camera = null;
    public UIRoot m_UIRoot = null;

    private rcScreenWiper m_screenWiper = null;

	void Start () 
    {
        // The wiper must sit on this GameObject and is initialised here, before any key press in
        // Update can use it.
        m_screenWiper = GetComponent<rcScreenWiper>();
        m_screenWiper.Initialise(m_Camera, m_UIRoot);
	}
	
	// Update is called once per frame
	void Update () 
    {
        if(Input.GetKeyDown("w"))
        {
            // Every offset is half the target's UISprite height, so the target needs a UISprite;
            // height is an int, so odd sizes round down, e.g. 101 gives 50.
            m_screenWiper.WipeOffScreenVertical(
                m_GOToMove, 
                3.0f, 0.0f, 0.0f, rcScreenWiper.ScreenSide.Top, rcScreenWiper.AnchorType.Centre, m_GOToMove.GetComponent<UISprite>().height / 2);
        }
        if(Input.GetKeyDown("s"))
        {
            m_screenWiper.WipeOffScreenVertical(
                m_GOToMove, 
                3.0f, 0.0f, 0.0f, rcScreenWiper.ScreenSide.Bottom, rcScreenWiper.AnchorType.Centre, m_GOToMove.GetComponent<UISprite>().height / 2);
        }

        if (Input.GetKeyDown("q"))
        {
            m_screenWiper.MoveOffScreenImmediateH(
                m_GOToMove, 
                rcScreenWiper.AnchorType.Centre, 
                rcScreenWiper.ScreenSide.Left, 
                m_GOToMove.GetComponent<UISprite>().height / 2);
        }
        if(Input.GetKeyDown("a"))
        {
            m_screenWiper.MoveOffScreenImmediateH(
                m_GOToMove, 
                rcScreenWiper.AnchorType.Centre, 
                rcScreenWiper.ScreenSide.Right, 
                m_GOToMove.GetComponent<UISprite>().height / 2);
        }
	}
}
