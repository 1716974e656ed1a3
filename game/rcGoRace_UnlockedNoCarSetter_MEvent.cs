/*
 * Fills in a championship panel for a player who lacks the cars. The awake pass, initialise(true),
 * reads how many cars the championship has, keeps either the two-car or the three-car layout and
 * hides the other. It also caches that layout's car textures and builds a TickBox under each. The
 * later pass, initialise(false), relies on those cached fields: it assigns m_carTextures in order,
 * ticks each car whose carID is in the user's garage, and sizes the manufacturer logo. The enabled
 * and disabled overrides only defer to the base class.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class rcGoRace_UnlockedNoCarSetter_MEvent : rcGoRace_BaseSetter_MEvent
{
    public GameObject m_TwoCarSetup;
    public GameObject m_ThreeCarSetup;

    public UISprite m_ManufacturerLogoSprite;

    public UILabel m_BuyCarsLabel;


    private UITexture m_twoCar_LeftTex;
    private UITexture m_twoCar_RightTex;

    private TickBox m_twoCar_LeftTickBox;
    private TickBox m_twoCar_RightTickBox;

    private UITexture m_threeCar_LeftTex;
    private UITexture m_threeCar_CentreTex;
    private UITexture m_threeCar_RightTex;

    private TickBox m_threeCar_LeftTickBox;
    private TickBox m_threeCar_CentreTickBox;
    private TickBox m_threeCar_RightTickBox;

    /// <summary>
    /// Set only in the awake pass; any car count other than 2 selects the three-car layout, which
    /// reads three textures later.
    /// </summary>
    private bool m_isTwoCarChamp;

    private string m_localisedBuyCars;


    protected override void initialise(bool zDoAwake)
    {
        base.initialise(zDoAwake);

        if (zDoAwake)
        {
            rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(ChampionshipID);
            if (champ == null)
            {
                return;
            }


            // Example: a championship with 3 cars gives false, so the three-car branch runs and
            // indices 0 to 2 are used on the later pass.
            m_isTwoCarChamp = champ.ChampionshipCars.Count == 2;

            if (m_isTwoCarChamp)
            {
                m_twoCar_LeftTex = m_TwoCarSetup.transform.Find("tex_CarLeft").GetComponent<UITexture>();
                m_twoCar_LeftTex.color = m_primaryColour;

                m_twoCar_RightTex = m_TwoCarSetup.transform.Find("tex_CarRight").GetComponent<UITexture>();
                m_twoCar_RightTex.color = m_primaryColour;

                // Each tick box starts unticked; its real state is set on the later pass from the
                // garage contents.
                m_twoCar_LeftTickBox = new TickBox(m_twoCar_LeftTex.transform, false, m_primaryColour);
                m_twoCar_RightTickBox = new TickBox(m_twoCar_RightTex.transform, false, m_primaryColour);

                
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

                m_threeCar_LeftTickBox = new TickBox(m_threeCar_LeftTex.transform, false, m_primaryColour);
                m_threeCar_CentreTickBox = new TickBox(m_threeCar_CentreTex.transform, false, m_primaryColour);
                m_threeCar_RightTickBox = new TickBox(m_threeCar_RightTex.transform, false, m_primaryColour);


                m_TwoCarSetup.SetActive(false);
            }




            m_localisedBuyCars = Localization.Get( "TITLE_BUY_CARS" );
            m_BuyCarsLabel.text = m_localisedBuyCars;
        }
        else
        {
            // With no textures, the images and tick boxes keep their previous state; the logo is
            // still updated below.
            if (m_carTextures != null)
            {
                List<int> usergarage = rcObjectMgr.playerSettings.userGarage;

                if (m_isTwoCarChamp)
                {
                    m_twoCar_LeftTex.mainTexture = m_carTextures[0];
                    m_twoCar_RightTex.mainTexture = m_carTextures[1];

                    // Texture index and car index match, so the tick under the left image refers
                    // to the same car as its picture.
                    m_twoCar_LeftTickBox.SetTick(usergarage.Contains(Championship.ChampionshipCars[0].carID));
                    m_twoCar_RightTickBox.SetTick(usergarage.Contains(Championship.ChampionshipCars[1].carID));
                }
                else
                {
                    m_threeCar_LeftTex.mainTexture = m_carTextures[0];
                    m_threeCar_CentreTex.mainTexture = m_carTextures[1];
                    m_threeCar_RightTex.mainTexture = m_carTextures[2];

                    m_threeCar_LeftTickBox.SetTick(usergarage.Contains(Championship.ChampionshipCars[0].carID));
                    m_threeCar_CentreTickBox.SetTick(usergarage.Contains(Championship.ChampionshipCars[1].carID));
                    m_threeCar_RightTickBox.SetTick(usergarage.Contains(Championship.ChampionshipCars[2].carID));
                }
            }

            UISpriteData spriteData = m_ManufacturerLogoSprite.atlas.GetSprite(manufacSprite);
            m_ManufacturerLogoSprite.spriteName = manufacSprite;
            // With HD assets the atlas sprite is drawn at half its stored size, so 200 x 120
            // becomes 100 x 60; integer division drops odd halves, so 201 becomes 100.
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


    /// <summary>
    /// Pairs an on sprite and an off sprite found under a car image, both tinted with the given
    /// colour; SetTick keeps exactly one of them active.
    /// </summary>
    private class TickBox
    {
        public UISprite m_TickBoxOn;
        public UISprite m_TickBoxOff;


        public TickBox(Transform zParentTransform, bool zTicked, Color zColour)
        {
            m_TickBoxOn = zParentTransform.Find("spr_tickBoxOn").GetComponent<UISprite>();
            m_TickBoxOn.color = zColour;

            m_TickBoxOff = zParentTransform.Find("spr_tickBoxOff").GetComponent<UISprite>();
            m_TickBoxOff.color = zColour;

            SetTick(zTicked);
        }


        public void SetTick(bool zTicked)
        {
            m_TickBoxOn.gameObject.SetActive(zTicked);
            m_TickBoxOff.gameObject.SetActive(!zTicked);
        }
    }
}
