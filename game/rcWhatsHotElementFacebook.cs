/*
 * Panel prompting a Facebook login. Strings are localised once in Awake. Init fills the static
 * labels and loads the icon for the current asset quality. Update re-reads the manager's login
 * state every frame, so the button moves from connect to connecting to logged in without any
 * callbacks. LoginButtonPressed starts a login only when the player is neither logged in nor
 * logging in, so repeated taps don't start duplicates.
 */
using UnityEngine;


public class rcWhatsHotElementFacebook : rcWhatsHotElement
{
	public GameObject removeButton;
	
	public UILabel title;
	public UILabel message;
	public UILabel buttonText;
	public UISprite buttonSprite;
	
	public UILabel facebook;
	public TextureResourceLoader texture;
	
	// localisations
	private string m_localisedTitle;
	private string m_localisedMessage;
	private string m_localisedLoginText;
	private string m_localisedLoggingInText;
	private string m_localisedLoggedInText;
	private string m_localisedFacebookText;
	
	private void Awake()
	{
		m_localisedTitle = Localization.Get("SETTINGS_FACEBOOK_LOGIN");
		m_localisedMessage = Localization.Get("WHATSHOT_FACEBOOK_MESSAGE");
		m_localisedLoginText = Localization.Get("MESSAGE_FACEBOOK_CONNECT");
		m_localisedLoggingInText = Localization.Get("MESSAGE_FACEBOOK_CONNECTING");
		m_localisedLoggedInText = Localization.Get("MESSAGE_FACEBOOK_LOGGED_IN");
		m_localisedFacebookText = Localization.Get("FACEBOOK");
	}
	
	public void LoginButtonPressed()
	{
		// don't start login if logging it, or logged in
		if (!rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn && !rcObjectMgr.facebookManager.FacebookManager.IsLoggingIn)
		{
			rcObjectMgr.facebookManager.StartLogin();
		}
	}
	
	private void Update()
	{
		UpdateFacebookLoginButton();
	}

	/// <summary>
	/// Logged-in is checked before logging-in. The button sprite shows only in the idle state; e.g.
	/// while logging in, the sprite is hidden and the label shows the connecting text.
	/// </summary>
	private void UpdateFacebookLoginButton()
	{
		if (rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn)
		{
			buttonText.text = m_localisedLoggedInText;
			
			buttonSprite.enabled = false;
		}
		else if (rcObjectMgr.facebookManager.FacebookManager.IsLoggingIn)
		{
			buttonText.text = m_localisedLoggingInText;
			
			buttonSprite.enabled = false;
		}
		else
		{
			buttonText.text = m_localisedLoginText;
			
			buttonSprite.enabled = true;
		}
	}
	
	public override void Init()
	{
		// base call
		base.Init();
		
		title.text = m_localisedTitle;
		
		message.text = m_localisedMessage;
		
		facebook.text = m_localisedFacebookText;
		
		texture.ChangeResource("Shop/" + (rcQualityController.UseHDAssets ? "HD/" : "SD/" ) + "facebook_icon");
		
		// Called here too so the button is correct before the first Update.
		UpdateFacebookLoginButton();
	}
	public override void SetActive(bool active)
	{
		// base call
		base.SetActive(active);

		removeButton.gameObject.SetActive(active);
	}
}
