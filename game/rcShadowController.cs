using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Surface shadows for the vehicles of a microgame. The vehicle factory adds each car that
/// casts one to allTargets and names the player's car playerTarget; the shadow area follows the
/// player's car. A mode clears the targets with Reset before it builds its vehicles, and
/// switches the whole object on or off depending on whether it uses surface shadows.
/// </summary>
public class rcShadowController : MonoBehaviour
{
	public GameObject playerTarget;
	public List<GameObject> allTargets = new List<GameObject>();

	public void Reset()
	{
		playerTarget = null;
		allTargets.Clear();
	}

	private void LateUpdate()
	{
		allTargets.RemoveAll(delegate(GameObject zTarget) { return zTarget == null; });
		if (playerTarget != null)
		{
			transform.position = playerTarget.transform.position;
		}
	}
}
