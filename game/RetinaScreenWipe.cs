/*
 * Tests a screen wiper on one sprite: a snaps it off the left edge by half its width, and s wipes
 * it back.
 */
using UnityEngine;

public class RetinaScreenWipe : MonoBehaviour 
{
    public rcScreenWiper m_ScreenWiper = null;
    public UISprite m_TestSprite = null;

    public Camera m_Camera = null;
    public UIRoot m_Root = null;

    private float m_spriteInitialPos = 0.0f;

	// Use this for initialization
	void Start () 
    {
        m_ScreenWiper.Initialise(m_Camera, m_Root);

        // Recorded after Initialise as the world x that the s key wipes back to, with 2.0 passed
        // as the last argument.
        m_spriteInitialPos = m_TestSprite.transform.position.x;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if(Input.GetKeyDown("a"))
        {
            m_ScreenWiper.MoveOffScreenImmediateH(m_TestSprite.gameObject, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Left, m_TestSprite.width / 2);
        }
        if (Input.GetKeyDown("s"))
        {
            m_ScreenWiper.WipeOnScreenHorizontal(m_TestSprite.gameObject, m_spriteInitialPos, 2.0f);
        }
	}
}
