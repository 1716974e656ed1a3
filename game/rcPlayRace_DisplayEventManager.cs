/*
 * Shows race event messages in a stack of three on-screen panels, with slot 0 holding the newest.
 * Initialise records each panel's start and end positions and loads localised strings into static
 * fields. Each Display method picks a title, character and icon, wraps them in an sDisplayInfo and
 * passes it to DisplayNewEvent. DisplayNewEvent shifts the existing info down one slot, writes the
 * new info into slot 0 and starts a coroutine that slides every panel from its start position to
 * its end position. IsAnimating makes these coroutines take turns, so rapid calls play one after
 * another instead of overlapping.
 */
using UnityEngine;
using System.Collections;

public class rcPlayRace_DisplayEventManager : MonoBehaviour
{
	/// <summary>
	/// Indexed 0 to 2, with slot 0 holding the newest event. The code always reads exactly three
	/// entries, so the array needs at least three.
	/// </summary>
	public rcPlayRace_DisplayEvent[] m_DisplayEvents;
	public rcScreenWiper m_ScreenWiper;

	/// <summary>
	/// Slide time in real seconds. Together with the post delay below, each event holds the panels
	/// for at least 0.8 seconds before the next slide can start.
	/// </summary>
	private const float c_animDuration = 0.5f;
	private const float c_postAnimDelay = 0.3f;
	
	/// <summary>
	/// Per-slot positions set once by Initialise. The animation lerps each panel from its start
	/// entry to its end entry.
	/// </summary>
	private Vector3[] m_displayEventStartPositions;
	private Vector3[] m_displayEventEndPositions;
	/// <summary>
	/// True once a slot has received its first event. These flags control each panel's visibility
	/// and whether slot 2's background fades. Nothing in this class clears them.
	/// </summary>
	private bool[] m_displayEventsActivated;
	
	/// <summary>
	/// Static, so the value is shared by all instances. It is filled by CacheTranslatedStrings and
	/// stays null until that runs.
	/// </summary>
	public static string m_localisedTitlePitStop;
	public static string m_localisedDescCantPit;

	private static string m_localisedTitlePassPitstop;
	private static string m_localisedDescPassPitstop;

	private static string m_localisedTitlePassCrash;
	private static string m_localisedDescPassCrash1;
	private static string m_localisedDescPassCrash2;
	private static string m_localisedDescPassPitstop1;
	private static string m_localisedDescPassPitstop2;

	private static string m_localisedDisplayEventFaster1;
	private static string m_localisedDisplayEventFaster2;
	private static string m_localisedDisplayEventSlower1;
	private static string m_localisedDisplayEventSlower2;

	private static string m_localisedDescDriverFast;
	private static string m_localisedDescDriveMedium;
	private static string m_localisedDescDriveSlow;

	private static string m_localisedTitleRaceEnd;
	private static string m_localisedDescRaceEnd1;
	private static string m_localisedDescRaceEnd2;
	private static string m_localisedTitleRaceStart;
	private static string m_localisedDescRaceStart1;
	private static string m_localisedDescRaceStart2;

	private static string m_localisedTitleFirstLap1;
	private static string m_localisedTitleFirstLap2;
	private static string m_localisedTitleFirstLap3;

	private static string m_localisedTitleEventCorner1;
	private static string m_localisedTitleEventCorner2;
	private static string m_localisedTitleEventChicane1;
	private static string m_localisedTitleEventChicane2;
	private static string m_localisedDescEventCorner1;
	private static string m_localisedDescEventCorner2;

	private static string m_localisedTitleEventSlipstream1;
	private static string m_localisedTitleEventSlipstream2;
	private static string m_localisedDescEventSlipstream1;
	private static string m_localisedDescEventSlipstream2;

	private static string m_localisedTitleEventBlock1;
	private static string m_localisedTitleEventBlock2;
	private static string m_localisedDescEventBlock1;
	private static string m_localisedDescEventBlock2;

	private static string m_localisedTitleEventPitstop1;
	private static string m_localisedTitleEventPitstop2;
	private static string m_localisedDescEventPitstop1;
	private static string m_localisedDescEventPitstop2;

	private static string m_localisedTitleEventPileUp1;
	private static string m_localisedTitleEventPileUp2;
	private static string m_localisedDescEventPileUp1;
	private static string m_localisedDescEventPileUp2;

	private static string m_localisedTitleWinOvertake;
	private static string m_localisedDescWinOvertake1;
	private static string m_localisedDescWinOvertake2;
	private static string m_localisedTitleLoseOvertake;
	private static string m_localisedDescLoseOvertake1;
	private static string m_localisedDescLoseOvertake2;

	private static string m_localisedTitleWinBlock;
	private static string m_localisedDescWinBlock1;
	private static string m_localisedDescWinBlock2;
	private static string m_localisedTitleLoseBlock;
	private static string m_localisedDescLoseBlock1;
	private static string m_localisedDescLoseBlock2;

	private static string m_localisedTitleWinPileUp;
	private static string m_localisedDescWinPileUp1;
	private static string m_localisedDescWinPileUp2;
	private static string m_localisedTitleLosePileUp;
	private static string m_localisedDescLosePileUp1;
	private static string m_localisedDescLosePileUp2;

	private static string m_localisedTitleRejoinRace;
	private static string m_localisedDescRejoinRace1;
	private static string m_localisedDescRejoinRace2;

	private static string m_localisedGainedPlaces;
	private static string m_localisedLostPalces;
	private static string m_localisedDescGravel;

	private static string m_localisedGainedPlacesOne;
	private static string m_localisedLostPalcesOne;
	private static string m_localisedDescGravelOne;

	private static string m_localisedStartingGridGainedPlace;
	private static string m_localisedStartingGridGainedPlaces;
	private static string m_localisedStartingGridLostPlace;
	private static string m_localisedStartingGridLostPlaces;
	private static string m_localisedStartingGridFalseStart;

	private static string m_localisedLabelLap;
	private static string m_localisedHeldPosition;

	private static string m_localisedPosition1st;
	private static string m_localisedPosition2nd;
	private static string m_localisedPosition3rd;
	private static string m_localisedPosition4th;

	/// <summary>
	/// Set only by the animation coroutine while a slide and its post delay are in progress. Other
	/// coroutines poll it to wait their turn.
	/// </summary>
	public bool IsAnimating { get; private set; }


	/// <summary>
	/// Position setup must finish before reset and before any event is shown. Worked example for
	/// slot 2's derived end: if slot 0 sits at y=0 and slot 2 at y=-200, the displacement is -200
	/// and slot 2 ends at y=-400.
	/// </summary>
	public void Initialise( Camera zCommonCamera, UIRoot zRoot )
	{	
		m_ScreenWiper.Initialise( zCommonCamera, zRoot ); 
		
		m_displayEventStartPositions = new Vector3[ 3 ];
		m_displayEventEndPositions = new Vector3[ 3 ];
		
		// The panels' placed positions become the end points for slots 0 and 1 and the start point
		// for slot 2.
		m_displayEventEndPositions[ 0 ] = m_DisplayEvents[ 0 ].transform.position;
		m_displayEventEndPositions[ 1 ] = m_DisplayEvents[ 1 ].transform.position;
		m_displayEventStartPositions[ 2 ] = m_DisplayEvents[ 2 ].transform.position;

		// The screen wiper moves slot 0 using these anchor and side arguments, and the resulting
		// position becomes its start. A new event therefore slides from there into slot 0's placed
		// spot.
		m_ScreenWiper.MoveOffScreenImmediateH( m_DisplayEvents[ 0 ].gameObject, rcScreenWiper.AnchorType.Left, 
			rcScreenWiper.ScreenSide.Right );
		m_displayEventStartPositions[ 0 ] = m_DisplayEvents[ 0 ].transform.position;

		// Slot 1 starts where slot 0 ends, so on each shift the previous newest event appears to
		// move from slot 0's spot down to slot 1's.
		m_DisplayEvents[ 1 ].transform.position = m_displayEventEndPositions[ 0 ];
		m_displayEventStartPositions[ 1 ] = m_DisplayEvents[ 1 ].transform.position;

		// Slot 1 already sits at slot 0's placed position here, so this is the gap from slot 0 to
		// slot 2. Slot 2 then slides on by that same gap.
		Vector3 displacement = m_DisplayEvents[ 2 ].transform.position - m_DisplayEvents[ 1 ].transform.position;
		m_displayEventEndPositions[ 2 ] = m_DisplayEvents[ 2 ].transform.position + displacement;	

		// This array must exist before reset, which reads it. Every flag starts false, so reset
		// hides every panel.
		m_displayEventsActivated = new bool[ 3 ];
		reset(); 
	
		// Runs after the positions are ready, so the strings are loaded before any Display method
		// builds a title.
		CacheTranslatedStrings();
	}
	

	/// <summary>
	/// Snaps every panel back to its start position and shows only the slots that have held an
	/// event. It needs Initialise to have filled the position and flag arrays.
	/// </summary>
	public void reset()
	{
		for( int i = 0; i < 3; ++i )
		{
			m_DisplayEvents[ i ].transform.position = m_displayEventStartPositions[ i ];
			m_DisplayEvents[ i ].SetVisible( m_displayEventsActivated[ i ] );
		}
	}
	

	/// <summary>
	/// Chooses between a starting-grid result message and a random first-lap message. Both show lap
	/// 1.
	/// </summary>
	public void DisplayStartEvents(bool zUseStartingGrid, int zCarsOvertaken, bool zWasFalseStart)
	{
		if (zUseStartingGrid)
		{
			displayStartingGridStartEvents(zCarsOvertaken, zWasFalseStart); 
		}
		else
		{
			displayNormalStartEvents();
		}
	}
	

	/// <summary>
	/// A false start takes priority over any place count. Examples: 1 uses the single-place title;
	/// 3 formats the plural title with 3; -2 formats the lost title with 2 via Mathf.Abs; 0 uses
	/// the held-position title.
	/// </summary>
	private void displayStartingGridStartEvents(int zCarsOvertaken, bool zWasFalseStart)
	{
		string title = m_localisedTitleRaceStart;

		if (zWasFalseStart)
		{
			title = m_localisedStartingGridFalseStart;
		}
		else if (zCarsOvertaken > 0)
		{
			if (zCarsOvertaken == 1)
			{
				title = m_localisedStartingGridGainedPlace;
			}
			else
			{
				title = string.Format(m_localisedStartingGridGainedPlaces, zCarsOvertaken);
			}
		}
		else if (zCarsOvertaken < 0)
		{
			if (zCarsOvertaken == -1)
			{
				title = m_localisedStartingGridLostPlace;
			}
			else
			{
				title = string.Format(m_localisedStartingGridLostPlaces, Mathf.Abs(zCarsOvertaken));
			}
		}
		else
		{
			title = m_localisedHeldPosition;
		}
		
		// The driver looks sad after a false start or after losing places. The driver looks happy
		// when places were gained or held.
		rcPlayRace_DisplayEvent.CharacterDisplayType character = rcPlayRace_DisplayEvent.CharacterDisplayType.DriverSad;
		if (!zWasFalseStart && zCarsOvertaken >= 0)
		{
			character = rcPlayRace_DisplayEvent.CharacterDisplayType.DriverHappy;
		}

		// Start events carry lap 1 and no description or icon.
		rcPlayRace_DisplayEvent.sDisplayInfo newDisplayInfo_START = new rcPlayRace_DisplayEvent.sDisplayInfo( 
			title, 
			string.Empty, 
			1,
			m_localisedLabelLap,
			string.Empty,
			character );
 
		DisplayNewEvent( newDisplayInfo_START );
	}
	

	private void displayNormalStartEvents()
	{
		string title = m_localisedTitleRaceStart;

		// Random.Range with integers excludes the upper bound, so 0, 1 and 2 are equally likely
		// and each picks one first-lap title. The initial race-start title is therefore always
		// overwritten.
		int messageType = Random.Range( 0, 3 );
		if( messageType == 0 )
		{
			title = m_localisedTitleFirstLap1;
		}
		else if( messageType == 1 )
		{
			title = m_localisedTitleFirstLap2;
		}
		else
		{
			title = m_localisedTitleFirstLap3;
		}

		rcPlayRace_DisplayEvent.sDisplayInfo newDisplayInfo_START = new rcPlayRace_DisplayEvent.sDisplayInfo( 
			title, 
			string.Empty, 
			1,
			m_localisedLabelLap,
			"Chequered Flag",
			rcPlayRace_DisplayEvent.CharacterDisplayType.NONE );
 
		DisplayNewEvent( newDisplayInfo_START );
	}
	
	
	/// <summary>
	/// Shows the finish event with the given lap number. Random.Range(0, 2) returns 0 or 1, so each
	/// of the two descriptions has even odds.
	/// </summary>
	public void DisplayEndEvents(int zLapNumber)
	{
		// End Race Event
		string title = m_localisedTitleRaceEnd;
		string description = Random.Range( 0, 2 ) == 0 ? m_localisedDescRaceEnd1 : m_localisedDescRaceEnd2;
		
		rcPlayRace_DisplayEvent.sDisplayInfo newDisplayInfo_END = new rcPlayRace_DisplayEvent.sDisplayInfo( 
			title, 
			description, 
			zLapNumber,
			m_localisedLabelLap,
			"Chequered Flag",
			rcPlayRace_DisplayEvent.CharacterDisplayType.NONE );

		DisplayNewEvent( newDisplayInfo_END );
	}

	/// <summary>
	/// The first call activates slot 0, the second slot 1 and the third slot 2. Later calls change
	/// no flags.
	/// </summary>
	public void DisplayNewEvent( rcPlayRace_DisplayEvent.sDisplayInfo zDisplayInfo )
	{    
		if( !m_displayEventsActivated[ 0 ] )
		{
			m_displayEventsActivated[ 0 ] = true;
		}
		else if( !m_displayEventsActivated[ 1 ] )
		{
			m_displayEventsActivated[ 1 ] = true;
		}
		else if( !m_displayEventsActivated[ 2 ] )
		{
			m_displayEventsActivated[ 2 ] = true;
		}
		
		// Runs from slot 2 down, so slot 2 copies slot 1's info before slot 1 is overwritten with
		// slot 0's. A slot whose predecessor has no info keeps what it had.
		for( int i = 2; i >= 1; i-- ) 
		{
			rcPlayRace_DisplayEvent.sDisplayInfo? previousInfo = m_DisplayEvents[ i - 1 ].GetDisplayInfo();
			if( previousInfo.HasValue )
			{
				m_DisplayEvents[ i ].SetDisplayInfo( previousInfo.Value );
			}
		}
		
		// The info is swapped in at once, even while an earlier animation is still playing. Only
		// the slide waits its turn.
		m_DisplayEvents[ 0 ].SetDisplayInfo( zDisplayInfo );
		StartCoroutine( displayNewEventAnim_Coroutine() );
	}	
	

	/// <summary>
	/// Time comes from realtimeSinceStartup, so the slide ignores Time.timeScale. Example: 0.25
	/// seconds after the start the factor is 0.5, and each panel is halfway between its start and
	/// end.
	/// </summary>
	private IEnumerator displayNewEventAnim_Coroutine()
	{
		// Might have had 'DisplayNewEvent' called multiple times rapidly, allow them all to happen
		while( IsAnimating )
		{
			yield return null;
		}
		
		IsAnimating = true;

		float startTime = Time.realtimeSinceStartup;
		float factor = 0;
		
		// Snapping to the start positions makes the shift visible: slot 1 now shows the info that
		// was in slot 0 and begins where slot 0 ended.
		for( int i = 0; i < 3; ++i )
		{
			m_DisplayEvents[ i ].transform.position = m_displayEventStartPositions[ i ];
			m_DisplayEvents[ i ].SetVisible( m_displayEventsActivated[ i ] );
		}
		
		while( factor < 1.0f )
		{
			for( int i = 0; i < 3; ++i )
			{
				m_DisplayEvents[ i ].transform.position = 
					Vector3.Lerp( m_displayEventStartPositions[ i ], m_displayEventEndPositions[ i ], factor );
			}
			
			// Only an activated slot 2 fades its background, moving from white toward s_FadeColour
			// as it slides.
			if( m_displayEventsActivated[ 2 ] )
			{
				m_DisplayEvents[ 2 ].m_BackgroundSprite.color = 
					Color.Lerp( Color.white, rcPlayRace_DisplayEvent.s_FadeColour, factor );
			}
			
			yield return null;
			
			factor = ( Time.realtimeSinceStartup - startTime ) / c_animDuration;
		}
		
		// The loop exits without drawing a frame at factor 1, so positions and colour are set to
		// their final values here.
		for( int i = 0; i < 3; ++i )
		{
			m_DisplayEvents[ i ].transform.position = m_displayEventEndPositions[ i ];
		}
		
		if( m_displayEventsActivated[ 2 ] )
		{
			m_DisplayEvents[ 2 ].m_BackgroundSprite.color = rcPlayRace_DisplayEvent.s_FadeColour;
		}

		// Wait a little after anim finishes so events don't just follow each other too fast
		yield return StartCoroutine( rcUtils.WaitForSecondsFrozen( c_postAnimDelay ) );
		
		// Cleared only after the post delay, so the next queued slide starts at least
		// c_postAnimDelay later.
		IsAnimating = false;
	}
	
	
	/// <summary>
	/// positionChange is negative for places gained and positive for places lost. The success flag
	/// picks the win or lose title, except for pit stops, which always use the rejoin title. An
	/// unlisted minigame type leaves the title empty and the character NONE, but any place-change
	/// text is still added.
	/// </summary>
	public void DisplayMicroGameResults(rcMicroGameResults zResults, int zlapNumber, int positionChange)
	{
		// Title
		string title = string.Empty;
		string description = string.Empty;
		
		rcPlayRace_DisplayEvent.CharacterDisplayType character = rcPlayRace_DisplayEvent.CharacterDisplayType.NONE;
		
		switch (zResults.minigameType)
		{
		case rtmRaceUtils.MiniGames.Block:
			{
				if (zResults.success)
				{
					title = m_localisedTitleWinBlock;
					// A success shows a happy driver or a happy mechanic with even odds. A failure
					// always shows the sad driver.
					character = Random.Range( 0, 2 ) == 0 ? rcPlayRace_DisplayEvent.CharacterDisplayType.DriverHappy : rcPlayRace_DisplayEvent.CharacterDisplayType.MechanicHappy;
				}
				else
				{
					title = m_localisedTitleLoseBlock;
					character = rcPlayRace_DisplayEvent.CharacterDisplayType.DriverSad;
				}
				break;
			}
		case rtmRaceUtils.MiniGames.CornerOvertake:
			{
				if (zResults.success)
				{
					title = m_localisedTitleWinOvertake;
					character = Random.Range( 0, 2 ) == 0 ? rcPlayRace_DisplayEvent.CharacterDisplayType.DriverHappy : rcPlayRace_DisplayEvent.CharacterDisplayType.MechanicHappy;
				}
				else
				{
					title = m_localisedTitleLoseOvertake;
					character = rcPlayRace_DisplayEvent.CharacterDisplayType.DriverSad;
				}
				break;
			}
		case rtmRaceUtils.MiniGames.PileUpAvoid:
			{
				if (zResults.success)
				{
					title = m_localisedTitleWinPileUp;
					character = Random.Range( 0, 2 ) == 0 ? rcPlayRace_DisplayEvent.CharacterDisplayType.DriverHappy : rcPlayRace_DisplayEvent.CharacterDisplayType.MechanicHappy;
				}
				else
				{
					title = m_localisedTitleLosePileUp;
					character = rcPlayRace_DisplayEvent.CharacterDisplayType.DriverSad;
				}
				break;
			}
		// Pit
		case rtmRaceUtils.MiniGames.PitStopTyres:
		case rtmRaceUtils.MiniGames.PitStopFuel:
			{
				title = m_localisedTitleRejoinRace;
				character = Random.Range( 0, 2 ) == 0 ? rcPlayRace_DisplayEvent.CharacterDisplayType.DriverHappy : rcPlayRace_DisplayEvent.CharacterDisplayType.MechanicHappy;
				break;
			}
		
		case rtmRaceUtils.MiniGames.StraightOvertake:
			{
				if (zResults.success)
				{
					title = m_localisedTitleWinOvertake;
					character = Random.Range( 0, 2 ) == 0 ? rcPlayRace_DisplayEvent.CharacterDisplayType.DriverHappy : rcPlayRace_DisplayEvent.CharacterDisplayType.MechanicHappy;
				}
				else
				{
					title = m_localisedTitleLoseOvertake;
					character = rcPlayRace_DisplayEvent.CharacterDisplayType.DriverSad;
				}
				break;
			}
		default:
			break;
		}
		
		// The place-change text is appended to the title, while the description stays empty.
		// Example: -2 appends the plural gained string formatted with 2, and 1 with gravelHit
		// appends the single-place gravel string.
		if (positionChange < 0)
		{
			//good - position-gained
			title += string.Format(Mathf.Abs(positionChange) == 1 ? m_localisedGainedPlacesOne : m_localisedGainedPlaces, -positionChange);
		}
		else if (positionChange > 0)
		{
			if (zResults.gravelHit)
			{
				title += string.Format(Mathf.Abs(positionChange) == 1 ? m_localisedDescGravelOne : m_localisedDescGravel, positionChange);
			}
			else
			{
				//bad - position-lost
				title += string.Format(Mathf.Abs(positionChange) == 1 ? m_localisedLostPalcesOne : m_localisedLostPalces, positionChange);
			}
		}
		
		rcPlayRace_DisplayEvent.sDisplayInfo newDisplayInfo = new rcPlayRace_DisplayEvent.sDisplayInfo( 
			title, 
			description, 
			zlapNumber,
			m_localisedLabelLap,
			string.Empty,
			character );
		
		DisplayNewEvent( newDisplayInfo );
	}
		
	
	
	/// <summary>
	/// Announces the upcoming microgame with a random title variant and an icon name, then fills
	/// placeholders via formatTitleString. When zPlayerPos is 0, the corner, chicane and slipstream
	/// titles always use variant 1.
	/// </summary>
	public void DisplayNextmicroGame(rcModeBase.Mode zMicroGame, int zlapNumber, int zPlayerPos)
	{
		// Title
		string title = string.Empty;
		
		string description = string.Empty;
		string iconName = string.Empty;

		switch (zMicroGame)
		{
		case rcModeBase.Mode.MicroGame_Block:
			{
				title = Random.Range( 0, 2 ) == 0 ? m_localisedTitleEventBlock1 : m_localisedTitleEventBlock2;
				iconName = "Block";
				break;
			}
		case rcModeBase.Mode.MicroGame_CornerOvertake:
			{
				
				// Random.Range(0, 100) yields 0 to 99, so a ChicanePercentChange of 30 gives a 30
				// percent chance. Both branches record the choice as cross data so the game
				// controller builds the matching corner.
				if ( Random.Range( 0, 100 ) < rtmGameData.Instance.ActiveChampionship.ChicanePercentChange )
				{
					rcObjectMgr.gameController.AddCrossData( "CORNER_TYPE", "ForceChicane" );	// Tell the game controller to force a chicane.

					if( zPlayerPos == 0 )
					{
						title = m_localisedTitleEventChicane1;
					}
					else
					{
						title = Random.Range( 0, 2 ) == 0 ? m_localisedTitleEventChicane1 : m_localisedTitleEventChicane2;
					}

					iconName = "Overtake";
				}
				else  // normal corner
				{
					rcObjectMgr.gameController.AddCrossData( "CORNER_TYPE", "ForceNormal" );	// Tell the game controller to force a normal corner.

					if( zPlayerPos == 0 )
					{
						title = m_localisedTitleEventCorner1;
					}
					else
					{
						title = Random.Range( 0, 2 ) == 0 ? m_localisedTitleEventCorner1 : m_localisedTitleEventCorner2;
					}

					iconName = "Overtake";
				}
				
				break;
			}
		case rcModeBase.Mode.MicroGame_PileUpAvoid:
			{
				title = Random.Range( 0, 2 ) == 0 ? m_localisedTitleEventPileUp1 : m_localisedTitleEventPileUp2;
				iconName = "Overtake";
				break;
			}
		case rcModeBase.Mode.MicroGame_PitStopFuel:
			{
				title = Random.Range( 0, 2 ) == 0 ? m_localisedTitleEventPitstop1 : m_localisedTitleEventPitstop2;

				iconName = "fuelpipe";
				break;
			}
		case rcModeBase.Mode.MicroGame_PitStopTyres:
			{
				title = Random.Range( 0, 2 ) == 0 ? m_localisedTitleEventPitstop1 : m_localisedTitleEventPitstop2;
				
				iconName = "wheel";
				break;
			}
		case rcModeBase.Mode.MicroGame_SlipStream:
			{
				if( zPlayerPos == 0 )
				{
					title = m_localisedTitleEventSlipstream1;
				}
				else
				{
					title = Random.Range( 0, 2 ) == 0 ? m_localisedTitleEventSlipstream1 : m_localisedTitleEventSlipstream2;
				}

				iconName = "Overtake";
				break;
			}
		default:
			break;
		}
		
		// Runs for every type, including the default case with an empty title.
		title = formatTitleString( title, zPlayerPos );

		rcPlayRace_DisplayEvent.sDisplayInfo newDisplayInfo = new rcPlayRace_DisplayEvent.sDisplayInfo( 
			title, 
			description, 
			zlapNumber,
			m_localisedLabelLap,
			iconName,
			rcPlayRace_DisplayEvent.CharacterDisplayType.NONE );
		
		DisplayNewEvent( newDisplayInfo );
	}
	

	/// <summary>
	/// Replaces "{team name}" with the player's team name and "{position-1}" with zPlayerPos
	/// followed by an ordinal suffix. Positions 1, 2 and 3 get their own suffix, and any other
	/// value gets the 4th suffix. For example, 2 becomes "2" plus the 2nd suffix, and 5 becomes "5"
	/// plus the 4th suffix.
	/// </summary>
	private string formatTitleString( string zTitle, int zPlayerPos )
	{
		zTitle = zTitle.Replace( "{team name}", rcObjectMgr.playerSettings.teamName );

		string position = m_localisedPosition4th;

		if( zPlayerPos == 1 )
		{
			position = m_localisedPosition1st;
		}
		else if( zPlayerPos == 2 )
		{
			position = m_localisedPosition2nd;
		}
		else if( zPlayerPos == 3 )
		{
			position = m_localisedPosition3rd;
		}

		zTitle = zTitle.Replace( "{position-1}", zPlayerPos.ToString() + position );

		return zTitle;
	}
	

	/// <summary>
	/// Loads the localised strings into the static fields. The Display methods read these fields,
	/// so this must run before any of them. A format string that is still null would make
	/// string.Format throw ArgumentNullException.
	/// </summary>
	public static void CacheTranslatedStrings()
	{
		// Racing - Event Title Box
		m_localisedTitleRaceStart				= Localization.Get ("TITLE_RACE_START"					   );
		m_localisedDescRaceStart1				= Localization.Get ("DESCRIPTION_RACE_START1"              );
		m_localisedDescRaceStart2				= Localization.Get ("DESCRIPTION_RACE_START2"              );
		m_localisedTitleFirstLap1				= Localization.Get ("TITLE_RACE_FIRST_LAP1"                );
		m_localisedTitleFirstLap2				= Localization.Get ("TITLE_RACE_FIRST_LAP2"                );
		m_localisedTitleFirstLap3				= Localization.Get ("TITLE_RACE_FIRST_LAP3"                );

		// Racing - Finish Line Event
		m_localisedTitleRaceEnd 				= Localization.Get ("TITLE_RACE_END"                       );
		m_localisedDescRaceEnd1 				= Localization.Get ("DESCRIPTION_RACE_END1"                );
		m_localisedDescRaceEnd2 				= Localization.Get ("DESCRIPTION_RACE_END2"                );

		// Racing - PIT STOP Event
		m_localisedTitlePitStop 				= Localization.Get ("TITLE_RACE_PIT_STOP"                  );
		m_localisedTitlePitStop 				= Localization.Get ("TITLE_RACE_PASS_PITSTOP"              );
															                                               
		m_localisedTitlePassPitstop				= Localization.Get ("TITLE_RACE_PASS_PITSTOP"              );
		m_localisedDescPassPitstop1				= Localization.Get ("DESCRIPTION_RACE_PASS_PITSTOP1"       );
		m_localisedDescPassPitstop2				= Localization.Get ("DESCRIPTION_RACE_PASS_PITSTOP2"       );
                                                                                                           
		m_localisedTitlePassCrash				= Localization.Get ("TITLE_RACE_FAIL_SLIPSTREAM_CRASH"     );
		m_localisedDescPassCrash1				= Localization.Get ("DESCRIPTION_RACE_PASS_CRASH1"         );
		m_localisedDescPassCrash2				= Localization.Get ("DESCRIPTION_RACE_PASS_CRASH2"         );

		// Race Day 2
		m_localisedTitleEventCorner1 			= Localization.Get ("DISPLAY_EVENT_CORNER1"                );
		m_localisedTitleEventCorner2 			= Localization.Get ("DISPLAY_EVENT_CORNER2"                );
		m_localisedTitleEventChicane1 			= Localization.Get ("DISPLAY_EVENT_CHICANE1"               );
		m_localisedTitleEventChicane2 			= Localization.Get ("DISPLAY_EVENT_CHICANE2"               );
		m_localisedDescEventCorner1 			= Localization.Get ("DESCRIPTION_RACE_OVERTAKE1"           );
		m_localisedDescEventCorner2 			= Localization.Get ("DESCRIPTION_RACE_OVERTAKE2"           );
		m_localisedTitleEventSlipstream1		= Localization.Get ("DISPLAY_EVENT_SLIP1"                  );
		m_localisedTitleEventSlipstream2		= Localization.Get ("DISPLAY_EVENT_SLIP2"                  );
		m_localisedDescEventSlipstream1			= Localization.Get ("DESCRIPTION_RACE_SLIPSTREAM1"         );
		m_localisedDescEventSlipstream2			= Localization.Get ("DESCRIPTION_RACE_SLIPSTREAM2"         );
		m_localisedTitleEventBlock1				= Localization.Get ("DISPLAY_EVENT_BLOCK1"                 );
		m_localisedTitleEventBlock2				= Localization.Get ("DISPLAY_EVENT_BLOCK2"                 );
		m_localisedDescEventBlock1				= Localization.Get ("DESCRIPTION_RACE_BLOCK1"              );
		m_localisedDescEventBlock2				= Localization.Get ("DESCRIPTION_RACE_BLOCK2"              );
		m_localisedTitleEventPitstop1			= Localization.Get ("DISPLAY_EVENT_PITSTOP1"               );
		m_localisedTitleEventPitstop2			= Localization.Get ("DISPLAY_EVENT_PITSTOP2"               );
		m_localisedDescEventPitstop1			= Localization.Get ("DESCRIPTION_RACE_PIT_STOP1"           );
		m_localisedDescEventPitstop2			= Localization.Get ("DESCRIPTION_RACE_PIT_STOP2"           );
		m_localisedTitleEventPileUp1			= Localization.Get ("DISPLAY_EVENT_PILEUP1"                );
		m_localisedTitleEventPileUp2			= Localization.Get ("DISPLAY_EVENT_PILEUP2"                );
		m_localisedDescEventPileUp1				= Localization.Get ("DESCRIPTION_RACE_PILEUP1"             );
		m_localisedDescEventPileUp2				= Localization.Get ("DESCRIPTION_RACE_PILEUP2"             );

		// Race Day 2 - Win/Lose Titles & Descriptions
		m_localisedTitleWinOvertake				= Localization.Get ("TITLE_RACE_WIN_OVERTAKE"              );
		m_localisedDescWinOvertake1				= Localization.Get ("DESCRIPTION_RACE_WIN_OVERTAKE1"       );
		m_localisedDescWinOvertake2				= Localization.Get ("DESCRIPTION_RACE_WIN_OVERTAKE2"       );

		m_localisedTitleLoseOvertake			= Localization.Get ("TITLE_RACE_LOSE_OVERTAKE"             );
		m_localisedDescLoseOvertake1			= Localization.Get ("DESCRIPTION_RACE_LOSE_OVERTAKE1"      );
		m_localisedDescLoseOvertake2			= Localization.Get ("DESCRIPTION_RACE_LOSE_OVERTAKE2"      );
		
		m_localisedTitleWinBlock				= Localization.Get ("TITLE_RACE_WIN_BLOCK"                 );
		m_localisedDescWinBlock1				= Localization.Get ("DESCRIPTION_RACE_WIN_BLOCK1"          );
		m_localisedDescWinBlock2				= Localization.Get ("DESCRIPTION_RACE_WIN_BLOCK2"          );
		
		m_localisedTitleLoseBlock				= Localization.Get ("TITLE_RACE_LOSE_BLOCK"                );
		m_localisedDescLoseBlock1				= Localization.Get ("DESCRIPTION_RACE_LOSE_BLOCK1"         );
		m_localisedDescLoseBlock2				= Localization.Get ("DESCRIPTION_RACE_LOSE_BLOCK2"         );

		m_localisedTitleWinPileUp				= Localization.Get ("TITLE_RACE_WIN_PILEUP"                );
		m_localisedDescWinPileUp1				= Localization.Get ("DESCRIPTION_RACE_WIN_PILEUP1"         );
		m_localisedDescWinPileUp2				= Localization.Get ("DESCRIPTION_RACE_WIN_PILEUP2"         );
		
		m_localisedTitleLosePileUp				= Localization.Get ("TITLE_RACE_LOSE_PILEUP"               );
		m_localisedDescLosePileUp1				= Localization.Get ("DESCRIPTION_RACE_LOSE_PILEUP1"        );
		m_localisedDescLosePileUp2				= Localization.Get ("DESCRIPTION_RACE_LOSE_PILEUP2"        );
	
		m_localisedTitleRejoinRace				= Localization.Get ("TITLE_RACE_REJOIN"                    );
		m_localisedDescRejoinRace1				= Localization.Get ("DESCRIPTION_RACE_REJOIN1"             );
		m_localisedDescRejoinRace2				= Localization.Get ("DESCRIPTION_RACE_REJOIN2"             );
	
		m_localisedGainedPlaces					= Localization.Get ("DESCRIPTION_AND_GAINED_PLACES"        );
		m_localisedLostPalces					= Localization.Get ("DESCRIPTION_ALSO_LOST_PLACES"         );
		m_localisedDescGravel					= Localization.Get ("DESCRIPTION_GRAVEL_LOST_PLACES"       );

		m_localisedGainedPlacesOne				= Localization.Get ("DESCRIPTION_AND_GAINED_ONE_PLACE"     );
		m_localisedLostPalcesOne				= Localization.Get ("DESCRIPTION_ALSO_LOST_ONE_PLACE"      );
		m_localisedDescGravelOne				= Localization.Get ("DESCRIPTION_GRAVEL_LOST_ONE_PLACE"    );
		
		m_localisedStartingGridGainedPlace		= Localization.Get ("TITLE_RACE_STARTLINE_GAINED_ONE_RACEDAY_2"  );
		m_localisedStartingGridGainedPlaces		= Localization.Get ("TITLE_RACE_STARTLINE_GAINED_MORE_RACEDAY_2" );
		m_localisedStartingGridLostPlace		= Localization.Get ("TITLE_RACE_STARTLINE_LOST_ONE_RACEDAY_2"    );
		m_localisedStartingGridLostPlaces		= Localization.Get ("TITLE_RACE_STARTLINE_LOST_MORE_RACEDAY_2"   );
		m_localisedStartingGridFalseStart		= Localization.Get ("TITLE_RACE_STARTLINE_FALSE_START_RACEDAY_1" );
		
		// The lap label is passed with every event, alongside its lap number.
		m_localisedLabelLap 					= Localization.Get ("LABEL_LAP"                            );
		m_localisedHeldPosition					= Localization.Get ("TITLE_RACE_WIN_BLOCK2"                );

		m_localisedPosition1st 					= Localization.Get ("POSITION_1ST"                         );
		m_localisedPosition2nd 					= Localization.Get ("POSITION_2ND"                         );
		m_localisedPosition3rd 					= Localization.Get ("POSITION_3RD"                         );
		m_localisedPosition4th 					= Localization.Get ("POSITION_4TH"                         );
	}
}
