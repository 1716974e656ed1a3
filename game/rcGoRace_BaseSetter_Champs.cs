/// <summary>
/// Base for the championship carousel item setters. It holds the car texture of the first car in
/// the championship's car list that the player's garage contains, and uses a 0/1 counter so that
/// LoadTextures and ReleaseTextures pair up. It also writes the championship name into the title
/// labels whenever the enabled or disabled state is set.
/// </summary>
public class rcGoRace_BaseSetter_Champs : rcGoRace_BaseCarouselUISetter
{
	private rtmCar m_loadedCar;
	protected int m_textureLoadCount;
	
	protected UnityEngine.Texture2D m_carTexture { get; private set;}
	protected UnityEngine.Texture2D m_wreathTexture { get; private set;}	
	
	public override void LoadTextures()
	{
		// The counter is bumped even when no car is found, so a second load without a release does
		// nothing and the next release still resets the counter.
		if (m_textureLoadCount == 0)
		{
			m_loadedCar = getSelectedCar();
			if (m_loadedCar != null)
			{
				m_carTexture = rcRTMCarTextureManager.Instance.AcquireTextureForView(rcVehicleFactory.GetCarModel(m_loadedCar), rcRTMCarTextureManager.CarView.ThreeQuarters);
			}
			m_textureLoadCount++;
		}
	}
	
	public override void ReleaseTextures()
	{
		// Releases by the car that was loaded rather than looking the car up again, so the release
		// matches the texture that was acquired.
		if (m_textureLoadCount == 1)
		{
			if (m_loadedCar != null)
			{
				rcRTMCarTextureManager.Instance.ReleaseTextures(rcVehicleFactory.GetCarModel(m_loadedCar));
				m_loadedCar = null;
			}
			m_wreathTexture = null;
			m_textureLoadCount--;
		}
	}
	
	protected override void initialise(bool zDoAwake)
	{
		if (zDoAwake == true)
		{
			m_Common.m_TabSprite.color = m_primaryColour;
		}
	}

	protected override void setEnabledState()
	{
		m_Common.m_TitleLeftLabel.text = m_Common.GetChampName(ChampionshipID, false);
		base.setEnabledState();
	}
	
	protected override void setDisabledState()
	{
		m_Common.m_TitleLeftLabel.text = m_Common.GetChampName(ChampionshipID, false);
		m_Common.m_TitleRightLabel.text = m_Common.GetChampName(ChampionshipID, false);
		base.setDisabledState();
	}
	
	private rtmCar getSelectedCar()
	{
		// With no championship there is no car, and LoadTextures then leaves m_carTexture as it
		// was.
		if (Championship == null)
		{
			return null;
		}
		System.Collections.Generic.List<rtmCar> champCars = Championship.ChampionshipCars;
		foreach (rtmCar car in champCars)
		{
			if (rcObjectMgr.playerSettings.userGarage.Contains(car.carID))
			{
				return car;
			}
		}
		return null;
	}
	
	private string getLaurelSpriteName()
	{
		// ChampionshipID 3 formats as "laurels_03".
		return string.Format("laurels_{0}", ((int)ChampionshipID).ToString("D2"));
	}
}
