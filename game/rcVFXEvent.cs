/// <summary>
/// rc VFX event.
/// =============================
/// 
/// Responsible for defining an event, defining each node that this event triggers and specifiying
/// any prefabs or particle systems that should also be attached.
/// </summary>
using UnityEngine;

/// <summary>
/// Tags an object with a single event type. Event values double as indices into the per-event
/// arrays.
/// </summary>
public class rcVFXEvent : MonoBehaviour 
{
	#region Public - Enums.

	/// <summary>
	/// The event type that is generated when a given situation happens in-game.
	/// ie. Grass is the event type that is generated when the car hits grass.
	/// </summary>
	[SerializeField] public enum VFXEvent
	{
		/// <summary>
		/// NONE is -1 so the first event is index 0. MAX is the event count and must stay last.
		/// </summary>
		NONE = -1,
		Skid_Mild,
		Skid_Medium,
		Skid_Major,
		Collision,
		Garage,
		Grass,
		Gravel,
		ExhaustSmoke,
		
		MAX,
	};

	#endregion

	#region Public Members

	// The event enum. Meaningless if Node is set to NONE.
	public VFXEvent m_VFXEvent = VFXEvent.NONE;

	#endregion
}
