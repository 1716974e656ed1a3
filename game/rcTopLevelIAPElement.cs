/*
 * Shop tile. Init sets the title and button text, stores the press callback and loads the image
 * under Shop/HD/ or Shop/SD/ depending on asset quality, e.g. Shop/HD/ followed by the texture
 * name. A press before Init, or with a null callback, does nothing.
 */
using UnityEngine;

public class rcTopLevelIAPElement : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel buttonLabel;
	
	public TextureResourceLoader imageTexture;

	// delegate for when our button is pressed
	public delegate void TopLevelButtonPressed();
	private TopLevelButtonPressed buttonPressedDelegate = null;

	public void Init(string title, string buttonText, string textureName, TopLevelButtonPressed zButtonPressedDelegate)
	{
		titleLabel.text = title;
		buttonLabel.text = buttonText;
		buttonPressedDelegate = zButtonPressedDelegate;
		imageTexture.ChangeResource("Shop/" + (rcQualityController.UseHDAssets ? "HD/" : "SD/") + textureName);
	}

	public void OnButtonPressed()
	{
		if(buttonPressedDelegate != null)
			buttonPressedDelegate();
	}
	
	
}
