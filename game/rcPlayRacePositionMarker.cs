/*
 * Moves one racer's marker along the position strip. A float bar position eases each frame towards
 * the racer's place divided by the racer count, and the display turns it into a position and an
 * alpha. Movement_Stablise and Movement_Order add to a momentum that is clamped, applied and then
 * damped, so markers slide rather than jump. The on-screen place is recounted through the display
 * from all markers' bar positions, and the display also uses it to tell whether every marker has
 * settled. Update does nothing until Initialise has run.
 */
using UnityEngine;

public class rcPlayRacePositionMarker : MonoBehaviour
{
	public 	UILabel 	textLabel;
	public 	UISprite	arrowSprite;
	public 	UISprite	pitIcon;
	
	public float currentBarPosition;
	protected float currentBarMomentum;
	
	public int currentRacePosition;
	protected rtmRacer racer;
	
	protected rcPlayRacePositionDisplay positionDisplay;
	
	protected int goalRacePosition { get { return racer.currentPos; } }

	public rtmRacer Racer { get { return this.racer; } }
	
	protected bool initialised;
	
	public bool triggerOut;
	
	protected Vector3 arrowStartPos;
	protected Vector3 pitIconStartPos;
	protected Vector3 startScale;
	protected Color goalColor = Color.white;
	
	protected Vector3 playerIconOffset = Vector3.zero;
	
	public void Initialise(rtmRacer assignedRacer, rcPlayRacePositionDisplay displayController)
	{
		initialised = false;
		
		// Start transforms are recorded before the player styling below changes them.
		arrowStartPos = this.arrowSprite.transform.localPosition;
		startScale = this.transform.localScale;
		pitIconStartPos = pitIcon.transform.localPosition;
		
		positionDisplay = displayController;

		racer = assignedRacer;
		currentRacePosition = assignedRacer.currentPos;
		
		// Starting at the aimed position avoids an initial slide from zero.
		currentBarPosition 	= this.AimedBarPosition();
		currentBarMomentum	= 0f;
		
		initialised = true;
		
		textLabel.gameObject.SetActive(true);		
		
		this.name = racer.DriverName;
		// The player's marker is doubled in size. Its arrow and pit icon are moved a quarter of
		// the way towards y = 0, and it is drawn at depth 60 above the others' 45. It is also
		// raised by 11 units.
		if (racer.isPlayer)
		{
			this.transform.localScale = startScale * 2f;
			arrowSprite.transform.localPosition = arrowStartPos - new Vector3(0f, arrowStartPos.y * 0.25f, 0f) ;
			pitIcon.transform.localPosition = pitIconStartPos - new Vector3(0f, pitIconStartPos.y * 0.25f, 0f);
			textLabel.depth = 60;
			arrowSprite.depth = 60;
			textLabel.color = Color.white;
			textLabel.effectColor = Color.black;
			playerIconOffset = new Vector3(0f, 11f, 0f);
		}
		else
		{
			this.transform.localScale = startScale;
			arrowSprite.transform.localPosition = arrowStartPos;
			textLabel.depth = 45;
			arrowSprite.depth = 45;
				textLabel.color = Color.black;
				textLabel.effectColor = Color.white;
			playerIconOffset = Vector3.zero;
		}
		this.transform.localPosition = Vector3.zero + playerIconOffset;
		pitIcon.enabled = false;
	}
	
	void Update()
	{
		if(initialised)
		{
			
			currentRacePosition = RacePositionOnScreen();
			
			Movement_Stablise();
			Movement_Order();
			Movement_Flock();
		
			// The label is rewritten when it differs from the plain one-based number; the player's
			// label gets an ordinal suffix.
			if(textLabel.text != string.Empty + (currentRacePosition + 1))
			{
				if(racer.isPlayer)
				{
					textLabel.text	= PlaceToStringPosition(currentRacePosition + 1);
				}
				else
				{
					textLabel.text	= string.Empty + (currentRacePosition + 1);
				}
			}

			// Momentum is capped at ±0.05 bar units per frame, and the position is kept within
			// ±1.25.
			currentBarMomentum = Mathf.Clamp(currentBarMomentum, -0.05f, 0.05f);
			currentBarPosition += currentBarMomentum;
			currentBarPosition = Mathf.Clamp(currentBarPosition, -1.25f, 1.25f);
			
			Vector3 tmp = positionDisplay.LocalPositionFromBarPosition(currentBarPosition, racer.currentPos, racer.isPlayer) + playerIconOffset;
			tmp.x = Mathf.Floor (tmp.x);
			tmp.y = Mathf.Floor (tmp.y);
			tmp.z = Mathf.Floor (tmp.z);
			this.transform.localPosition = tmp;
			float alpha = positionDisplay.AlphaFromBarPosition(currentBarPosition, racer.currentPos, racer.isPlayer);
			
			// The player's marker and any marker within one place of it stay fully opaque however
			// far they sit from the centre.
			if (racer.isPlayer || Mathf.Abs(this.currentRacePosition - positionDisplay.PlayerMarker.currentRacePosition) < 2)
			{
				alpha = 1f;
			}
			
			textLabel.alpha = alpha;
			arrowSprite.alpha = alpha;
			pitIcon.alpha = alpha;
			
			// Keeping 30% of the momentum damps the motion; with no new push, 0.05 becomes 0.015
			// and then 0.0045.
			currentBarMomentum *= 	0.3f;
			
			// Recomputed every frame from the racer's lap icon, so a value set through SetPit
			// lasts only until the next Update.
			pitIcon.enabled = racer.lapIcon == rtmRaceUtils.LapIcon.Pit && !racer.isPlayer;
			
			if(triggerOut)
			{
				triggerOut = false;
			}
		}
	}
	
	/// <summary>
	/// Places 1 to 3 get their own localized suffixes, and every other place uses the POSITION_4TH
	/// text; e.g. 7 gives "7" followed by that text.
	/// </summary>
	private string PlaceToStringPosition(int place)
	{
		string position = string.Empty;

		switch(place)
		{
			case 1:
				position = "1" + Localization.Get("POSITION_1ST");
				break;
			case 2:
				position = "2" + Localization.Get("POSITION_2ND");
				break;
			case 3:
				position = "3" + Localization.Get("POSITION_3RD");
				break;
			default:
				position = place.ToString() + Localization.Get("POSITION_4TH");
				break;
		}

		return position;
	}

	public void SetPit(bool isPitting)
	{
		pitIcon.enabled = isPitting;
	}
	
	private void Movement_Stablise()
	{
		// Pulls towards AimedBarPosition at 1.5 × the gap per second; e.g. a gap of 0.1 at 60 fps
		// adds 0.0025 per frame.
		currentBarMomentum += ((this.AimedBarPosition() - currentBarPosition) * 0.15f) * Time.deltaTime * 10f;	
	}
	
	private void Movement_Order()
	{
		// Pushes by place difference; e.g. a goal of 2 with place 4 shown adds -0.05 per second,
		// moving the marker ahead.
		currentBarMomentum += ((goalRacePosition - currentRacePosition) * 0.0025f) * Time.deltaTime * 10f;
	}
	
	private void Movement_Flock()
	{}
	
	private int RacePositionOnScreen() 
		{ return positionDisplay.PositionDisplayedOnScreen( this ); }
	
	private rcPlayRacePositionMarker NextMarkerUp()
		{ return positionDisplay.PositionMarkerOneAhead( this ); }
	
	private rcPlayRacePositionMarker NextMarkerDown()
		{ return positionDisplay.PositionMarkerOneBehind( this ); }
	
	/// <summary>
	/// Goal place over racer count; e.g. place 3 of 10 gives 0.3. The goal is compared with the
	/// zero-based on-screen place in AtCorrectPosition, so it is treated as zero-based too.
	/// </summary>
	public float AimedBarPosition() 
		{ return (float)goalRacePosition / (float)positionDisplay.numberOfRacers; }
	
	/// <summary>
	/// Settled when the on-screen place matches the racer's actual place; the display's Inorder
	/// checks this for every marker.
	/// </summary>
	public bool AtCorrectPosition() 
		{ return currentRacePosition == goalRacePosition; }
}
