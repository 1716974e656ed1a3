/*
 * Shows the car pictures and manufacturer logo for a championship that has not been started. The
 * awake pass picks the two-car or three-car layout from the championship's car count and hides the
 * other. It also tints and caches that layout's textures and sets the localised start label. The
 * later pass fills those textures from m_carTextures and sizes the logo, so it relies on the awake
 * pass having run first. The state overrides only defer to the base class.
 */
using UnityEngine;


public class rcGoRace_UnlockedNotStarted_MEvent : rcGoRace_BaseSetter_MEvent
{
    public GameObject m_TwoCarSetup;
    public GameObject m_ThreeCarSetup;

    public UISprite m_ManufacturerLogoSprite;

    public UILabel m_StartLabel;


    private UITexture m_twoCar_LeftTex;
    private UITexture m_twoCar_RightTex;

    private UITexture m_threeCar_LeftTex;
    private UITexture m_threeCar_CentreTex;
    private UITexture m_threeCar_RightTex;

    private bool m_isTwoCarChamp;
    private string m_localisedStart;


    protected override void initialise(bool zDoAwake)
    {
        base.initialise(zDoAwake);

        if (zDoAwake)
        {
            rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(ChampionshipID);
            if (champ == null)
            {
                // Leaving here skips the layout choice and the start label, so both layouts stay
                // active and the texture fields stay unset.
                return;
            }


            m_isTwoCarChamp = champ.ChampionshipCars.Count == 2;

            if (m_isTwoCarChamp)
            {
                m_twoCar_LeftTex = m_TwoCarSetup.transform.Find("tex_CarLeft").GetComponent<UITexture>();
                m_twoCar_LeftTex.color = m_primaryColour;

                m_twoCar_RightTex = m_TwoCarSetup.transform.Find("tex_CarRight").GetComponent<UITexture>();
                m_twoCar_RightTex.color = m_primaryColour;


                m_ThreeCarSetup.SetActive(false);
            }
            else
            {
                m_threeCar_LeftTex = m_ThreeCarSetup.transform.Find("tex_CarLeft").GetComponent<UITexture>();
                m_threeCar_LeftTex.color = m_primaryColour;

                m_threeCar_CentreTex = m_ThreeCarSetup.transform.Find("tex_CarCentre").GetComponent<UITexture>();
                m_threeCar_CentreTex.color = m_primaryColour;

                m_threeCar_RightTex = m_ThreeCarSetup.transform.Find("tex_CarRight").GetComponent<UITexture>();
                m_threeCar_RightTex.color = m_primaryColour;


                m_TwoCarSetup.SetActive(false);
            }




            m_localisedStart = Localization.Get( "TITLE_START" );

            m_StartLabel.text = m_localisedStart;
        }
        else
        {
            // Without textures the images are left as they are; the logo is still refreshed below.
            if (m_carTextures != null)
            {
                if (m_isTwoCarChamp)
                {
                    m_twoCar_LeftTex.mainTexture = m_carTextures[0];
                    m_twoCar_RightTex.mainTexture = m_carTextures[1];
                }
                else
                {
                    // Textures are taken in left, centre, right order, so m_carTextures needs at
                    // least three entries here.
                    m_threeCar_LeftTex.mainTexture = m_carTextures[0];
                    m_threeCar_CentreTex.mainTexture = m_carTextures[1];
                    m_threeCar_RightTex.mainTexture = m_carTextures[2];
                }
            }

            UISpriteData spriteData = m_ManufacturerLogoSprite.atlas.GetSprite(manufacSprite);
            m_ManufacturerLogoSprite.spriteName = manufacSprite;
            // HD assets draw the sprite at half the atlas size, so a width of 200 becomes 100.
            m_ManufacturerLogoSprite.width = rcQualityController.UseHDAssets ? spriteData.width / 2 : spriteData.width;
            m_ManufacturerLogoSprite.height = rcQualityController.UseHDAssets ? spriteData.height / 2 : spriteData.height;
        }
    }


    protected override void setEnabledState()
    {
        base.setEnabledState();
    }


    protected override void setDisabledState()
    {
        base.setDisabledState();
    }
}
