using UnityEngine;

/// <summary>
/// The game's UI colours: the house blue, the colours of the two currencies (soft cash green,
/// premium gold yellow) and a primary and a secondary colour for each championship. The
/// championship tables have one entry per championship id 1-20 at index id-1, and one spare
/// entry at the end so that screens indexing by the id itself stay in range. Championships of
/// one family (the four tiers, the manufacturer cups, the ZalneRen races, the ovals, the
/// classics) share a hue.
/// </summary>
public class rcColourPicker
{
	public Color m_RTMBlue = new Color(0.0f, 0.47f, 0.85f);
	public Color m_PremiumCurrencyYellow = new Color(1.0f, 0.8f, 0.0f);
	public Color m_SoftCurrencyGreen = new Color(0.6f, 1.0f, 0.0f);

	private Color[] m_PrimaryColours;
	private Color[] m_SecondaryColours;

	public rcColourPicker()
	{
		Color compact = new Color(0.2f, 0.75f, 0.3f);
		Color touring = new Color(0.1f, 0.55f, 0.95f);
		Color gt = new Color(0.95f, 0.55f, 0.1f);
		Color hyper = new Color(0.85f, 0.15f, 0.2f);
		Color manufacturer = new Color(0.75f, 0.75f, 0.8f);
		Color zalneRen = new Color(0.55f, 0.3f, 0.85f);
		Color oval = new Color(0.95f, 0.85f, 0.2f);
		Color classic = new Color(0.65f, 0.45f, 0.25f);

		// Championship ids 1 to 20, in rtmChampionships.Championship order, then the spare.
		m_PrimaryColours = new Color[]
		{
			compact, touring, gt, hyper,
			manufacturer, manufacturer, manufacturer, manufacturer, manufacturer,
			zalneRen,
			oval,
			classic, classic, classic,
			oval, oval,
			zalneRen, zalneRen, zalneRen,
			manufacturer,
			m_RTMBlue,
		};

		m_SecondaryColours = new Color[m_PrimaryColours.Length];
		for (int i = 0; i < m_PrimaryColours.Length; i++)
		{
			m_SecondaryColours[i] = Color.Lerp(m_PrimaryColours[i], Color.black, 0.4f);
		}
	}

	public Color[] GetPrimaryColours()
	{
		return m_PrimaryColours;
	}

	public Color[] GetSecondaryColours()
	{
		return m_SecondaryColours;
	}

	/// <summary>
	/// The secondary colour of the championship being played; the house blue when none is.
	/// </summary>
	public Color GetSecondaryColoursForActiveChampionship()
	{
		rtmChampionship active = rtmGameData.Instance != null ? rtmGameData.Instance.ActiveChampionship : null;
		if (active == null)
		{
			return m_RTMBlue;
		}

		int index = active.ChampionshipID - 1;
		if (index < 0 || index >= m_SecondaryColours.Length)
		{
			return m_RTMBlue;
		}
		return m_SecondaryColours[index];
	}
}
