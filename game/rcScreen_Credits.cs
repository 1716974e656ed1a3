/*
 * Shows a scrolling credits screen. At awake it reads a text asset and clones one hidden template
 * label per line, stacking them downward under a container. Each fully active frame it moves every
 * scrolling object up from its recorded start position, and it goes back once the last one passes
 * half the screen height. Entering the screen resets the scroll to the start.
 */
using UnityEngine;
using System.Collections.Generic;

public class rcScreen_Credits : rcModeBase
{
    public GameObject		m_creditsContainer;
	public UILabel			m_titleLabel;
	public UILabel			m_textLabel;
	public UISprite			m_companyLogo;
	
	// Text
	string m_CREDITS_TITLE;
	
	Vector3						scrollOffset	= Vector3.zero;
	Vector3						textPos			= Vector3.zero;
	/// <summary>
	/// Parallel lists: entry i in the position list is the start position of object i; the company
	/// logo is entry 0.
	/// </summary>
	List<GameObject>			m_scrollingObjects = new List<GameObject>();
	List<Vector3>				m_scrollingObjectPositions = new List<Vector3>();

    protected override rcModeBase.Mode GetMode()
    {
        return rcModeBase.Mode.Screen_Credits;
    }
    protected override string GetLayerName()
    {
        return "Layer_Screen_Credits";
    }
	
	public override void AwakeManual()
    {
		base.AwakeManual();
		m_titleLabel.gameObject.SetActive(false);
		m_textLabel.gameObject.SetActive(false);

		m_scrollingObjects.Add(m_companyLogo.gameObject);
		m_scrollingObjectPositions.Add(m_companyLogo.gameObject.transform.localPosition);
		
		LoadCredits();

		hasBackButton = true;
	}
	
	private void SetScrollingPositions()
	{
		for(int i = 0; i < m_scrollingObjects.Count; i++)
		{
			m_scrollingObjects[i].transform.localPosition = m_scrollingObjectPositions[i] + scrollOffset;
		}
	}
	
	public override void UpdateManual( float zRealDT,float zDT )
    {
		base.UpdateManual(zRealDT, zDT);
		
        DoCommonButtons();
		
        	if ( FullyActive )
        	{
				// Scroll up
				SetScrollingPositions();
				// The offset grows by one unit per frame, not scaled by zDT.
				scrollOffset += Vector3.up;

				// The last object is the final credit line, or the logo if no credits loaded.
				if(m_scrollingObjects[m_scrollingObjects.Count-1].transform.localPosition.y > Screen.height/2f)
				{
					BackButton();
				}
			}
        else
        {
            RunAutoTrans( zRealDT );
        }
	}
	
	private void InstantiateLabel(UILabel copyMe, string text)
	{
		UILabel label = (UILabel)Instantiate(copyMe);
		label.text = text;
		label.name = "Title";
		label.transform.parent = m_creditsContainer.transform;
		label.transform.localPosition = textPos;
		label.transform.localRotation = Quaternion.identity;
		label.transform.localScale = Vector3.one;
		label.gameObject.SetActive(true);
		
		m_scrollingObjects.Add(label.gameObject);
		m_scrollingObjectPositions.Add(label.gameObject.transform.localPosition);
	}
	
	private void AddTitle(string text)
	{	
		InstantiateLabel(m_titleLabel, text);	
		// Titles advance the next line by 48 units and text by 32, so a title and two lines sit at
		// 0, -48 and -80.
		textPos += Vector3.down * 48;
	}
	
	private void AddText(string text)
	{	
		InstantiateLabel(m_textLabel, text);	
		textPos += Vector3.down * 32;
	}
	
	public override void Transition( int zDirection, float zProgress, bool zFirstFrame, bool zDone, rcModeBase.Mode zToMode, rcModeBase.Mode zFromMode )
    {
        base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);

		if( zDirection > 0 )
        {
            if ( zFirstFrame )
            {
				scrollOffset = Vector3.zero;
				SetScrollingPositions();
				commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Menu);
				commonScreenUI.SetPageTitle(m_CREDITS_TITLE);
			}
			if(zDone)
            {
			}
		}
		else
        {
            if ( zFirstFrame )
            {
			}
            if ( zDone )
            {
			}
		}
	}

	private void LoadCredits()
	{
		TextAsset txt = Resources.Load<TextAsset>("Misc/rtm_credits");
		if(txt)
		{
			// Each line becomes one label; a line containing "<T>" becomes a title with its first
			// three characters removed, so "<T>Art" shows "Art".
			string[] credTexts = txt.text.Split('\n');
			for(int i = 0; i < credTexts.Length; i++)
			{
				if(credTexts[i].Contains("<T>"))
				{
					AddTitle(credTexts[i].Substring(3));
				}
				else
				{
					AddText(credTexts[i]);
				}
			}
			// The asset is unloaded once all labels are built, since only the label text is kept.
			Resources.UnloadAsset(txt);
		}
    }

    protected override void cacheTranslatedStrings()
    {
        base.cacheTranslatedStrings();
        // Cached so the first entering frame can set it as the page title.
        m_CREDITS_TITLE = Localization.Get("SETTINGS_CREDITS");
    }
}
