/*
 * Caches the info button sprite from the child named spr_Info on Awake.
 */
using UnityEngine;

public class rcGoRace_CommonState_V2 : rcGoRace_BaseCommonState
{
	public void Awake()
	{
		this.m_infoButton = base.transform.Find("spr_Info").GetComponent<UISprite>();
	}

	public UISprite m_tabRight;

	public UISprite m_infoButton;
}
