using UnityEngine;

/// <summary>
/// Lives on the persistent "GameDaemon" object with the other services. Around the loading of
/// a game part the black screen swaps the big UI atlases for a dummy so their textures can be
/// unloaded, and swaps them back afterwards. m_Atlases holds the atlas of each AtlasType
/// (indexed by the type); while an atlas is on its dummy its material is parked here and the
/// atlas draws with none.
/// </summary>
public class rcGameDaemon : MonoBehaviour
{
	public enum AtlasType
	{
		Common,
		Additive,
		Trilinear_garage,
		Manufac,
	}

	public UIAtlas[] m_Atlases = new UIAtlas[4];

	private Material[] m_ParkedMaterials = new Material[4];
	private bool[] m_OnDummy = new bool[4];

	/// <summary>
	/// zUseDummy true parks the atlas' material, false gives it back. Asking for the state the
	/// atlas is already in does nothing.
	/// </summary>
	public void SetDummyAtlas(AtlasType zType, bool zUseDummy)
	{
		int index = (int)zType;
		if (m_OnDummy[index] == zUseDummy)
		{
			return;
		}
		m_OnDummy[index] = zUseDummy;

		UIAtlas atlas = m_Atlases[index];
		if (atlas == null)
		{
			return;
		}

		if (zUseDummy)
		{
			m_ParkedMaterials[index] = atlas.spriteMaterial;
			atlas.spriteMaterial = null;
		}
		else
		{
			atlas.spriteMaterial = m_ParkedMaterials[index];
			m_ParkedMaterials[index] = null;
		}
	}
}
