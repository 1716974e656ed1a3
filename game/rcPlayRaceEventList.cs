/*
 * Shows the two most recent race events as stacked UI lines: a new event goes into the top slot,
 * the previous top moves to the second slot, and the line that was in the second slot is faded out
 * on a separate object. initialise builds the two UIEventLine wrappers from child objects and
 * records where the animated objects rest. It must run before PushEventList or the font warm-up,
 * so Start and WarmUpFontsStart both run it once behind a flag. Three coroutines play the
 * slide-in, slide-down and fade-out, and FinishedAnimation reads the two flags they raise. Each
 * UIEventLine holds at most one acquired staff texture, which it releases or hands over when its
 * content changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class rcPlayRaceEventList : MonoBehaviour 
{
	//Animation items
	public GameObject				event1;
	public GameObject				event2;
	public GameObject				eventf;
	/// <summary>
	/// Resting local positions captured in initialise; every animation starts or ends at these.
	/// </summary>
	protected Vector3				event1Startpos;
	protected Vector3				event2Startpos;
	
	// Displacement amounts for the grid animation//these need to be in UI local measurements
	public float					rightDisplacement 		= 2.0f;
	public Vector3					secondaryDisplacement 	= new Vector3(-0.2f, 0.2f, 0f);
	public Vector3					fadeoutDisplacement 	= new Vector3(0.2f, -0.2f, 0f);
	/// <summary>
	/// Progress per second for each animation; at 1.66 one slide lasts about 0.6 s (1 / 1.66).
	/// </summary>
	public float					animationSpeed			= 1.66f;
	
	/// <summary>
	/// Slot 0 is the newest event and slot 1 the one before it; initialise adds exactly two.
	/// </summary>
	private List<UIEventLine> 		eventLines 		= new List<UIEventLine>();
	
	/// <summary>
	/// Inspector toggles read in Update, each replaying one animation once and then clearing
	/// itself.
	/// </summary>
	public bool dbg_TriggerSlideInSide;
	public bool dbg_TriggerSlideDown;
	private bool inSlideInCoroutine;
	private bool inSlideDownCoroutine;
	
    /// <summary>
    /// True only when neither flag is raised; FadeoutFinal raises the same flag as
    /// SlideDownSecondary.
    /// </summary>
    public bool FinishedAnimation
    {
        get{ return !inSlideInCoroutine && !inSlideDownCoroutine; }
    }

	/// <summary>
	/// Guards initialise, which scales the displacement fields in place and would scale them again
	/// on a second run.
	/// </summary>
	private bool m_initialised = false;
	
	/// <summary>
	/// May be called before Start, so it initialises first; WarmUpFontsEnd later clears the title
	/// text used here.
	/// </summary>
	public void WarmUpFontsStart()
	{
		if (!m_initialised)
		{
			initialise();
		}
		eventLines[0].WarmUpFontsStart();
	}
	
	/// <summary>
	/// Needs initialise to have run, because eventLines is empty until then.
	/// </summary>
	public void WarmUpFontsEnd()
	{
		eventLines[0].WarmUpFontsEnd();
	}
	
	private void initialise()
	{
		// Captured before any animation moves these objects, so later lerps return to the true
		// resting place.
		event1Startpos = event1.transform.localPosition;
		event2Startpos = event2.transform.localPosition;
		
		// Converts the displacements from UI units into local units by dividing by the world x
		// scale; e.g. with lossyScale.x 0.002, a rightDisplacement of 2 becomes 1000. The x scale
		// is also used for the y parts of the vectors.
		rightDisplacement		*= 1f/this.transform.lossyScale.x;
		secondaryDisplacement 	*= 1f/this.transform.lossyScale.x;
		fadeoutDisplacement 	*= 1f/this.transform.lossyScale.x;
		
		for (int i = 0; i < 2; i++)
		{
			UIEventLine newEventLine = new UIEventLine();
			
			// Each child named Event_1 or Event_2 must hold the labelled children looked up below;
			// if one is missing, Find returns null and the chained GetComponent call throws.
			Transform currentHolder			= this.transform.Find("Event_"+(i+1));
			
			newEventLine.titleBig	= currentHolder.Find("Lbl_EventTitleBig").GetComponent<UILabel>();
			newEventLine.titleSmall	= currentHolder.Find("Lbl_EventTitleSmall").GetComponent<UILabel>();
			newEventLine.lapNumber	= currentHolder.Find("Lbl_LapNumber").GetComponent<UILabel>();
			newEventLine.lapTitle	= currentHolder.Find("Lbl_LapTitle").GetComponent<UILabel>();
			
			newEventLine.avatarTexture		= currentHolder.Find("spr_Avatar").GetComponent<UITexture>();
            newEventLine.avatarAtlasShader  = currentHolder.Find("spr_Avatar").GetComponent<rcAtlasCustomShader>();
			newEventLine.texture 			= currentHolder.Find("spr_Texture").GetComponent<UITexture>();
			newEventLine.background			= currentHolder.GetComponent<UISprite>();
			
			// Both slots start hidden and marked empty.
			newEventLine.Hide();
			
			eventLines.Add(newEventLine);
		}
		
		// The fade-out object starts fully transparent and only shows while FadeoutFinal runs.
		eventf.GetComponent<TweenAlpha>().value = 0f;
		
	    m_initialised = true;
	}
	
	// Use this for initialization
	private void Start () 
	{
        //initialise only on start if we aren't already initialised
        if (!m_initialised)
        {
	        initialise();
        }
	}
	
	// Update is called once per frame
	private void Update () 
	{
		if(dbg_TriggerSlideInSide)
		{
			dbg_TriggerSlideInSide = false;
			StartCoroutine(SlideInMain());
		}
		
		if(dbg_TriggerSlideDown)
		{
			dbg_TriggerSlideDown = false;
			StartCoroutine(SlideDownSecondary());
		}
	}
	
	/// <summary>
	/// Hides both slots at once with no animation; the Count check turns this into a no-op before
	/// initialise has filled the list.
	/// </summary>
	public void FlushEventList()
	{
		//Hide stuff now if the list exists already
		if(eventLines != null && eventLines.Count > 1)
		{
			eventLines[0].Hide();
			eventLines[1].Hide();
		}	
	}
	
	/// <summary>
	/// Shifts each slot down one place, then fills slot 0 with the new event and slides both lines
	/// into place. The loop runs from the end so every slot copies the one above it before that
	/// slot is overwritten; with two slots it runs once, for i = 1.
	/// </summary>
	public void PushEventList(rtmRaceManager.DisplayEvent showEvent, int currentLap)
	{
		// A visible second line is about to be replaced, so the fade-out animation starts from
		// that slot's position.
		if(eventLines[1].isVisible)
		{
			StartCoroutine(FadeoutFinal());
		}
		
		for(int i = eventLines.Count - 1; i >= 1; i--)
		{
			eventLines[i].Assign(eventLines[i-1]);
		}

		// Show enables the common widgets; the Assign call after it then switches the avatar and
		// portrait on or off to suit the event's sprite choice.
		eventLines[0].Show();
		eventLines[0].Assign(currentLap, showEvent);
		
		StartCoroutine(SlideInMain());
		StartCoroutine(SlideDownSecondary());
	}
	
	/// <summary>
	/// Fires the notification event, then moves event1 from rightDisplacement to the right back to
	/// its start. t grows by deltaTime * animationSpeed each frame and usually passes 1, so the
	/// position is snapped home after the loop.
	/// </summary>
	IEnumerator SlideInMain()
	{
        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_RACE_NOTIFICATION");
        inSlideInCoroutine = true;
		
		float t = 0.0f;
		while(t < 1f)
		{
			event1.transform.localPosition = Vector3.Lerp(event1Startpos + new Vector3(rightDisplacement, 0, 0), event1Startpos , t);
			// Yielding before t grows keeps the first frame at the fully displaced position.
			yield return null;
			t +=Time.deltaTime * animationSpeed;
		}
		event1.transform.localPosition = event1Startpos;
		
		inSlideInCoroutine = false;
	}
	
	/// <summary>
	/// Same timing as SlideInMain, moving event2 from its start plus secondaryDisplacement back to
	/// its start.
	/// </summary>
	IEnumerator SlideDownSecondary()
	{
        inSlideDownCoroutine = true;
		
		float t = 0.0f;
		while(t < 1f)
		{
			event2.transform.localPosition = Vector3.Lerp(event2Startpos + secondaryDisplacement, event2Startpos , t);
			yield return null;
			t +=Time.deltaTime * animationSpeed;
		}
		event2.transform.localPosition = event2Startpos;
		
		inSlideDownCoroutine = false;
	}
	
	/// <summary>
	/// Moves eventf from event2's resting position towards fadeoutDisplacement while its alpha
	/// falls as 1 - t; at t = 0.5 the alpha is 0.5. It ends displaced at alpha 0, the same alpha
	/// that initialise sets.
	/// </summary>
	IEnumerator FadeoutFinal()
	{
        inSlideDownCoroutine = true;
	
		float t = 0.0f;
		while(t < 1f)
		{
			eventf.transform.localPosition = Vector3.Lerp(event2Startpos, event2Startpos + fadeoutDisplacement , t);
			eventf.GetComponent<TweenAlpha>().value = 1 - t;
            yield return null;
            t += Time.deltaTime * animationSpeed;
        }
        eventf.transform.localPosition = event2Startpos + fadeoutDisplacement;
        eventf.GetComponent<TweenAlpha>().value = 0f;

		inSlideDownCoroutine = false;
	}
	
	/// <summary>
	/// Holds the widgets of one event slot. isEmpty records whether the slot holds an event, and
	/// isVisible records whether it is shown.
	/// </summary>
	public class UIEventLine 
	{
		public bool isVisible;
		public bool isEmpty 	= true;
		
		public UILabel	titleBig;
		public UILabel	titleSmall;
		public UILabel	lapNumber;
		public UILabel	lapTitle;
		
        public rcAtlasCustomShader avatarAtlasShader;
        public UITexture	avatarTexture;
		public UITexture	texture;
		public UISprite		background;
		
		/// <summary>
		/// Black doubles as "not yet captured": the first Assign records the background's own
		/// colour, so the user tint always starts from that colour.
		/// </summary>
		private Color	originalColour = Color.black;
		
		/// <summary>
		/// Staff member whose texture this slot has acquired and must release; null when the slot
		/// holds none.
		/// </summary>
		private rcRTMStaffTextureManager.StaffMember? currentlyLoadedStaffmember = null;
		
		public void Hide()
		{
			titleBig.enabled		= false;
			titleSmall.enabled		= false;
			lapNumber.enabled		= false;
			lapTitle.enabled		= false;
			avatarTexture.enabled	= false;
			texture.enabled			= false;
			background.enabled		= false;
			
			isEmpty 	= true;
			isVisible	= false;
		}
		
		/// <summary>
		/// The portrait texture is left off here; Assign turns it on only for staff-portrait
		/// events.
		/// </summary>
		public void Show()
		{
			titleBig.enabled		= true;
			titleSmall.enabled		= true;
			lapNumber.enabled		= true;
			lapTitle.enabled		= true;
			avatarTexture.enabled	= true;
			background.enabled		= true;
			
			isEmpty 	= false;
			isVisible	= true;
		}
		
		public void Assign(UIEventLine source)
		{
			// Hide and Show below set isEmpty again, so the flag stays consistent with the source.
			isEmpty = source.isEmpty;
			
			if(isEmpty)
			{
				Hide();
			}
			else
			{
				Show();
			}
			
			titleBig.text 	= source.titleBig.text;
			titleSmall.text = source.titleSmall.text;
			lapNumber.text 	= source.lapNumber.text;
			lapTitle.text 	= source.lapTitle.text;
			
			// Copies the atlas key and reinitialises, so the avatar shows the same atlas sprite as
			// the source.
			avatarAtlasShader.m_AtlasKey = source.avatarAtlasShader.m_AtlasKey;
            avatarAtlasShader.Initialise();
			
			// The staff texture moves with the event, so this slot releases its own (unless it shows the
			// same staff member) and takes over the source's, which then no longer releases it.
			if (currentlyLoadedStaffmember != null && currentlyLoadedStaffmember != source.currentlyLoadedStaffmember)
			{
				texture.mainTexture = null;
				rcRTMStaffTextureManager.Instance.ReleaseTexturesForCurrentStaffMember(currentlyLoadedStaffmember.Value);
			}
			currentlyLoadedStaffmember = source.currentlyLoadedStaffmember;
			source.currentlyLoadedStaffmember = null;
			// The source's texture and its cropping rect move together, so the portrait is drawn
			// identically.
			texture.mainTexture = source.texture.mainTexture;
			texture.uvRect = source.texture.uvRect;
			// Enabled states follow the source but stay off when the copied slot is empty.
			avatarTexture.enabled = !isEmpty && source.avatarTexture.enabled;
			texture.enabled = !isEmpty && source.texture.enabled;
			
			if(originalColour == Color.black)
			{
				originalColour = background.color;
			}
		}
		
		public void WarmUpFontsStart()
		{
			rtmRaceManager.WarmUpFonts(titleBig);
		}
		
		public void WarmUpFontsEnd()
		{
			titleBig.text = string.Empty;
		}
		
		/// <summary>
		/// Fills the slot with a new event. It sets the texts, releases any staff texture it held,
		/// then picks the icon from spriteChoice. Atlas icons use avatarTexture with an atlas key.
		/// Staff icons acquire a driver or mechanic portrait in a happy or upset expression and
		/// apply the rounded-bottom material. lapTitle keeps whatever text it had.
		/// </summary>
		public void Assign(int lap, rtmRaceManager.DisplayEvent dEvent)
		{
			if(originalColour == Color.black)
			{
				originalColour = background.color;
			}
			
			titleBig.text = dEvent.eventTitle;
			titleSmall.text = dEvent.eventDescription;
			lapNumber.text = lap.ToString();
			avatarTexture.enabled = false;
			texture.enabled = false;
			
			// Portraits show only the upper half of their texture: the rect starts at v = 0.5 and
			// is 0.5 high.
			texture.uvRect = new Rect(0f, 0.5f, 1f, 0.5f);
			
			// imod is never changed, so the texture offset passed to the material below is always
			// (0, 0).
			Vector2 imod = Vector2.zero;
			int oldw;
			int oldh;
			
			// Releases the previous portrait before a new one can be acquired, so the slot never
			// holds two.
			if (currentlyLoadedStaffmember != null)
			{
				texture.mainTexture = null;
				rcRTMStaffTextureManager.Instance.ReleaseTexturesForCurrentStaffMember(currentlyLoadedStaffmember.Value); 
		    	currentlyLoadedStaffmember = null;
			}

            switch(dEvent.spriteChoice)
            {
                case rtmRaceManager.DisplayEvent.SpriteOptions.Block:
                    avatarTexture.enabled = true;
                    texture.enabled = false;
                    avatarAtlasShader.m_AtlasKey = "Block";
                    avatarAtlasShader.m_MaintainOriginalDimensions = true;
                    avatarAtlasShader.Initialise();
                    break;
                case rtmRaceManager.DisplayEvent.SpriteOptions.chequeredFlag:
                    avatarTexture.enabled = true;
                    texture.enabled = false;
                    avatarAtlasShader.m_AtlasKey = "Chequered Flag";
                    avatarAtlasShader.m_MaintainOriginalDimensions = true;
                    avatarAtlasShader.Initialise();
                    break;
                case rtmRaceManager.DisplayEvent.SpriteOptions.Crash:
                    avatarTexture.enabled = true;
                    texture.enabled = false;
                    avatarAtlasShader.m_AtlasKey = "Crash";
                    avatarAtlasShader.m_MaintainOriginalDimensions = true;
                    avatarAtlasShader.Initialise();
                    break;
                case rtmRaceManager.DisplayEvent.SpriteOptions.DriverHappy:
                avatarTexture.enabled	= false;
                texture.enabled			= true;

				currentlyLoadedStaffmember = rcRTMStaffTextureManager.StaffMember.Driver;
			    // At or before the tutorial state WAITING_FOR_FINISH_PIT_DIALOGUE in enum order,
			    // the mechanic's portrait is shown instead of the driver's.
			    if(rcTutorialController.Instance().CurrentTutorialState <= rcTutorialController.TutorialState.WAITING_FOR_FINISH_PIT_DIALOGUE)
				{
                	currentlyLoadedStaffmember = rcRTMStaffTextureManager.StaffMember.Mechanic;
				}
				else
				{
                	currentlyLoadedStaffmember = rcRTMStaffTextureManager.StaffMember.Driver;
				}

                // The widget size is saved here and written back after the texture is assigned, so
                // it keeps its previous dimensions.
                oldw = texture.width;
                oldh = texture.height;
				texture.mainTexture 	= rcRTMStaffTextureManager.Instance.AcquireTextureForCurrentStaffMember(currentlyLoadedStaffmember.Value, rcRTMStaffTextureManager.StaffExpression.Happy);
				
				texture.width = oldw;
				texture.height = oldh;
				rcRTMStaffTexture_Utility.Instance.SetTextureRoundedBottomMaterial(
					texture,
					0.06f,				//blurWidth
					0.2f,				//elipseHeight
					0f,					//elipseOrgY
					imod.x,				//textureU
					imod.y,				//textureV
					1,					//textureScale
					-0.15f				//yoffset
					);
				// Tells NGUI the widget changed, so the new texture and material are redrawn.
				texture.MarkAsChanged();
                    break;
                case rtmRaceManager.DisplayEvent.SpriteOptions.DriverSad:
                avatarTexture.enabled	= false;
                texture.enabled			= true;
				
			    if(rcTutorialController.Instance().CurrentTutorialState <= rcTutorialController.TutorialState.WAITING_FOR_FINISH_PIT_DIALOGUE)
			    {
			        currentlyLoadedStaffmember = rcRTMStaffTextureManager.StaffMember.Mechanic;
			    }
			    else
			    {
			        currentlyLoadedStaffmember = rcRTMStaffTextureManager.StaffMember.Driver;
			    }
				
                oldw = texture.width;
                oldh = texture.height;

				texture.mainTexture 	= rcRTMStaffTextureManager.Instance.AcquireTextureForCurrentStaffMember(currentlyLoadedStaffmember.Value, rcRTMStaffTextureManager.StaffExpression.Upset);
				
				texture.width = oldw;
				texture.height = oldh;
				rcRTMStaffTexture_Utility.Instance.SetTextureRoundedBottomMaterial(
					texture,
					0.06f,				//blurWidth
					0.2f,				//elipseHeight
					0f,					//elipseOrgY
					imod.x,				//textureU
					imod.y,				//textureV
					1,					//textureScale
					-0.15f				//yoffset
					);
				texture.MarkAsChanged();
                    break;
                case rtmRaceManager.DisplayEvent.SpriteOptions.MechanicalFailure:
                    avatarTexture.enabled = true;
                    texture.enabled = false;
                    avatarAtlasShader.m_AtlasKey = "Mechanical Failure";
                    avatarAtlasShader.m_MaintainOriginalDimensions = true;
                    avatarAtlasShader.Initialise();
                    break;
                case rtmRaceManager.DisplayEvent.SpriteOptions.MechanicHappy:
                avatarTexture.enabled	= false;
                texture.enabled			= true;
                currentlyLoadedStaffmember = rcRTMStaffTextureManager.StaffMember.Mechanic;
                oldw = texture.width;
                oldh = texture.height;
				texture.mainTexture 	= rcRTMStaffTextureManager.Instance.AcquireTextureForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Mechanic, rcRTMStaffTextureManager.StaffExpression.Happy);
				
				texture.width = oldw;
				texture.height = oldh;
				rcRTMStaffTexture_Utility.Instance.SetTextureRoundedBottomMaterial(
					texture,
					0.06f,				//blurWidth
					0.2f,				//elipseHeight
					0f,					//elipseOrgY
					imod.x,				//textureU
					imod.y,				//textureV
					1,					//textureScale
					-0.15f				//yoffset
					);
				texture.MarkAsChanged();
                    break;
                case rtmRaceManager.DisplayEvent.SpriteOptions.MechanicSad:
                avatarTexture.enabled	= false;
                texture.enabled			= true;
				currentlyLoadedStaffmember = rcRTMStaffTextureManager.StaffMember.Mechanic;
                oldw = texture.width;
                oldh = texture.height;
				texture.mainTexture 	= rcRTMStaffTextureManager.Instance.AcquireTextureForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Mechanic, rcRTMStaffTextureManager.StaffExpression.Upset);
				
				texture.width = oldw;
				texture.height = oldh;
				rcRTMStaffTexture_Utility.Instance.SetTextureRoundedBottomMaterial(
					texture,
					0.06f,				//blurWidth
					0.2f,				//elipseHeight
					0f,					//elipseOrgY
					imod.x,				//textureU
					imod.y,				//textureV
					1,					//textureScale
					-0.15f				//yoffset
					);
				texture.MarkAsChanged();
                    break;
                // No icon at all; only the texts and background remain.
                case rtmRaceManager.DisplayEvent.SpriteOptions.none:
                    avatarTexture.enabled = false;
                    texture.enabled = false;
                    break;
                case rtmRaceManager.DisplayEvent.SpriteOptions.Overtake:
                    avatarTexture.enabled = true;
                    texture.enabled = false;
                    avatarAtlasShader.m_AtlasKey = "Overtake";
                    avatarAtlasShader.m_MaintainOriginalDimensions = true;
                    avatarAtlasShader.Initialise();
                    break;

            }

			// Resets the alpha so the background is fully opaque whatever the slot showed before.
			background.alpha = 1f;
		
			// Tint the background for the user's own events.
			if (dEvent.eventIsUser)
			{
				Color tempCol = originalColour;
				// Reduces green by 10% and forces alpha to 1; e.g. (1, 1, 1, 0.8) becomes (1, 0.9,
				// 1, 1).
				tempCol.g *= 0.9f;
				tempCol.a = 1f;
				background.color = tempCol;
			}
			else
			{
				background.color = originalColour;
			}
		}
	}
}
