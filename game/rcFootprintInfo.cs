/*
 * Describes one toy's peg layout as an asset: peg positions plus indices of the two back axle pegs
 * and optional front, action and weapon pegs. Init, which needs SetScreenSize called first, scales
 * the stored positions into current screen space and orders the axle pair. It then caches the axle
 * distance, every peg in the axle-based local frame, and the accumulated and calibration
 * distances, and scales the positions back. The local-position properties only read those caches,
 * so they are valid only after Init.
 */
using UnityEngine;

public class rcFootprintInfo : ScriptableObject {
	public string toyName;
	public Vector2[] pegPositions;
	public int backPos0, backPos1;
	public int actionPos = -1;
	public int weaponPos = -1;
	public int frontPos;
	public float facingOffset;
	public Vector2 centerOffset;

	// iPad
	private const float targetScreenWidth = 1024.0f; // 1024 or 768
	private const float targetScreenHeight = 768.0f; // 1024 or 768
    /// <summary>
    /// Set by SetScreenSize; ScalePegs divides by them, so they must be nonzero before Init.
    /// </summary>
    public static float screenWidth, screenHeight, screenDpi; 

    public static float iPad2ScreenDpi      = 132f;
    public static float iPadMiniScreenDpi   = 163f;

	// cached values
	private int toyId;
	private float backDist;

	// local coordinate cache
	private Vector2[] localPegPositions;
	private float accumulatedDist;
	private float calibrationDist;
	
	public float backAxleDist
	{
		get{ return backDist; }
	}

	public Vector2 centerOffsetDist
	{
		get { return centerOffset * screenWidth / targetScreenWidth; }
	}
	
	public float AccumulatedDist
	{
		get{ return accumulatedDist; }
	}
	
	public float CalibrationDist
	{
		get{ return calibrationDist; }
	}
	
	public Vector2[] localPos
	{
		get{ return localPegPositions; }
	}
	
	public Vector2 localFrontPos
	{
		// Needs frontPos to be a valid index, so footprints with frontPos −1 must not read it.
		get{ return localPegPositions[ frontPos ]; }
	}

	public Vector2 localActionPos
	{
		get{ return actionPos >= 0 ? localPegPositions[ actionPos ] : Vector2.zero; }
	}

	public Vector2 localWeaponPos
	{
		get{ return weaponPos >= 0 ? localPegPositions[ weaponPos ] : Vector2.zero; }
	}
	
	public void Init()
	{
		// proper scaling
        ScalePegs( true );

		Vector2 axle0 = pegPositions[ backPos0 ];
		Vector2 axle1 = pegPositions[ backPos1 ];
	
		// make sure the order is right
		if( frontPos != -1 )
		{
			Vector2 footTip = pegPositions[ frontPos ];		
			float winding = PlayerInput.CalcWinding( axle0, axle1, footTip ); // > 0 clockwise, < 0 counter-clockwise
			// A positive winding swaps the axle pegs, so the local frame is built from the pair in
			// one fixed order relative to the front peg.
			if( winding > 0.0f )
			{
				Vector2 temp = axle0;
				axle0 = axle1;
				axle1 = temp;
			}
		}
		
		// calc and cache distance
		backDist = Vector2.Distance( axle0, axle1 );	

		// convert to local space
		int index = 0;
		localPegPositions = new Vector2[ pegPositions.Length ];
		foreach( Vector2 pos in pegPositions )
		{
			localPegPositions[ index ++ ] = PlayerInput.CalcLocalCoord( axle0, axle1, pos );
		}
				
		// calc and cache overall size
		CalcAccumulatedDist();
		CalcCalibrationDist();

        // Undoes the scaling done at the start, so pegPositions stays in reference units between
        // calls and repeated Init calls do not compound the scale.
        ScalePegs( false );
				
		// cache hash code
		toyId = toyName.GetHashCode();
	}
	
	public int GetToyId()
	{
		return toyId;
	}
	
	public Rect GetBounds()
	{
		// Starts inverted so the first peg sets every edge; with no pegs the inverted rectangle is
		// returned as is.
		Rect bounds = Rect.MinMaxRect( float.MaxValue, float.MaxValue, float.MinValue, float.MinValue );
		foreach( Vector2 pos in pegPositions )
		{
			bounds.xMin = Mathf.Min( pos.x, bounds.xMin );
			bounds.yMin = Mathf.Min( pos.y, bounds.yMin );
			bounds.xMax = Mathf.Max( pos.x, bounds.xMax );
			bounds.yMax = Mathf.Max( pos.y, bounds.yMax );			
		}
		
		return bounds;
	}
	
	public float CalcBackAxleDist()
	{
		Vector2 axle0 = pegPositions[ backPos0 ];
		Vector2 axle1 = pegPositions[ backPos1 ];
		
		// calc and cache distance
		backDist = Vector2.Distance( axle0, axle1 );	
		
		return backDist;
	}
	
	public float CalcAccumulatedDist()
	{
		accumulatedDist = CalcAccumulatedDist( pegPositions, pegPositions.Length );	
		return accumulatedDist;
	}
	
	public float CalcCalibrationDist()
	{
		Vector2 axle0 = pegPositions[ backPos0 ];
		Vector2 axle1 = pegPositions[ backPos1 ];
		
		if( frontPos >= 0 ) {
			Vector2 footTip = pegPositions[ frontPos ];
			calibrationDist = PlayerInput.CalcAccumulatedDist( axle0, axle1, footTip );
		} else {
			// Without a front peg the calibration distance is just the axle distance.
			calibrationDist = CalcBackAxleDist();
		}
		
		return calibrationDist;
	}
		
	/// <summary>
	/// Sums the distance of every ordered pair, so each unordered pair counts twice: pegs at x = 0,
	/// 3 and 7 give 2 × (3 + 7 + 4) = 28.
	/// </summary>
	public static float CalcAccumulatedDist( Vector2[] pos, int count )
	{
		float calcDist = 0.0f;
		for( int index0 = 0; index0 < count; ++index0 ) {
			for( int index1 = 0; index1 < count; ++index1 ) {
				calcDist += Vector2.Distance( pos[ index1 ], pos[ index0 ] );
			}
		}
		return calcDist;
	}
	
	public void ScalePegs( bool bInvert )
	{
		float xscale = targetScreenWidth / screenWidth; 
		float yscale = targetScreenHeight / screenHeight;
        // Example: a 2048 × 1536 screen at 264 dpi gives xscale = yscale = 0.5 × 0.5 = 0.25,
        // mapping screen pixels to reference units; bInvert uses the reciprocal, 4.
        float scale_dpi = iPad2ScreenDpi / screenDpi;

        xscale *= scale_dpi;
        yscale *= scale_dpi;

        if ( bInvert )
        {
            xscale = 1.0f / xscale;
            yscale = 1.0f / yscale;
        }

        for ( int i = 0; i < pegPositions.Length; ++i )
        {
			pegPositions[i].x *= xscale;
			pegPositions[i].y *= yscale;
        }
	}
	
	public static void SetScreenSize( float width, float height, float dpi )
	{
		screenWidth = width;
		screenHeight = height;
        screenDpi = dpi;
	}
}
