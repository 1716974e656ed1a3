using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tracks the IDs of vehicles whose position lies within a radius of this transform, compared by
/// squared distance.
/// </summary>
public class rcVehicleCollider : MonoBehaviour
{
	#region Members.

	float m_radiusSquared;

	// The list of all currently colliding vehicle IDs.
	private List<int> m_collidingVehicleIDs = new List<int>();

	#endregion
	#region Accessors.

	/// <summary>
	/// Returns the live list, so callers see later additions and removals.
	/// </summary>
	public List<int> CollidingVehicleIDs { get { return m_collidingVehicleIDs; } }
	public float Radius { get { return Mathf.Sqrt(m_radiusSquared); } }
	#endregion
	
	#region Public.

	// Allows a vehicle compute collisions with this point.
	public void Initialise(float zRadiusSquared)
	{		
		// The stored squared radius is the caller's value, so Radius reports its square root.
		m_radiusSquared = zRadiusSquared;
	}

	// @NOTE:
	//  Squared distance is much quicker than linear distance.  This is expected to scale well for many cars.
	public void CheckCollisions(Vector3 zOtherVehPos, int zOtherVehID)
	{
		// If the vehicle position is within the area testing, then add it to the collision array.
		if (rcUtils.SquaredDistance(transform.position, zOtherVehPos) < m_radiusSquared)
		{
			// The Contains check keeps each ID at most once. A vehicle exactly on the radius
			// counts as outside.
			if (!m_collidingVehicleIDs.Contains(zOtherVehID))
			{
				m_collidingVehicleIDs.Add(zOtherVehID);
			}
		}
		// If the vehicle has moved outside the testing range, and exists in the current list of colliding vehicles, then remove.
		else if (m_collidingVehicleIDs.Contains(zOtherVehID))
		{
			m_collidingVehicleIDs.Remove(zOtherVehID);
		}
	}

	#endregion
	
	
}
