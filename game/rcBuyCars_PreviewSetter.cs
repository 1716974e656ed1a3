/*
 * Fills in the preview view of a championship button. The awake pass sets the localized preview
 * and locked labels and tints them and the wreath with the primary colour. The non-awake pass
 * assigns the wreath texture held by the base setter.
 */
using UnityEngine;

public class rcBuyCars_PreviewSetter : rcBuyCars_BaseCarouselUISetter
{
	public UILabel m_PreviewLabel;
	public UILabel m_LockedLabel;
	public UITexture m_WreathTexture;

	private string m_localisedPreviewCars;
	private string m_localisedChampionshipLocked;

	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);

		if(zDoAwake)
		{
			m_localisedPreviewCars = Localization.Get("LABEL_PREVIEW");
			m_localisedChampionshipLocked = Localization.Get("CHAMPIONSHIP_LOCKED");

			m_PreviewLabel.text = m_localisedPreviewCars;
			m_LockedLabel.text = m_localisedChampionshipLocked;

			m_PreviewLabel.color = m_primaryColour;
			m_LockedLabel.color = m_primaryColour;

			m_WreathTexture.color = m_primaryColour;
		}
		else
		{
			m_WreathTexture.mainTexture = m_wreathTexture;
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
