/*
 * Detects whether watched values have changed since the last `Update` call. Each value is tracked
 * by holding on to the caller's array and keeping a snapshot of its element 0. An `rcVersion` can
 * also be tracked by its `verNum`. The intended order is `Track` once, then `HasChanged` to test
 * for changes, then `Update` to take a new snapshot.
 */
using UnityEngine;
using System.Collections.Generic;

public class rcVersionCheck {
	
	/// <summary>
	/// Each tracker holds the caller's array reference plus the last value of element 0 that was
	/// seen.
	/// </summary>
	private class BoolTracking {
		public bool[] value;
		public bool preValue;
	}
	
	private class FloatTracking {
		public float[] value;
		public float preValue;
	}
	
	private class IntTracking {
		public int[] value;
		public int preValue;
	}
	
	private class Vec3Tracking {
		public Vector3[] value;
		public Vector3 preValue;
	}
	
	private List<BoolTracking> boolValues = new List<BoolTracking>();
	private List<FloatTracking> floatValues = new List<FloatTracking>();
	private List<IntTracking> intValues = new List<IntTracking>();
	private List<Vec3Tracking> vec3Values = new List<Vec3Tracking>();
	/// <summary>
	/// This is set to -1 on a new version, so `HasChanged` reports a change until `Update` copies
	/// the real number, unless `verNum` is also -1.
	/// </summary>
	private int verNum;
	private rcVersion version;
	
	/// <summary>
	/// The count is the sum of the float, int and vector trackers.
	/// </summary>
	public int trackingCount {
		get { return floatValues.Count + intValues.Count + vec3Values.Count; }
	}
	
	/// <summary>
	/// The versions are compared by reference, so passing the same version again keeps the stored
	/// number.
	/// </summary>
	public void Track( rcVersion zVersion ) {
		if ( version != zVersion ) {
			verNum = -1;
			version = zVersion;
		}
	}

	/// <summary>
	/// Duplicates are found by array reference, not by contents. The snapshot is taken at once, so
	/// a newly tracked array does not count as a change. An empty array throws at zValue[0].
	/// </summary>
	public void Track( bool[] zValue ) {
		foreach ( BoolTracking t in boolValues ) {
			if ( t.value == zValue ) {
				return; // already tracked
			}
		}
		
		BoolTracking newTracker = new BoolTracking();
		newTracker.value = zValue;
		newTracker.preValue = zValue[0];
		
		boolValues.Add( newTracker );
	}
	
	public void Track( float[] zValue ) {
		foreach ( FloatTracking t in floatValues ) {
			if ( t.value == zValue ) {
				return; // already tracked
			}
		}
		
		FloatTracking newTracker = new FloatTracking();
		newTracker.value = zValue;
		newTracker.preValue = zValue[0];
		
		floatValues.Add( newTracker );
	}
	
	public void Track( int[] zValue ) {
		foreach ( IntTracking t in intValues ) {
			if ( t.value == zValue ) {
				return; // already tracked
			}
		}
		
		IntTracking newTracker = new IntTracking();
		newTracker.value = zValue;
		newTracker.preValue = zValue[0];
		
		intValues.Add( newTracker );
	}
	
	public void Track( Vector3[] zValue ) {
		foreach ( Vec3Tracking t in vec3Values ) {
			if ( t.value == zValue ) {
				return; // already tracked
			}
		}
		
		Vec3Tracking newTracker = new Vec3Tracking();
		newTracker.value = zValue;
		newTracker.preValue = zValue[0];
		
		vec3Values.Add( newTracker );
	}

	/// <summary>
	/// Returns true at the first difference it finds. Snapshots are not touched here, so this keeps
	/// returning true until `Update` runs.
	/// </summary>
	public bool HasChanged() {
		
		if ( version != null && verNum != version.verNum ) {
			return true;
		}
		
		foreach ( BoolTracking t in boolValues ) {
			if ( t.preValue != t.value[0] ) {
				return true;
			}
		}
		
		foreach ( FloatTracking t in floatValues ) {
			if ( t.preValue != t.value[0] ) {
				return true;
			}
		}
		
		foreach ( IntTracking t in intValues ) {
			if ( t.preValue != t.value[0] ) {
				return true;
			}
		}
		
		foreach ( Vec3Tracking t in vec3Values ) {
			// The `Vector3` != operator compares approximately, so very small moves do not count
			// as changes.
			if ( t.preValue != t.value[0] ) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Stores the current values as the new baseline, including the version number if one is
	/// tracked.
	/// </summary>
	public void Update() {
		if ( version != null ) {
			verNum = version.verNum;
		}
		
		foreach ( BoolTracking t in boolValues ) {
			t.preValue = t.value[0];
		}

		foreach ( FloatTracking t in floatValues ) {
			t.preValue = t.value[0];
		}
		
		foreach ( IntTracking t in intValues ) {
			t.preValue = t.value[0];
		}
		
		foreach ( Vec3Tracking t in vec3Values ) {
			t.preValue = t.value[0];
		}
	}
	
	
}
