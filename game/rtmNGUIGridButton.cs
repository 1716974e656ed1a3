using UnityEngine;

/// <summary>
/// One button of an rtmNGUIButtonGrid: it can be selected (only one per grid) and disabled. NGUI
/// sends OnClick to it; the grid decides what the click does. The optional objects show its state.
/// </summary>
public class rtmNGUIGridButton : MonoBehaviour
{
	/// <summary>
	/// Shown while the button is selected.
	/// </summary>
	public GameObject m_SelectedHighlight;

	/// <summary>
	/// Shown while the button is disabled.
	/// </summary>
	public GameObject m_DisabledOverlay;

	private bool m_selected;
	private bool m_disabled;
	private rtmNGUIButtonGrid m_grid;

	public bool Selected
	{
		get { return m_selected; }
	}

	public void SetSelected()
	{
		m_selected = true;
		refresh();
	}

	public void SetUnselected()
	{
		m_selected = false;
		refresh();
	}

	public void SetEnabled()
	{
		m_disabled = false;
		refresh();
	}

	public void SetDisabled()
	{
		m_disabled = true;
		refresh();
	}

	private void OnClick()
	{
		if (m_disabled)
		{
			return;
		}
		if (m_grid == null)
		{
			m_grid = NGUITools.FindInParents<rtmNGUIButtonGrid>(gameObject);
		}
		if (m_grid != null)
		{
			m_grid.OnClick(this, false);
		}
	}

	private void refresh()
	{
		if (m_SelectedHighlight != null)
		{
			m_SelectedHighlight.SetActive(m_selected);
		}
		if (m_DisabledOverlay != null)
		{
			m_DisabledOverlay.SetActive(m_disabled);
		}
	}
}
