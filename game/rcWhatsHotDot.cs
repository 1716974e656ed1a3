/*
 * Switches between the on and off dot sprites so that exactly one is shown.
 */
using UnityEngine;


public class rcWhatsHotDot : MonoBehaviour
{
	public UISprite onDot;
	public UISprite offDot;
	
	public void SetOn(bool on)
	{
		onDot.gameObject.SetActive(on);
		offDot.gameObject.SetActive(!on);
	}
}
