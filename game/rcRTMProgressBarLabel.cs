/*
 * Each frame, also in edit mode, shows m_ProgressBar.value times m_Modifier rounded to zero
 * decimals.
 */
using UnityEngine;

[ExecuteInEditMode]
public class rcRTMProgressBarLabel : MonoBehaviour
{
	public UIProgressBar m_ProgressBar;
	public float m_Modifier = 1.0f;
	
	private UILabel		m_label;
	
	private void Awake()
	{
		m_label = GetComponent<UILabel>();
	}

	private void Update()
	{
		m_label.text = (m_ProgressBar.value * m_Modifier).ToString("f0");
	}

}
