/*
 * Fills one leaderboard row with position, time and name, colours it white for the player or light
 * blue otherwise, and can sweep a flare across the name label. Setup must come before
 * AnimateFlare, since it stores the camera used to map the label between world and screen space.
 */
using UnityEngine;

public class rcPileupLeaderboardElement : MonoBehaviour
{
    public UILabel m_PosLabel;
    public UILabel m_TimeLabel;
    public UILabel m_NameLabel;
    public rcRTMFlare m_Flare;

    private Color m_playerColour = Color.white;
    private Color m_friendColour = new Color(94.0f / 255.0f, 226.0f / 255.0f, 253.0f / 255.0f);

    private Camera m_commonCamera;

    public void Setup(int zPos,float zTime, string zName, bool zIsPlayer,Camera zCommonCamera)
    {
        m_PosLabel.text = zPos.ToString();

        // A time of zero or less hides the time label instead of showing 0.00.
        if(zTime > 0.0f)
        {
            m_TimeLabel.gameObject.SetActive(true);
            m_TimeLabel.text = zTime.ToString("0.00");
        }
        else
            m_TimeLabel.gameObject.SetActive(false);

        m_NameLabel.text = zName;
        setColours(zIsPlayer);

        m_commonCamera = zCommonCamera;
        
    }

    private void setColours(bool zIsPlayer)
    {
        m_PosLabel.color = (zIsPlayer ? m_playerColour : m_friendColour);
        m_TimeLabel.color = (zIsPlayer ? m_playerColour : m_friendColour);
        m_NameLabel.color = (zIsPlayer ? m_playerColour : m_friendColour);
    }

    public void AnimateFlare()
    {
        // The flare runs from the name label's screen position to a point one label width to the
        // right, both converted back to world points, over 0.45.
        Vector3 start_pos = m_commonCamera.WorldToScreenPoint(m_NameLabel.transform.position);
        Vector3 end_pos = start_pos + new Vector3(m_NameLabel.width,0.0f,0.0f);

        Vector3 zStart = m_commonCamera.ScreenToWorldPoint(start_pos);
        Vector3 zEnd = m_commonCamera.ScreenToWorldPoint(end_pos);

        m_Flare.AnimateFlare(zStart, zEnd, 0.45f);
    }

    public void ToggleDisplay(bool status)
    {
        m_PosLabel.enabled = status;
        m_TimeLabel.enabled = status;
        m_NameLabel.enabled = status;
        m_Flare.enabled = status;
        transform.Find("Background").GetComponent<UISprite>().enabled = status;
    }
}
