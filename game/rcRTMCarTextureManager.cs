using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the car pictures of the menus from Resources, one per car model and view:
/// "CarTextures/&lt;vehicle file name&gt;_&lt;view&gt;", e.g. "CarTextures/BMW_125i_M_BTCC_2014_Top".
/// A model's pictures stay loaded until ReleaseTextures; a later acquire loads them again.
/// </summary>
public class rcRTMCarTextureManager
{
	/// <summary>
	/// Also the index into the array AcquireTextures returns.
	/// </summary>
	public enum CarView
	{
		ThreeQuarters = 0,
		Side,
		Top,
		MAX
	}

	private const string c_CarTextureFolder = "CarTextures/";

	private static rcRTMCarTextureManager s_instance;

	private Dictionary<rcVehicleFactory.eCarType, Texture2D[]> m_loadedTextures = new Dictionary<rcVehicleFactory.eCarType, Texture2D[]>();
	private rcVehicleFactory.eCarType? m_currentCarType;

	public static rcRTMCarTextureManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new rcRTMCarTextureManager();
			}
			return s_instance;
		}
	}

	public Texture2D AcquireTextureForView(rcVehicleFactory.eCarType zCarType, CarView zView)
	{
		Texture2D[] textures = getTextureSlots(zCarType);
		if (textures[(int)zView] == null)
		{
			textures[(int)zView] = Resources.Load<Texture2D>(getTexturePath(zCarType, zView));
		}
		return textures[(int)zView];
	}

	/// <summary>
	/// Every view of the model, indexed by CarView.
	/// </summary>
	public Texture[] AcquireTextures(rcVehicleFactory.eCarType zCarType)
	{
		Texture[] textures = new Texture[(int)CarView.MAX];
		for (int i = 0; i < textures.Length; i++)
		{
			textures[i] = AcquireTextureForView(zCarType, (CarView)i);
		}
		return textures;
	}

	/// <summary>
	/// A view of the player's current car. The model is remembered, so ReleaseTexturesForCurrentCar
	/// frees that model even after the current car has changed.
	/// </summary>
	public Texture AcquireTextureViewForCurrentCar(CarView zView)
	{
		rcVehicleFactory.eCarType carType = rcVehicleFactory.GetCarModel(rtmGameData.Instance.user.currentCar);
		if (m_currentCarType.HasValue && m_currentCarType.Value != carType)
		{
			ReleaseTexturesForCurrentCar();
		}
		m_currentCarType = carType;
		return AcquireTextureForView(carType, zView);
	}

	public void ReleaseTextures(rcVehicleFactory.eCarType zCarType)
	{
		Texture2D[] textures;
		if (!m_loadedTextures.TryGetValue(zCarType, out textures))
		{
			return;
		}
		m_loadedTextures.Remove(zCarType);
		foreach (Texture2D texture in textures)
		{
			if (texture != null)
			{
				Resources.UnloadAsset(texture);
			}
		}
	}

	public void ReleaseTexturesForCurrentCar()
	{
		if (!m_currentCarType.HasValue)
		{
			return;
		}
		ReleaseTextures(m_currentCarType.Value);
		m_currentCarType = null;
	}

	private Texture2D[] getTextureSlots(rcVehicleFactory.eCarType zCarType)
	{
		Texture2D[] textures;
		if (!m_loadedTextures.TryGetValue(zCarType, out textures))
		{
			textures = new Texture2D[(int)CarView.MAX];
			m_loadedTextures[zCarType] = textures;
		}
		return textures;
	}

	private static string getTexturePath(rcVehicleFactory.eCarType zCarType, CarView zView)
	{
		return c_CarTextureFolder + rcVehicleFactory.s_VehicleFilenames[(int)zCarType] + "_" + zView.ToString();
	}
}
