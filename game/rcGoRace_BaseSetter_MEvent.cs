/*
 * Loads a three-quarter-view car texture for each car in this setter's championship, and resolves
 * the manufacturer logo name of its first car and of the first car in the next championship.
 * ReleaseTextures hands the textures back to the texture manager using the same car list, so the
 * two calls must pair. m_textureLoadCount gates both, so a repeated load or release does nothing.
 * The enabled and disabled states write the championship name into the title labels before
 * deferring to the base class.
 */
using UnityEngine;
using System.Collections.Generic;

public class rcGoRace_BaseSetter_MEvent : rcGoRace_BaseCarouselUISetter
{
    protected Texture2D[] m_carTextures
    {
        get;
        private set;
    }

    protected string manufacSprite
    {
        get;
        private set;
    }

    protected string nextManufacSprite
    {
        get;
        private set;
    }

    private rtmCar[] m_loadedCars;

    /// <summary>
    /// Load guard: LoadTextures runs only at 0 and raises it to 1, and ReleaseTextures runs only at
    /// 1 and lowers it back to 0. A second load without a release, or a release without a load,
    /// leaves everything unchanged.
    /// </summary>
    protected int m_textureLoadCount;

    public override void LoadTextures()
    {
        if (m_textureLoadCount == 0)
        {
            m_loadedCars = getSelectedCars();
            if (m_loadedCars != null)
            {
                m_carTextures = new Texture2D[m_loadedCars.Length];
                for (int i = 0; i < m_carTextures.Length; i++)
                {
                    // Textures are index-aligned with m_loadedCars, so ReleaseTextures can release
                    // and clear both arrays with the same index.
                    m_carTextures[i] = rcRTMCarTextureManager.Instance.AcquireTextureForView(rcVehicleFactory.GetCarModel(m_loadedCars[i]), rcRTMCarTextureManager.CarView.ThreeQuarters);
                }
            }

            manufacSprite = rtmCar.GetManufacturerLogoName(m_loadedCars[0].manufacturer);

            // The last championship before MAX_CHAMPIONSHIPS has no successor, so its next logo is null.
            if ((int)ChampionshipID + 1 < (int)rtmChampionships.Championship.MAX_CHAMPIONSHIPS)
            {
                // Example: with ChampionshipID at 3, championship 4's first car supplies
                // nextManufacSprite.
                rtmChampionship tempChamp = rtmGameData.Instance.championships.GetChampionship((int)ChampionshipID + 1, true);
                nextManufacSprite = rtmCar.GetManufacturerLogoName(tempChamp.ChampionshipCars[0].manufacturer);
            }
            else
            {
                nextManufacSprite = null;
            }

            m_textureLoadCount++;
        }
        else
        {
        }
    }

    public override void ReleaseTextures()
    {
        if (m_textureLoadCount == 1)
        {
            if (m_loadedCars != null)
            {
                for (int i = 0; i < m_loadedCars.Length; i++)
                {
                    rcRTMCarTextureManager.Instance.ReleaseTextures(rcVehicleFactory.GetCarModel(m_loadedCars[i]));
                    // Entries are cleared after each release so neither array keeps a reference to
                    // a released car or texture.
                    m_loadedCars[i] = null;
                    m_carTextures[i] = null;
                }
                m_loadedCars = null;
                m_carTextures = null;
            }
            m_textureLoadCount--;
        }
        else
        {
        }
    }

    protected override void initialise(bool zDoAwake)
    {

    }

    protected override void setEnabledState()
    {
        m_Common.m_TitleLeftLabel.text = m_Common.GetChampName(ChampionshipID, false);

        base.setEnabledState();
    }

    protected override void setDisabledState()
    {
        m_Common.m_TitleLeftLabel.text = m_Common.GetChampName(ChampionshipID, false);
        // The disabled state fills both titles, while the enabled state sets only the left one.
        m_Common.m_TitleRightLabel.text = m_Common.GetChampName(ChampionshipID, false);

        base.setDisabledState();
    }

    private rtmCar[] getSelectedCars()
    {
        List<rtmCar> carsList = Championship.ChampionshipCars;

        // Copies the championship's list, so later changes to that list do not alter which cars
        // this setter releases.
        return carsList.ToArray();
    }
}
