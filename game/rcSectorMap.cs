using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Track map of four-sided sectors joined edge to edge. Positions are local-space (LS), and 2D
/// positions use local x and z.
/// </summary>
public class rcSectorMap : MonoBehaviour {

	public bool lockToLocalZeroYPlane 			= false;	// is Y coord in LS needed for input.
	public bool routeNavigation					= false;	// do you want to create routes across game map?
	
	public List<rcSectorMapPoint> points 		= new List<rcSectorMapPoint>();
	public List<rcSectorMapSector> sectors 		= new List<rcSectorMapSector>();

	[HideInInspector] 							// hide from inspector
	public bool renderSectorMaps 				= false;

	private Vector3[] trackSectorFastLSNormals			= new Vector3[4]; // without allocating every frame
	private Vector3[] trackSectorWithTestLSNormals	= new Vector3[4];

	/// <summary>
	/// Clears the bits of zData from each sector's userData, e.g. userData 1011b with zData 0010b
	/// leaves 1001b.
	/// </summary>
	public void ClearSectorUserDataOf(int zData)
	{
		zData = ~zData;
		foreach(rcSectorMapSector sector in sectors)
		{
			sector.userData = sector.userData & zData;
		}
	}

	/// <summary>
	/// Linear scan in list order. Where sectors overlap the first one wins, and null means no
	/// sector holds the point.
	/// </summary>
	public rcSectorMapSector FindSectorLS(Vector3 zPosLS)
	{
		foreach(rcSectorMapSector sector in sectors)
		{
			if (sector.InLS(zPosLS))
			{
				return sector;
			}
		}
		return null;
	}

	public rcSectorMapSector FindSector(string zGameObjectName)
	{
		foreach(rcSectorMapSector sector in sectors)
		{
			if (sector.name == zGameObjectName)
			{
				return sector;
			}
		}
		return null;
	}

	public rcSectorMapPoint FindPoint(string zGameObjectName)
	{
		foreach(rcSectorMapPoint point in points)
		{
			if (point.name == zGameObjectName)
			{
				return point;
			}
		}
		return null;
	}

	/// <summary>
	/// Edge flags use bit n for edge n (0 to 3). Returns the lowest flagged edge, e.g. 6 gives 1,
	/// or -1 when bits 0 to 3 are all clear.
	/// </summary>
	public static int GetFirstEdgeIndex(int zEdgeResult)
	{
	    if ((zEdgeResult & 1) == 1) { return 0; }
	    if ((zEdgeResult & 2) == 2) { return 1; }
	    if ((zEdgeResult & 4) == 4) { return 2; }
	    if ((zEdgeResult & 8) == 8) { return 3; }
		return -1;
	}

	/// <summary>
	/// Counts only bits 0 to 3, e.g. 10 gives 2.
	/// </summary>
	public static int CountEdges(int zEdgeResult)
	{
		int edgeCount = 0;
	    if ((zEdgeResult & 1) == 1) { edgeCount++; }
	    if ((zEdgeResult & 2) == 2) { edgeCount++; }
	    if ((zEdgeResult & 4) == 4) { edgeCount++; }
	    if ((zEdgeResult & 8) == 8) { edgeCount++; }
		return edgeCount;
	}

	/// <summary>
	/// Moves at most one sector, across the lowest flagged edge. The neighbour is returned without
	/// checking that it holds the point, and it is null on an edge with no join.
	/// </summary>
	public rcSectorMapSector TrackSectorFastLS(rcSectorMapSector zCurrentSector, Vector3 zPosLS, out int zEdgeFlags)
	{
		int edgeResult = zCurrentSector.CheckLS(zPosLS, ref trackSectorFastLSNormals, 0f);
		zEdgeFlags = edgeResult;
		if (edgeResult != 0)
		{
			int firstEdge = GetFirstEdgeIndex(zEdgeFlags);
			if (firstEdge != -1)
			{
				return zCurrentSector.edgeSectors[firstEdge];
			}
		}
		return zCurrentSector;
	}

	public rcSectorMapSector TrackSectorLS(rcSectorMapSector zCurrentSector, Vector3 zPosLS)
	{
		int ignoredEdgeFlags;
		return TrackSectorLS(zCurrentSector, zPosLS, out ignoredEdgeFlags);
	}

	public rcSectorMapSector TrackSectorLS(rcSectorMapSector zCurrentSector, Vector3 zPosLS, out int zEdgeFlags)
	{
		rcSectorMapSector sector = TrackSectorFastLS(zCurrentSector, zPosLS, out zEdgeFlags);
		// A fast or diagonal move can pass beyond the neighbour, so it is tested and a full scan
		// follows. The result can still be null.
		if (sector != zCurrentSector)
		{
			if ((sector) && sector.InLS(zPosLS))
			{
				return sector;
			}
			sector = FindSectorLS(zPosLS);
		}
		return sector;
	}

	/// <summary>
	/// Returns true with the first flagged neighbour, in edge order, that passes zTest, or with the
	/// current sector when no edge is crossed. Returns false with the lowest flagged edge's
	/// neighbour, which may be null, when none passes.
	/// </summary>
	public bool TrackSectorWithTestLS(rcSectorMapSector zCurrentSector, Vector3 zPosLS, Predicate<rcSectorMapSector> zTest, out rcSectorMapSector outNewSector, out int outEdgeFlags, float zFatness = 0f)
	{
		int edgeResult = zCurrentSector.CheckLS(zPosLS, ref trackSectorWithTestLSNormals, zFatness);
		if (edgeResult != 0)
		{
			for(int count=0; count<4; count++)
			{
				int edgeFlag = 1 << count;
				if ((edgeResult & edgeFlag) == edgeFlag)
				{
					rcSectorMapSector joinSector = zCurrentSector.edgeSectors[count];
					if ((joinSector) && zTest(joinSector))
					{
						// edge is on a join and the join has passed in test
						outNewSector = joinSector;
						outEdgeFlags = edgeFlag;
						return true;
					}
				}
			}

			// not worked so move back
			int firstEdge = GetFirstEdgeIndex(edgeResult);
			if (firstEdge != -1)
			{
				outNewSector = zCurrentSector.edgeSectors[firstEdge];
				outEdgeFlags = (1 << firstEdge);
				return false;
			}
		}

		// test continues so return current
		outNewSector = zCurrentSector;
		outEdgeFlags = edgeResult;
		return true;
	}

	/// <summary>
	/// A 2D edge segment with its normal. linksTo is null for an edge that blocks movement.
	/// </summary>
	struct sEdge
	{
		public Vector2 start;
		public Vector2 end;
		public Vector2 normal;
		public rcSectorMapSector linksTo;
		public sEdge(Vector2 zStart, Vector2 zEnd, Vector2 zNormal, rcSectorMapSector zLinksTo)
		{
			start = zStart;
			end = zEnd;
			normal = zNormal;
			linksTo = zLinksTo;
		}
	}
	
	/// <summary>
	/// Handles only the lowest flagged edge. On an edge with no join it clamps to that edge and
	/// returns true. On a join it only switches zResultSector and returns false. zResultNormal
	/// stays zero.
	/// </summary>
	public bool TrackSectorCollision2DSimple(rcSectorMapSector zCurrentSector, Vector2 zCurPos, Vector2 zNewPos, out Vector2 zResultPos, out Vector2 zResultNormal, out rcSectorMapSector zResultSector)
	{
		zResultPos = zCurPos;
		zResultNormal = Vector2.zero;
		zResultSector = zCurrentSector;

		rcSectorMapSector curSector = zCurrentSector;
		Vector2 newPos = zNewPos;

		rcSectorMapPoint[] points = curSector.points;
		Vector2[] edges = curSector.GetEdges2D();

		int edgeResults = 0;

		for(int count=0; count<4; count++)
		{
			Vector2 vecToSector = newPos - points[count].position2D;
			// The normal is the edge vector turned as (y, -x). A non-positive dot counts as
			// outside, including a point exactly on the edge.
			Vector2 normal = new Vector2(edges[count].y, -edges[count].x).normalized;
			float dot = Vector3.Dot(vecToSector, normal);
			if (dot <= 0f)
			{
				edgeResults |= (1 << (count&31));
			}
		}

		if (edgeResults != 0)
		{
			// yes OUTSIDE
			int firstEdge = GetFirstEdgeIndex(edgeResults);
			if (zCurrentSector.edgeSectors[firstEdge] == null)
			{
				Vector2 startP = points[firstEdge].position2D;
				Vector2 aLine = edges[firstEdge];
				rcMath.Line sLine = new rcMath.Line(startP, startP + aLine);

				Vector2 colPos;
				bool colResult = rcMath.ClosestPointOnLine2D(sLine, newPos, out colPos);
				if (colResult)
				{
					zResultPos = colPos;
					return true;
				}
			}
			else
			{
				zResultSector = zCurrentSector.edgeSectors[firstEdge];
				return false; // not needed really.
			}
		}
		return false;
	}

	/// <summary>
	/// Moves a collider of radius zFatness from zCurPos toward zNewPos within the sector. Returns
	/// true only when an edge or inner corner changed the position. zResultSector can change even
	/// when it returns false.
	/// </summary>
	public bool TrackSectorCollision2D(rcSectorMapSector zCurrentSector, Vector2 zCurPos, Vector2 zNewPos, out Vector2 zResultPos, out Vector2 zResultNormal, out rcSectorMapSector zResultSector, float zFatness = 0, rcDebug zDbg = null)
	{
		sEdge[] edgesFat = new sEdge[8];
		sEdge[] edgesValid = new sEdge[8];
		sEdge[] edgesRegular = new sEdge[4];

		int numFatEdges = 0;
		int numValidEdges = 0;
		int numOtherEdges = 0;
		
		//
		// main area to process
		//
		
		zResultPos = zCurPos;
		zResultNormal = Vector2.zero;
		zResultSector = zCurrentSector;
		
		// size of Fat edges
		float fatOther = (zFatness * zFatness);

		rcSectorMapSector curSector = zCurrentSector;
		Vector2 curPos = zCurPos;
		Vector2 newPos = zNewPos;
		
		rcSectorMapPoint[] points = curSector.points;
		Vector2[] edges = curSector.GetEdges2D();
		rcSectorMapSector[] linksTo = curSector.edgeSectors;

		int fatEdgeNum = 0;

		//
		// the purpose of this loop is to sort the edges by their nature
		//
		// Fat edges: 				edges without a join, pushed out of the sector by the collider
		//							fatness so the lines describe the edge of the sector when the
		//							collider is taken into account.
		//							unjoined edges of a joined sector that share a corner with the
		//							joined edge are added as well, also pushed by the collider fatness,
		//							when they reach over the joined edge.
		//
		// Regular edges:		joined edges, unmodified, used to determine the change of sector.
		//
		for(int count=0; count<4; count++)
		{
			rcSectorMapPoint pA = points[count];
			Vector2 eA = edges[count];
			Vector2 scA = pA.position2D;
			rcSectorMapSector scALinksTo = linksTo[count];

			Vector2 scANormal = new Vector2(eA.y, -eA.x).normalized;

			if (scALinksTo == null)
			{
				// no join on this edge so modify it by fat size.
				scA += (scANormal * zFatness);
				edgesFat[numFatEdges++] = new sEdge(scA, scA + eA, scANormal, null);
			}
			else
			{
				// has a join so store data
				edgesRegular[numOtherEdges++] = new sEdge(scA, scA + eA, scANormal, scALinksTo);

				// has a join so look at the join to see if it remains connected.
				rcSectorMapPoint pE = points[(count+1)%4];

				for(int jaxis=0; jaxis<4; jaxis++)
				{
					// if join has no connection then cache this data to add into the result
					if (scALinksTo.edgeSectors[jaxis] == null)
					{
						fatEdgeNum |= (1 << (jaxis&31));

						rcSectorMapPoint scAJoinS = scALinksTo.points[jaxis];
						rcSectorMapPoint scAJoinE = scALinksTo.points[(jaxis+1)%4];
						// Only neighbour edges without a join that share a corner point with this
						// joined edge are considered.
						if (scAJoinS == pA || scAJoinS == pE || scAJoinE == pA || scAJoinE == pE)
						{
							Vector2 scALinkToP = scAJoinS.position2D;
							Vector2 scALinkToE = scALinksTo.GetEdges2D()[jaxis];
							Vector2 scANormalOpp = new Vector2(scALinkToE.y, -scALinkToE.x).normalized;

							// modify this edge by FATNESS since it is a fat edge caused by a join
							scALinkToP += scANormalOpp * zFatness;
							
							sEdge sNew = new sEdge(scALinkToP, scALinkToP + scALinkToE, scANormalOpp, null);
							sEdge sOrg = edgesRegular[numOtherEdges-1];
							// Kept only if one end lies on the positive side of the joined edge's
							// normal, so the edge reaches over the join.
							float dotStart = Vector3.Dot(sNew.start - sOrg.start, sOrg.normal);
							float dotEnd = Vector3.Dot(sNew.end - sOrg.start, sOrg.normal);

							// store as fat
							if (dotStart > 0 || dotEnd > 0)
							{
								edgesFat[numFatEdges++] = sNew;
							}
						}
					}
				}
			}
		}

		// ok so edgesFat are modified fat edges.
		// edgesRegular are unmodified edges that are used for the change of sector

		//
		// process: Fat Edges
		//
		for(int count=0; count<numFatEdges; count++)
		{
			sEdge s = edgesFat[count];
			Vector2 vecToSolvePos = newPos - s.start;
			float dot = Vector3.Dot(vecToSolvePos, s.normal);
			if (dot <= 0)
			{
				// insideOfEdges
				edgesValid[numValidEdges++] = s;
			}
		}

		//
		// process: Valid Edges
		//
		int validEdgeResult = 0;
		// Each colliding edge projects the already corrected position in turn, so edge order
		// affects the result. Normals are summed and normalised later.
		for(int count=0; count<numValidEdges; count++) // using numValidEdges to keep the code clear
		{
			sEdge s = edgesValid[count];
			Vector2 colPos;
			bool colResult = rcMath.ClosestPointOnLine2D(new rcMath.Line(s.start, s.end), newPos, out colPos);
			if (colResult)
			{
				newPos = colPos;
				zResultNormal += s.normal;
				validEdgeResult++;
			}
		}

		//
		// inner corners
		//
		bool innerCornerCollide = false;
		Vector2 cornerToCheckProjection = Vector2.zero;
		Vector2 cornerPointToCheck = Vector2.zero;
		
		for(int count=0; count<4; count++)
		{
			// Only the first flagged corner in range is handled, and the distance is measured from
			// curPos, not the proposed position.
			if (points[count].edgeFatnessCorner)
			{
				cornerPointToCheck = points[count].position2D;
				Vector2 vecToCorner = curPos - cornerPointToCheck;
				float sizeToCorner = vecToCorner.x*vecToCorner.x + vecToCorner.y*vecToCorner.y;
				if (sizeToCorner < fatOther)
				{
					innerCornerCollide = true;
					cornerToCheckProjection = vecToCorner.normalized;
					break;
				}
			}
		}

		if (innerCornerCollide)
		{
			//
			// ok, solve pos is inside the area of an inner corner
			// so find the point on the corner and project outwards from the corner.
			// then use that line to project the position against so its solved
			//
			Vector2 cornerUp = -new Vector2(cornerToCheckProjection.y, -cornerToCheckProjection.x);

			// The extra 1% keeps the result outside the corner radius tested above.
			Vector2 cornerInnerCornerPos = cornerPointToCheck + cornerToCheckProjection * (zFatness * 1.01f);

			// modify position as this is the closest point on that "infinite" corner point from the value of zFatness
			// in pushing along the cornerToCheckProjection offset by multiplying
			newPos = cornerInnerCornerPos;

			sEdge sNew = new sEdge(cornerInnerCornerPos - cornerUp, cornerInnerCornerPos + cornerUp, cornerToCheckProjection, null);

			Vector2 colPos;
			rcMath.ClosestPointOnLine2D_NoLimit(new rcMath.Line(sNew.start, sNew.end), newPos, out colPos);
			newPos = colPos;

			zResultNormal += cornerToCheckProjection;
			validEdgeResult++;
		}

		//
		// process: edges vector check for change of sector
		//
		for(int count=0; count<numOtherEdges; count++)
		{
			sEdge s = edgesRegular[count];
			Vector2 vecToSolvePos = newPos - s.start;
			// Uses the corrected position, so a push back from an edge can keep the collider in
			// its sector. The first join crossed wins.
			float dot = Vector3.Dot(vecToSolvePos, s.normal);
			if (dot <= 0)
			{
				//
				// set the new sector
				//
				zResultSector = s.linksTo;
				break;
			}
		}

		if (validEdgeResult != 0)
		{
			//
			// update pos as we have collided
			//
			zResultPos = newPos;
			zResultNormal.Normalize();

			// When two or more edges collided, the result is nudged 0.01 along the averaged
			// normal.
			if (validEdgeResult > 1)
			{
				zResultPos += (zResultNormal * 0.01f);
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Follows the routeAtEdge lists: from each sector it crosses the first edge whose list holds
	/// zEndSector. zRoute receives each sector after the start, ending with the last one reached,
	/// e.g. A to C through B gives [B, C] and 2 steps. zRoute needs room for zMaxSteps entries.
	/// </summary>
	public bool GetShortestRoute(rcSectorMapSector zStartSector, rcSectorMapSector zEndSector, rcSectorMapSector[] zRoute, int zMaxSteps, out int zNumSteps)
	{
		int step = 0;
		rcSectorMapSector curSector = zStartSector;

		zNumSteps = 0;

		// Stops at the end sector, at a dead end, or at zMaxSteps. Reaching the limit leaves a
		// partial route and returns false.
		while (curSector != zEndSector && curSector != null && zNumSteps < zMaxSteps)
		{
			// The start sector is never stored.
			if (step != 0)
			{
				zRoute[zNumSteps++] = curSector;
			}

			rcSectorMapSector[][] routeNodes = new rcSectorMapSector[4][];
			routeNodes[0] = curSector.routeAtEdge0;
			routeNodes[1] = curSector.routeAtEdge1;
			routeNodes[2] = curSector.routeAtEdge2;
			routeNodes[3] = curSector.routeAtEdge3;

			rcSectorMapSector prevSector = curSector;
			for(int count=0; count<4; count++)
			{
				if (routeNodes[count] != null)
				{
					rcSectorMapSector test = Array.Find(routeNodes[count], (rcSectorMapSector a) => { return a == zEndSector; } );
					if (test)
					{
						curSector = curSector.edgeSectors[count];
						break;
					}
				}
			}

			// nothing updated so break
			if (prevSector == curSector) 
			{ 
				// No edge's list names the end sector, so the search gives up.
				curSector = null; 
			}

			step++;
		}

		// Start equal to end gives a one-entry route holding the start and returns true. zMaxSteps
		// must be at least 1: with 0 nothing is stored and zRoute[-1] is read below.
		if (zNumSteps < zMaxSteps)
		{
			zRoute[zNumSteps++] = curSector;
		}

		// no route available.
		if (curSector == null) 
		{ 
			zNumSteps = 0; 
			return false; 
		}

		// return if the route was a success.
		return ( zRoute[zNumSteps-1] == zEndSector );
	}
}
