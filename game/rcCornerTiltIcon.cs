/*
 * Drives a tilt-hint HUD icon through a static singleton: ShowTiltIcon activates the container and
 * starts a per-frame coroutine, and HideTiltIcon clears the show flag after a delay. The coroutine
 * pins the icon to one of two anchors, fades a shared master alpha in or out, and swings the
 * arrows and horizon on a two-second cycle. Widget base colours are captured in Awake so each
 * frame rescales them instead of compounding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class rcCornerTiltIcon : MonoBehaviour
{
    public GameObject masterContainer = null;
	
	public UITexture leftArrowSprite = null;
    public UITexture rightArrowSprite = null;
    public UISprite archHudSprite = null;
    public UISprite horizonSprite = null;
	
	public UISprite backgroundSprite = null;
	public UISprite borderSprite = null;
	
	public GameObject bottomRightAnchor = null;
	public GameObject centreAnchor = null;
	
	public UILabel tiltLabel = null;
	
	private bool showTilt = false;
	
	private Dictionary<UIWidget, Color> orginalSpriteColors = new Dictionary<UIWidget, Color>();
	private Dictionary<UILabel, Color> orginalLabelColors = new Dictionary<UILabel, Color>();
	
	private float masterAlpha = 1.0f;
	
	// Singleton
    private static rcCornerTiltIcon instance = null;
	
    /// <summary>
    /// Must run before either static call, since those dereference instance.
    /// </summary>
    void Awake()
    {
        instance = this;
        masterContainer.SetActive(false);
		
		AddColorRecord(leftArrowSprite);
		AddColorRecord(rightArrowSprite);
		AddColorRecord(archHudSprite);
		AddColorRecord(horizonSprite);
		AddColorRecord(backgroundSprite);
		AddColorRecord(borderSprite);
		AddColorRecord(tiltLabel);
    }
	
	void AddColorRecord(UIWidget widget)
	{
		orginalSpriteColors[widget] = widget.color;
	}
	
	/// <summary>
	/// Scales the whole colour, RGB included, so original (1,1,1,1) at alpha 0.5 and masterAlpha 1
	/// becomes (0.5,0.5,0.5,0.5); the label version below replaces only alpha.
	/// </summary>
	void SetAlphaWidget(UIWidget widget, float alpha = 1.0f)
	{
		Color col = orginalSpriteColors[widget];
		col *= alpha * masterAlpha;
		widget.color = col;
	}
	
	/// <summary>
	/// Picked over the UIWidget overload for tiltLabel, so its colour is stored here and must be
	/// read with SetAlphaLabel.
	/// </summary>
	void AddColorRecord(UILabel label)
	{
		orginalLabelColors[label] = label.color;
	}
	
	void SetAlphaLabel(UILabel label, float alpha = 1.0f)
	{
		Color col = orginalLabelColors[label];
		col.a = alpha * masterAlpha;
		label.color = col;
	}
	
	public static void ShowTiltIcon(bool centreScreenPos)
	{
		instance.ShowTilt(centreScreenPos);
	}
	
	public static void HideTiltIcon(float delayHide)
	{
		instance.HideTilt(delayHide);
	}
	
	/// <summary>
	/// Each call starts its own TiltUpdate coroutine.
	/// </summary>
	private void ShowTilt(bool centreScreenPos)
	{
        masterContainer.SetActive(true);
        showTilt = true;
		
		StartCoroutine(TiltUpdate(centreScreenPos));
	}
	
	private void HideTilt(float delayHide)
	{
		StartCoroutine(HideTiltDelayed(delayHide));
	}
	
	private IEnumerator HideTiltDelayed(float delayHide)
	{
		yield return new WaitForSeconds(delayHide);
		
		showTilt = false;
	}
	
	/// <summary>
	/// Uses unscaled time so it animates while timeScale is zero; the loop ends once fading out
	/// deactivates the container.
	/// </summary>
	private IEnumerator TiltUpdate (bool centreScreenPos)
	{
		float angle = 0.0f;
		
	    while (masterContainer.activeSelf)
	    {
			// Set the position first
			if(centreScreenPos)
			{
				transform.position = centreAnchor.transform.position;
			}
			else
			{
				transform.position = bottomRightAnchor.transform.position;
			}
			
			
			if(showTilt)
			{
				if(!masterContainer.activeSelf)
		        {
		            masterContainer.SetActive(true);
		        }
				
				// Rate 2 per second gives a 0.5 second fade.
				masterAlpha = Mathf.Clamp01(masterAlpha + (Time.unscaledDeltaTime * 2.0f));
			}
			else
			{
				masterAlpha -= Time.unscaledDeltaTime * 2.0f;
				
				if(masterAlpha < 0.0f)
				{
					masterAlpha = 0.0f;
					
					if(masterContainer.activeSelf)
			        {
			            masterContainer.SetActive(false);
			        }
				}
			}
			
			float cosAngle = Mathf.Cos(angle);
			
			// Left arrow shows while the cosine is positive and the right while negative, so they
			// alternate.
			float leftArrowAlpha = Mathf.Clamp01(cosAngle);
			float rightArrowAlpha = Mathf.Clamp01(-cosAngle);
			
			SetAlphaWidget(leftArrowSprite, leftArrowAlpha);
			SetAlphaWidget(rightArrowSprite, rightArrowAlpha);
			
			SetAlphaWidget(archHudSprite);
			SetAlphaWidget(horizonSprite);
			
			SetAlphaWidget(backgroundSprite);
			SetAlphaWidget(borderSprite);
			
			SetAlphaLabel(tiltLabel);
			
			// Tilts the horizon up to 10 degrees either way in step with the arrows.
			horizonSprite.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -cosAngle * 10.0f));
			
			// Advances pi per second, so a full swing takes 2 seconds.
			angle += Mathf.PI * Time.unscaledDeltaTime;
			if(angle > Mathf.PI * 2.0f)
			{
				angle -= Mathf.PI * 2.0f;
			}
			
	        yield return null;
	    }
	}
	
}
