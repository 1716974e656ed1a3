/*
 * Lays out one marker per racer along a horizontal strip that follows the player's marker. Update
 * waits until the race manager has racers, then replaces any existing markers with fresh prefab
 * instances and links each one to its racer. Markers call LocalPositionFromBarPosition,
 * AlphaFromBarPosition and the neighbour queries every frame, so these rely on the markers array
 * and playerMarker being set. After NewLapNotification, ReadyForProgress turns true once every
 * marker has reached its correct place and one more frame has passed.
 */
using UnityEngine;

public class rcPlayRacePositionDisplay : MonoBehaviour
{
	protected rtmRaceManager	raceManager;
	public rcPlayRacePositionMarker[] markers;
	
	protected bool				isInitialised;
	protected bool				raceInitialised;
	
	public rcPlayRacePositionMarker markerPrefab;
	public GameObject				anchorTo;
	
	private rcPlayRacePositionMarker playerMarker;

	private bool markersAreInOrder = false;
	private float markersHaveBeenInOrderFor = 0f;

	public float					cosOffset			= 1.5f;
	public float					cosMulti			= 1f;
	public float					cosInterMulti		= 1f;
	public float					pixSpread			= 50f;
	public float					barPosPow			= 2f;
	public float					cosSpreadPow		= 3f;

	protected int playerPosition { get { return raceManager.playerRacer.currentPos; } }
	protected int currentLap 	 { get { return raceManager.currentLap; } }
	public int numberOfRacers { get { return raceManager.numberOfRacers; } }
    public rcPlayRacePositionMarker PlayerMarker { get { return playerMarker; } }
    public bool ReadyForProgress
    {
        get { return markersHaveBeenInOrderFor > 0f; }
    }

/// <summary>
/// Stores the manager and snaps to the anchor; the markers are built later in Update, once racers
/// exist.
/// </summary>
public void Initialise(rtmRaceManager _raceManager)
	{
		raceManager 	= _raceManager;
		isInitialised	= true;
		raceInitialised	= false;
		
		// Each axis is rounded down to a whole unit; e.g. (10.7, -3.2, 0) becomes (10, -4, 0).
		Vector3 tmp = anchorTo.transform.position;
		tmp.x = Mathf.Floor (tmp.x);
		tmp.y = Mathf.Floor (tmp.y);
		tmp.z = Mathf.Floor (tmp.z);
		this.transform.position = tmp;
		
	}
	
	void Update()
	{
		if(!raceInitialised)
		{
			TestForRaceInitialised();
		}
		else
		{
			if (!markersAreInOrder)
			{
				markersAreInOrder = this.Inorder ();
			}
			else
			{
				// The timer stops growing at 1 second; only whether it is above zero is read.
				if (markersHaveBeenInOrderFor < 1f)
				{
					markersHaveBeenInOrderFor += Time.deltaTime;
				}
			}
		}

        
		
		// Follows the anchor's local position every frame, floored like in Initialise, whereas
		// Initialise used the world position.
		Vector3 tmp = anchorTo.transform.localPosition;
		tmp.x = Mathf.Floor (tmp.x);
		tmp.y = Mathf.Floor (tmp.y);
		tmp.z = Mathf.Floor (tmp.z);
		this.transform.localPosition = tmp;
	}
	
	private void TestForRaceInitialised()
	{
		if(raceManager && raceManager.GetRacers() != null && raceManager.GetRacers().Count > 0)	//wait until race is initialised
		{
			//remove old markers
			for (int i = 0; i < markers.Length; i++)
			{
				Destroy(markers[i].gameObject);
			}
			
			//instantiate new markers
			markers = new rcPlayRacePositionMarker[numberOfRacers];
			for (int i = 0; i < numberOfRacers; i++)
			{
				GameObject listItem = Instantiate(markerPrefab.gameObject) as GameObject;
				listItem.transform.parent = this.transform;
				listItem.transform.localPosition = Vector3.zero;
				listItem.transform.localScale = markerPrefab.transform.localScale;
				listItem.gameObject.SetActive(true);
				
				markers[i] = listItem.GetComponent<rcPlayRacePositionMarker>();
			}
			
			//Initialise
			for (int i = 0; i < numberOfRacers; i++)
			{
				rtmRacer currentRacer = raceManager.GetRacer(i);
				markers[i].Initialise(currentRacer, this);
				
				if (currentRacer.isPlayer)
				{
					playerMarker = markers[i];
				}
			}

			raceInitialised = true;
		}
	}
	
	/// <summary>
	/// Returns the nearest marker ahead, or null when none is ahead. E.g. with bar positions 0.1,
	/// 0.3 and 0.5, asking from 0.5 gives the marker at 0.3.
	/// </summary>
	public rcPlayRacePositionMarker PositionMarkerOneAhead(rcPlayRacePositionMarker positionMarker)
	{
		float currentBarPosition = positionMarker.currentBarPosition;
		float aheadMarker = -99.9f;
		rcPlayRacePositionMarker result = null;
		for (int i = 0; i < numberOfRacers; i++)
		{
			// A smaller bar position is further ahead. Only markers ahead are considered, and the
			// nearest of them wins.
			if (markers[i].currentBarPosition - currentBarPosition < 0f && markers[i].currentBarPosition - currentBarPosition > aheadMarker)
			{
				aheadMarker = markers[i].currentBarPosition  - currentBarPosition;
				result = markers[i];
			}
		}
		return result;
	}
	
	/// <summary>
	/// Mirror of PositionMarkerOneAhead: the smallest positive gap wins, and the last marker gets
	/// null.
	/// </summary>
	public rcPlayRacePositionMarker PositionMarkerOneBehind(rcPlayRacePositionMarker positionMarker)
	{
		float currentBarPosition = positionMarker.currentBarPosition;
		float aheadMarker = 99.9f;
		rcPlayRacePositionMarker result = null;
		for (int i = 0; i < numberOfRacers; i++)
		{
			if (markers[i].currentBarPosition - currentBarPosition > 0f && markers[i].currentBarPosition - currentBarPosition < aheadMarker)
			{
				aheadMarker = markers[i].currentBarPosition  - currentBarPosition;
				result = markers[i];
			}
		}
		return result;
	}
	
	/// <summary>
	/// Counts the markers strictly ahead, which gives a zero-based place; markers with equal bar
	/// positions share a place.
	/// </summary>
	public int PositionDisplayedOnScreen(rcPlayRacePositionMarker positionMarker)
	{
		int result = 0;
		for (int i = 0; i < numberOfRacers; i++)
		{
			if (markers[i].currentBarPosition < positionMarker.currentBarPosition) 
			{
				result++;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Resets the settle tracking, so ReadyForProgress stays false until all markers are in order
	/// again.
	/// </summary>
	public void NewLapNotification()
	{
		markersAreInOrder = false;
		markersHaveBeenInOrderFor = 0f;
	}
	
	public bool Inorder()
	{
		for (int i = 0; i < numberOfRacers; i++)
		{
			if (!markers[i].AtCorrectPosition())
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Converts a bar position into a local offset. positionalBias shifts the whole strip by the
	/// player's bar position, clamped to 0..1: 350 units right at 0 and 350 left at 1. The gap to
	/// the player times numberOfRacers measures distance in places; with 10 racers a gap of 0.2 is
	/// 2 places.
	/// </summary>
	public Vector3 LocalPositionFromBarPosition(float barPosition, int racePosition, bool player)
	{
		Vector3 positionalBias = Vector3.Lerp(new Vector3(1f, 0f, 0f), new Vector3(-1f, 0f, 0f), this.playerMarker.currentBarPosition) * 350f;
		float relativeBarPosition = (this.playerMarker.currentBarPosition - barPosition) * numberOfRacers;
		
		float cosVal = relativeBarPosition * cosInterMulti;
		float cosMod = 1f;
		// Inside ±pi places, other racers get cosMod between 2, next to the player, and 1, at pi
		// places away, with cosMulti 1; the player's own marker keeps 1.
		if (!player && cosVal < Mathf.PI && cosVal > -Mathf.PI) 
		{
			cosMod = (1.5f + Mathf.Cos (cosVal) * 0.5f) * cosMulti;
		}
		// The magnitude is raised to barPosPow while the sign is kept. E.g. 2 places behind with
		// defaults gives cosMod ≈ 1.29, then (2.58)² ≈ 6.66, times 50 ≈ 333 units left of the
		// bias.
		relativeBarPosition = Mathf.Pow (Mathf.Abs((relativeBarPosition * cosMod)), barPosPow) * Mathf.Sign (relativeBarPosition);
		Vector3 localPosition = new Vector3 (pixSpread, 0f, 0f) * relativeBarPosition;

		
		return positionalBias + localPosition;
	}
	
	/// <summary>
	/// Fully opaque within ±440 units of the strip centre. Beyond that, alpha drops by about 0.027
	/// per unit; e.g. at x = 470 it is 1 - 4 × 0.2 = 0.2. Because only the scaled distance is
	/// clamped, results range from -3 to 1.
	/// </summary>
	public float AlphaFromBarPosition(float barPosition, int racePosition, bool player)
	{
		float posX = LocalPositionFromBarPosition(barPosition, racePosition, player).x;
		float hiddenWidth = 880f * 0.5f;
		
		if (posX < hiddenWidth && posX > -hiddenWidth)
		{
			return 1f;
		}
		
		if (posX > 0f)
		{
			posX -= hiddenWidth;
		}
		else
		{
			posX += hiddenWidth;
		}
		posX *= 0.00666f;
		posX = Mathf.Abs(posX);
		posX = Mathf.Clamp01(posX);
		return 1f - (posX * 4f);
	}
}
