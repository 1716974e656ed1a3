using UnityEngine;

public class rcGoRace_BaseSetter_Standard : rcGoRace_BaseCarouselUISetter
{
	rtmCar	m_loadedCar = null;
	int		m_textureLoadCount = 0;
	
	protected Texture2D m_carTexture { get; private set; }
	protected Texture2D m_wreathTexture { get; private set; }
	
	/// <summary>
	/// The load count keeps the car and laurel textures loaded at most once, however many times
	/// this is called.
	/// </summary>
	public override void LoadTextures()
	{
		// Figure out which car is currently selected for this championship level.
		if(0 == m_textureLoadCount)
		{
			// May be null when the player owns none of the tier's cars; then only the laurel is
			// loaded and the car texture is left as it was.
			m_loadedCar = getSelectedCar();
			if(m_loadedCar != null)
			{
				m_carTexture = rcRTMCarTextureManager.Instance.AcquireTextureForView(rcVehicleFactory.GetCarModel(m_loadedCar), rcRTMCarTextureManager.CarView.ThreeQuarters);
			}
			
			m_wreathTexture = Resources.Load<Texture2D>("LaurelTextures/" + getLaurelSpriteName());
			
			m_textureLoadCount++;
		}
	}
	
	public override void ReleaseTextures()
	{
		// Releases only after a matching load, so calling this twice, or before any load, does
		// nothing.
		if(1 == m_textureLoadCount)
		{
			if(m_loadedCar != null)
			{
				rcRTMCarTextureManager.Instance.ReleaseTextures(rcVehicleFactory.GetCarModel(m_loadedCar));
				m_loadedCar = null;
			}
			
			// The car texture property is not cleared here, only handed back to the texture
			// manager.
			Resources.UnloadAsset(m_wreathTexture);
			m_wreathTexture = null;
			
			m_textureLoadCount--;
		}
	}
	
	
	protected override void initialise(bool zDoAwake)
	{
		if(zDoAwake)
		{
			m_Common.m_TabSprite.color = m_primaryColour;
		}
		else
		{
			// Keep carTexture and wreath texture loaded, as CommonState will need them on the Enter state.
		}
	}
	
	protected override void setEnabledState()
	{
		m_Common.m_TitleLeftLabel.text = m_Common.GetChampName(ChampionshipID, false);
		// No need to clear the right title, is has been done previously when this was being disabled (if it even ever had any contents).
		
		base.setEnabledState();
	}
	
	protected override void setDisabledState()
	{
		m_Common.m_TitleLeftLabel.text = m_Common.GetChampName(ChampionshipID, false);
		m_Common.m_TitleRightLabel.text = m_Common.GetChampName(ChampionshipID, false);
		
		base.setDisabledState();
	}
	
	#region Helper Functions
	
	// Note that it is only possible to select a car for a given championship level once it is unlocked.
	rtmCar getSelectedCar()
	{
		// Returns the first car in championship order that is in the player's garage, or null if
		// none is owned or there is no championship.
		if (Championship == null)
			return null;
		
		System.Collections.Generic.List<rtmCar> champCars = Championship.ChampionshipCars;
		
		foreach(rtmCar car in champCars)
		{
			if(rcObjectMgr.playerSettings.userGarage.Contains(car.carID))
			{
				return car;
			}
		}
		
		return null;
	}
	
	// Note that wreaths are supplied as part of championship progress, so should be available when the championship is unlocked or not.
	string getLaurelSpriteName()
	{
		// Tier 3 gives "laurels_03"; a two-digit tier such as 10 gives "laurels_010".
		return "laurels_0" + ((int)ChampionshipID).ToString();
	}
	
	#endregion
}
