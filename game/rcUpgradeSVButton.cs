using UnityEngine;

/// <summary>
/// One row of the upgrades list: the upgrade's icon, name, level, price and delivery state. Its
/// toggle belongs to the list's toggle group; the upgrades screen reads the toggles every frame and
/// calls SelectButton on the chosen row and DeselectButton on the others, which switch the row's
/// highlight.
/// </summary>
public class rcUpgradeSVButton : MonoBehaviour
{
	/// <summary>
	/// The upgrade this row stands for (rcCarUpgradeButton.UpgradeID, from 1).
	/// </summary>
	[HideInInspector]
	public int m_ButtonID;

	public UIToggle m_SelectionToggle;
	public rcAtlasCustomShader m_CustomShader;

	public UILabel m_ButtonMainLabel;
	public UILabel m_UpgradeLvlLabel;
	public UILabel m_NewUpgradeLabel;
	public UILabel m_SoftCurrencyLabel;
	public UILabel m_DeliveryTimeLabel;
	public UILabel m_InTransitLabel;
	public UISprite m_DollarSprite;
	public UISprite m_TickSprite;

	public UISprite m_BackgroundSprite;
	public string m_NormalSpriteName = "upgrade_button_2";
	public string m_SelectedSpriteName = "upgrade_button_highlight";
	public Color m_NormalLabelColour = new Color(0.486f, 0.78f, 0.89f);
	public Color m_SelectedLabelColour = Color.white;

	private bool m_selected;

	public void SelectButton()
	{
		m_selected = true;
		showSelection();
	}

	public void DeselectButton()
	{
		m_selected = false;
		showSelection();
	}

	private void showSelection()
	{
		if (m_BackgroundSprite != null)
		{
			m_BackgroundSprite.spriteName = m_selected ? m_SelectedSpriteName : m_NormalSpriteName;
		}
		if (m_ButtonMainLabel != null)
		{
			m_ButtonMainLabel.color = m_selected ? m_SelectedLabelColour : m_NormalLabelColour;
		}
	}
}
