/*
 * Groups rcAction steps into a ScriptableObject asset that can be copied, merged and controlled as
 * one sound event. The volume and pitch setters and Stop forward to rcObjectMgr.eventMgr, which
 * acts on the whole list. Clone and InitialiseCopy instantiate the asset and then refill it with
 * per-action copies.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class rcActionList : ScriptableObject 
{
	public bool done;
	public List<rcAction> actions = new List<rcAction>();
	float _volume = 1f;
	float _pitch = 1f;

	public rcActionList()
	{
	}

	public void Stop() 
	{
		rcObjectMgr.eventMgr.Stop(this);
	}

	public float volume {
		get { return _volume; }
		set { 
			_volume = value; 
			rcObjectMgr.eventMgr.SetVolume( this, _volume );
		}
	}

	public float pitch {
		get { return _pitch; }
		set { 
			_pitch = value; 
			rcObjectMgr.eventMgr.SetPitch( this, _pitch );
		}
	}

	public void AddAction( rcAction action )
	{
		actions.Add( action );
	}

	public rcActionList Clone()
	{
		rcActionList copy = ScriptableObject.Instantiate( this );
		copy.name = this.name;
		// Instantiate already copied the serialized actions; clearing them leaves only the copies
		// made below.
		copy.actions.Clear ();
		foreach( rcAction act in actions ) {
			rcAction actCopy = act.Clone();
			copy.actions.Add( actCopy );
		}
		return copy;
	}

	public rcActionList InitialiseCopy()
	{
		rcActionList copy = ScriptableObject.Instantiate( this );
		copy.name = this.name;
		copy.actions.Clear ();
		foreach( rcAction act in actions ) {
			rcAction actCopy = act.InitialiseCopy();
			copy.actions.Add( actCopy );
		}
		return copy;
	}

	public override string ToString() 
	{
		string s = "(";
		int i = 0;
		foreach( rcAction act in actions ) {
			if( i++ > 0 ) {
				s += ", ";
			}
			// For example, this gives "(PlaySound, PlayCycledSound)".
			s += act.type;
		}
		s += ")";
		return s;
	}

	/// <summary>
	/// When only one list exists it is returned as is, without copying; when both exist, the result
	/// is a clone of A followed by clones of B's actions.
	/// </summary>
	public static rcActionList Combine( rcActionList A, rcActionList B ) {
		if (A && !B) {
			return A;
		}
		else if (!A && B) {
			return B;
		}
		
		rcActionList C = A.Clone();
		foreach( rcAction act in B.actions ) {
			rcAction actCopy = act.Clone();
			C.actions.Add( actCopy );
		}
		return C;
	}
	
	public void UpdatePanning() {
		for( int i = 0; i < actions.Count; i++ ) {
			rcAction act = actions[i];
			if (act != null && act.currentSrc != null) {
				act.UpdatePanning();
			}
		}
	}

	public void DebugPrint() {
		foreach( rcAction act in actions ) {
			if (act != null && act.currentSrc != null) {
				if( act.currentSrc ) {
				}
			}
		}
	}
}
