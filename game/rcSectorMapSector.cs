/*
 * One cell of a sector map, active in edit mode as well as play mode. The cell is a ring of
 * points. Edge i runs from point i to point (i+1) mod numEdges, and edgeSectors[i] holds the
 * neighbouring sector across that edge. Surface flags pack into and unpack from a bit field.
 * Inside tests work in the horizontal plane: crossing an edge with Vector3.up gives an edge normal
 * with no Y part, so height is ignored.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class rcSectorMapSector : MonoBehaviour
{
	// Sector can have between 3 and 4 edges (limited as i only render as quads)
	public rcSectorMapPoint[] points = new rcSectorMapPoint[4];

	// Null means edge of map
	public rcSectorMapSector[] edgeSectors = new rcSectorMapSector[4];

	public rcSectorMapSector[] routeAtEdge0;
	public rcSectorMapSector[] routeAtEdge1;
	public rcSectorMapSector[] routeAtEdge2;
	public rcSectorMapSector[] routeAtEdge3;

	public float localYOffset;
	public bool isTrack			= false;
	public bool isGrass			= false;
	public bool isGravel		= false;
	public bool isSand			= false;
	public bool isRumbleStrip	= false;
	public bool isCornerCutting	= false;
	public bool isWrongTurn		= false;
	public bool isPavement		= false;

	public int	indexID		= -1;
	public int userData     = 0;

	public rcSectorMapSector() {
	}

	public int numEdges
	{
		get{ return points.Length; }
	}

	public float routeID {
		get;
		set;
	}

	public rcSectorMap parentSectorMap
	{
		// Requires a parent transform. The result is null if that parent has no rcSectorMap
		// component.
		get{ return transform.parent.GetComponent<rcSectorMap> (); }
	}


	/// <summary>
	/// Bits: track 1, grass 2, gravel 4, sand 8, rumble strip 16, pavement 32. For example, track
	/// and sand together give 9. isCornerCutting and isWrongTurn are not packed.
	/// </summary>
	public int viewBits
	{
		get{ 
			int		bits = 0;
			bits |= (isTrack		?	1					: 0);
			bits |= (isGrass		?	1	<< 1			: 0);			
			bits |= (isGravel		?	1	<< 2			: 0);			
			bits |= (isSand			?	1	<< 3			: 0);			
			bits |= (isRumbleStrip	?	1	<< 4			: 0);			
			bits |= (isPavement		?	1	<< 5	: 0);			
			return bits;
		}
	}

	/// <summary>
	/// Write-only inverse of viewBits. Setting 9 turns on isTrack and isSand and clears the other
	/// four packed flags. Bits above 32 are ignored, and isCornerCutting and isWrongTurn are left
	/// as they were.
	/// </summary>
	public int setBits {
		set{ 
			int bits = value;
			isTrack			=	(bits & 1)			== 1	?	true	: false;
			isGrass			=	(bits & (1 << 1))	== 2	?	true	: false;			
			isGravel		=	(bits & (1 << 2))	== 4	?	true	: false;			
			isSand			=	(bits & (1 << 3))	== 8	?	true	: false;			
			isRumbleStrip	=	(bits & (1 << 4))	== 16	?	true	: false;			
			isPavement		=	(bits & (1 << 5))	== 32	?	true	: false;			
		}
	}
	public sPointEdge pointEdge( int zEdge ) {
		sEdge	edge = this.edge( zEdge );
		return new sPointEdge() { point0 = points[edge.localPoint0], point1 = points[edge.localPoint1] };
	}

	/// <summary>
	/// zEdge must be between 0 and numEdges-1. For a quad, edge 3 joins point 3 back to point 0.
	/// </summary>
	public sEdge edge( int zEdge )
	{
		var			edge = new sEdge();

		edge.localPoint0	= zEdge;
		edge.localPoint1	= ((zEdge + 1) % numEdges );
		edge.edgeSector		= edgeSectors[zEdge];
		return edge;
	}

	public struct sPointEdge {
		public rcSectorMapPoint point0;
		public rcSectorMapPoint point1;

		/// <summary>
		/// Matches regardless of direction, so the edge two neighbouring sectors share is found
		/// even when they list its points in opposite order.
		/// </summary>
		public bool Match(sPointEdge zPointEdge)
		{
			if ( (this.point0 == zPointEdge.point0 && this.point1 == zPointEdge.point1) || (this.point0 == zPointEdge.point1 && this.point1 == zPointEdge.point0) )
				return true;
			return false;
		}
		public bool Match( rcSectorMapPoint zPoint )
		{
			return ( this.point0 == zPoint || this.point1 == zPoint );	
		}
	};

	public struct sEdge {
		public int	localPoint0;
		public int localPoint1;
		public rcSectorMapSector edgeSector;
	};

	public Vector3	center
	{
		get{
			return CalcCenter();
		}
	}

	public void GetEdgeLS( int zEdgeIndex, out Vector3 zStart, out Vector3 zEnd ) {
		zStart	= points[zEdgeIndex].transform.position;
		zEnd	= points[((zEdgeIndex+1) % numEdges )].transform.position;
	}
	// Faster. only check if its in, not where it is
	Vector3[]	inLSEdges	= new Vector3[3];

	/// <summary>
	/// A point counts as inside only if its dot with every edge normal is strictly positive, so a
	/// point lying on an edge is outside. Cross(up, edge) points inward when the points run
	/// clockwise seen from above. For example, an edge along +X gets normal -Z.
	/// </summary>
	public bool		InLS( Vector3 zPosLS )
	{
		int inCount = 0;

		if (inLSEdges.Length != numEdges)
			inLSEdges = new Vector3[numEdges];

		for (int i = 0; i < numEdges; i++)
		{
			int j = (i + 1) % numEdges;

			inLSEdges[i] = points[j].transform.position - points[i].transform.position;
		}

		for (int i = 0; i < points.Length; i++)
		{
			Vector3 toPos	= zPosLS - points[i].transform.position;
			Vector3 normal	= Vector3.Cross( Vector3.up, inLSEdges[i] );
			normal.Normalize();

			float	dot = Vector3.Dot( toPos, normal);
			if ( dot > 0 )
				inCount++;

		}
		return (inCount == points.Length);
	}
	// Returns 0 if point is in route
	Vector3[]		checkLSEdges	= new Vector3[4];

	/// <summary>
	/// Handles quads only: it reads points 0 to 3, and zOutNormals needs at least four slots. It
	/// receives each edge's unit normal. Bit i is set when the position is on or beyond edge i. On
	/// border edges (no neighbour), zFatness shifts the test point outward first, so a point 0.3
	/// inside a border edge with zFatness 0.5 gives a dot of -0.2 and sets that edge's bit.
	/// </summary>
	public int	CheckLS( Vector3 zPosLS, ref Vector3[] zOutNormals, float zFatness = 0 )
	{
		checkLSEdges[0]	= points[1].transform.position - points[0].transform.position;
		checkLSEdges[1]	= points[2].transform.position - points[1].transform.position;
		checkLSEdges[2]	= points[3].transform.position - points[2].transform.position;
		checkLSEdges[3]	= points[0].transform.position - points[3].transform.position;

		int		inCode = 0;
		for (int i = 0; i < 4; i++)
		{
			Vector3 toPos	= zPosLS - points[i].transform.position;
			Vector3 normal	= Vector3.Cross( Vector3.up, checkLSEdges[i] );
			normal.Normalize();

			if ( edgeSectors[i] == null ) {
				toPos -= normal * zFatness;
			}

			zOutNormals[i] = normal;

			float	dot = Vector3.Dot( toPos, normal);
			if ( dot <= 0 )
				inCode |= 1 << (i & 0x1f);

		}
		return inCode;
	}
	public Vector3	CalcCenter()
	{
		Vector3	temp = new Vector3();
		foreach( var point in points )
			temp += point.transform.position;

		// The plain average of the point positions.
		temp *= 1.0f / numEdges;
		return temp;
	}
	// Assumes points are laid out rectangle clockesie
	public Vector2[]	GetEdges2D()
	{
		// Needs four points. The returned edges AB, BC, CD and DA use the same indices as edge().
		Vector2	pA = points[0].position2D;
		Vector2	pB = points[1].position2D;
		Vector2	pC = points[2].position2D;
		Vector2	pD = points[3].position2D;

		return new Vector2[] {
			pB-pA,
			pC-pB,
			pD-pC,
			pA-pD
		};
	}
	/// <summary>
	/// Drops point zEdgeIndex and edgeSectors[zEdgeIndex], keeping the rest in order. For example,
	/// removing index 1 from [P0,P1,P2,P3] gives [P0,P2,P3]. The neighbour stored at index 0 now
	/// lies across P0-P2. DestroyImmediate removes the point component itself, which also works in
	/// edit mode.
	/// </summary>
	public void	RemoveEdge( int zEdgeIndex ) {
		if (points.Length != 4) {

		}

		var outPoints		= new rcSectorMapPoint[3];
		var outEdgeSectors	= new rcSectorMapSector[3];

		int count = 0;
		for (int i = 0; i < 4; i++ ) {
			if (i != zEdgeIndex) {
				outPoints[count]		= points[i];
				outEdgeSectors[count]	= edgeSectors[i];
				count++;
			}
		}
		DestroyImmediate( points[zEdgeIndex] );

		points			= outPoints;
		edgeSectors		= outEdgeSectors;
	}

};
