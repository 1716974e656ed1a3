using UnityEngine;

/// <summary>
/// Base of the components whose life cycle the game drives by hand instead of through the
/// engine's messages: the owner (rcGameController for the modes, rtmGameData, the microgames)
/// calls AwakeManual once, StartManual before the first update, then UpdateManual with the
/// real and the game delta time every frame, and FixedUpdateManual / LateUpdateManual from its
/// own FixedUpdate and LateUpdate. Every step is virtual and does nothing here, so an override
/// may always call the base.
/// </summary>
public class rcMonoBehaviourManual : MonoBehaviour
{
	public virtual void AwakeManual()
	{
	}

	public virtual void StartManual()
	{
	}

	/// <summary>
	/// zRealDT is the unscaled frame time, zDT the game time (0 while paused).
	/// </summary>
	public virtual void UpdateManual(float zRealDT, float zDT)
	{
	}

	public virtual void FixedUpdateManual()
	{
	}

	public virtual void LateUpdateManual()
	{
	}
}
