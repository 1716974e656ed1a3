/*
 * Keeps footprint definitions in two tables, those with a front peg and those without, filled from
 * the Footprints resources when the inspector table is empty. Start picks a DPI from the device
 * name and initializes every footprint. Update reinitializes them whenever the screen size or DPI
 * differs from the values last passed to rcFootprintInfo.SetScreenSize. The matching methods treat
 * two touches as the back axle and return the first footprint in table order that fits, so table
 * order decides ties.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class rcFootprintMgr : MonoBehaviour {

	// lookup tables
	public rcFootprintInfo[] footprintTable;
	public rcFootprintInfo[] footprintTable2;	
	
	public float backAxleDistanceThreshold = 10.0f;
	public float distanceThreshold = 10.0f;
	public float actionTolerance = 30.0f;
	public float floatingActionTolerance = 110.0f;
	public float calibrationDistanceTolerance = 25.0f;
	public float screenDpi = rcFootprintInfo.iPad2ScreenDpi;

	public bool enableDebug = false;

	// Use this for initialization
	void Start () {
		// Resources are loaded only when the inspector table is empty; an assigned footprintTable
		// leaves footprintTable2 as assigned too.
		if( footprintTable == null || footprintTable.Length == 0 ) {
			UnityEngine.Object[] infoObjects = Resources.LoadAll( "Footprints", typeof( rcFootprintInfo ) );
			if( infoObjects != null && infoObjects.Length > 0 ) {
				
				List<rcFootprintInfo> infoTable = new List<rcFootprintInfo>();
				List<rcFootprintInfo> infoTable2 = new List<rcFootprintInfo>();
				
				foreach( UnityEngine.Object infoObject in infoObjects ) {
					rcFootprintInfo info = infoObject as rcFootprintInfo;
					
					if( info != null ) {
						// Footprints with frontPos −1 go to the second table, which is matched on
						// axle distance alone.
						if( info.frontPos == -1 ) {
							infoTable2.Add( info );
						} else {
							infoTable.Add( info );
						}
					}
				}
				
				footprintTable = infoTable.ToArray();
				footprintTable2 = infoTable2.ToArray();
			}
			else {
				footprintTable = new rcFootprintInfo[ 0 ];
				footprintTable2 = new rcFootprintInfo[ 0 ];
			}
		}
		
		SetDeviceDPI();
		InitFootprints();
	}
	
	void Update()
	{
		// A rotation or a debug DPI toggle makes these differ, and every footprint's caches are
		// rebuilt on the next frame.
		if( Screen.width != rcFootprintInfo.screenWidth || Screen.height != rcFootprintInfo.screenHeight || screenDpi != rcFootprintInfo.screenDpi ) {
			InitFootprints();
		}
	}
	
	void InitFootprints()
	{
		rcFootprintInfo.SetScreenSize( Screen.width, Screen.height, screenDpi );
		foreach( rcFootprintInfo footprint in footprintTable ) {
			footprint.Init();
		}
		foreach( rcFootprintInfo footprint in footprintTable2 ) {
			footprint.Init();
		}
	}
	
	public rcFootprintInfo GetCurrentFootprint()
	{
		rcFootprintInfo fp = ScriptableObject.CreateInstance<rcFootprintInfo>();
		// The result is never initialized, so its local caches stay empty; ScalePegs(false) only
		// converts the live touch positions into reference units.
		fp.pegPositions = rcObjectMgr.touchTracker.GetTouchPositions();
		fp.ScalePegs( false );
					
		return fp;
	}
	
	struct FootprintMatchInfo {
		public int touchIndex;
		public Vector2 localPos;
	}
	
	public rcFootprintInfo FindMatchingFootprint( int index0, int index1, int numActiveTouches, int[] activeTouchIndices, TouchEntry[] touches, out int matchingFrontIndex )
	{
		Vector2 pos0 = touches[ index0 ].position;
		Vector2 pos1 = touches[ index1 ].position;
		float calcDist = Vector2.Distance( pos0, pos1 );
		
		matchingFrontIndex = -1;
		rcFootprintInfo match = null;
		
		// cache and ignore touches used as the base positions in computation
		FootprintMatchInfo[] matchInfos = new FootprintMatchInfo[ 11 ];
		
		foreach( rcFootprintInfo fp in footprintTable ) {
			
			// exit as soon as possible, this is the most efficient one
			if( Mathf.Abs( fp.backAxleDist - calcDist ) >= backAxleDistanceThreshold ) {
				continue;
			}
			
			int nUsedTouches = 0;
			for( int i = 0; i < numActiveTouches; ++i ) {
				if ( activeTouchIndices[ i ] != index0 && activeTouchIndices[ i ] != index1 ) {
					Vector2 freeTouchPos = touches[ activeTouchIndices[ i ] ].position;
					// Each free touch is expressed in the frame of the two axle touches, the same
					// frame Init used for the footprint's local peg positions.
					matchInfos[ nUsedTouches ].localPos = PlayerInput.CalcLocalCoord( pos0, pos1, freeTouchPos );
					matchInfos[ nUsedTouches ].touchIndex = activeTouchIndices[ i ];
					nUsedTouches++;
				}
			}
			
			// check for front match
			bool hasFrontMatch = false;
			bool hasActionMatch = false;
			bool hasWeaponMatch = false;
			for( int i = 0; i < nUsedTouches; ++i ) {
				float distFromFront = Vector2.Distance( matchInfos[ i ].localPos, fp.localFrontPos );
				
				if ( distFromFront < distanceThreshold ) {
					// validate front direction
					Vector2 frontTouchPos = touches[ matchInfos[ i ].touchIndex ].position;
					float calibDist = PlayerInput.CalcAccumulatedDist( pos0, pos1, frontTouchPos );
					// A touch near the front position counts only if its calibration distance also
					// agrees; when several touches qualify, the last one sets matchingFrontIndex.
					if ( Mathf.Abs( calibDist - fp.CalibrationDist ) < calibrationDistanceTolerance ) {
						matchingFrontIndex = matchInfos[ i ].touchIndex;
						hasFrontMatch = true;
					}
				}
				if ( Vector2.Distance( matchInfos[ i ].localPos, fp.localActionPos ) < distanceThreshold ) {
					hasActionMatch = true;
				}
				if ( Vector2.Distance( matchInfos[ i ].localPos, fp.localWeaponPos ) < distanceThreshold ) {
					hasWeaponMatch = true;
				}
			}

			// this is a fancier/to-be optimized check specifically for matching with 4 touches
			if( numActiveTouches == 4 && hasFrontMatch ) {
				if ( hasActionMatch || hasWeaponMatch ) {
					match = fp;
					break;
				}																						
			}
			
			// Any case with three or more active touches and a front match ends here or in the
			// test above, so a front match is enough whatever the touch count.
			if( numActiveTouches == 5 && hasFrontMatch && hasActionMatch && hasWeaponMatch ) {
				match = fp;
				break;
			} else if ( numActiveTouches >= 3 && hasFrontMatch ) {
				match = fp;
				break;
			}
		}
		
		return match;			
	}
	
	public rcFootprintInfo FindMatchingFootprint2( int index0, int index1, TouchEntry[] touches )
	{
		Vector2 pos0 = touches[ index0 ].position;
		Vector2 pos1 = touches[ index1 ].position;
		float calcDist = Vector2.Distance( pos0, pos1 );
							
		rcFootprintInfo match = null;
		foreach( rcFootprintInfo fp in footprintTable2 ) {
			
			// exit soon as possible, this is the most efficient one
			if( Mathf.Abs( fp.backAxleDist - calcDist ) >= backAxleDistanceThreshold ) {
				continue;
			}

			match = fp;
			break;
		}
		
		return match;			
	}
	
	public void SetDeviceDPI()
	{
        string modelName = rcDeviceName.GetDeviceName();
        // One specific model identifier selects the iPad Mini DPI; every other device gets the
        // iPad 2 value.
        if ( modelName == "iPad2,5" )
        {
            screenDpi = rcFootprintInfo.iPadMiniScreenDpi;
        }
        else
        {
            screenDpi = rcFootprintInfo.iPad2ScreenDpi;
        }
	}

	public void OnGUI()
	{
		if( enableDebug ) {
            // Debug toggle between the two DPI values; Update sees the changed screenDpi and
            // reinitializes the footprints.
            string name = screenDpi == rcFootprintInfo.iPad2ScreenDpi ? "iPad" : "iPad Mini";
            if (GUILayout.Button(name + " (" + screenDpi + " dpi)"))
			{
                if (screenDpi == rcFootprintInfo.iPad2ScreenDpi)
                    screenDpi = rcFootprintInfo.iPadMiniScreenDpi;
                else if (screenDpi == rcFootprintInfo.iPadMiniScreenDpi)
                    screenDpi = rcFootprintInfo.iPad2ScreenDpi;
			}
		}
	}
}
