/*
 * One selectable friend row. Each click toggles isSelected and reports the row index and its new
 * state to the parent screen. TurnOnRenderers shows or hides the widgets, keeping the tick visible
 * only when the row is selected.
 */
using UnityEngine;


public class rcInviteFriendElement : MonoBehaviour
{
	public UITexture picture;
	public UILabel playerName;
	public UISprite tick;
	public UISprite sprite;
	public bool isSelected = false;
	
	/// <summary>
	/// Stays -1 until the parent assigns the row's position.
	/// </summary>
	public int index = -1;
	
	public rcScreen_InviteFriends parentScreen = null;
	
	private void OnClick()
	{
		isSelected = !isSelected;
		
		parentScreen.OnFriendPressed(index, isSelected);
	}
	
	public bool IsVisible(UIPanel panel)
	{
		// can test elements against the panels clip space
		return panel.IsVisible(this.sprite);
	}
	
	public void TurnOnRenderers(bool on)
	{
		sprite.gameObject.SetActive(on);
		picture.gameObject.SetActive(on);
		playerName.gameObject.SetActive(on);
		tick.gameObject.SetActive(on && isSelected);
	}
}
