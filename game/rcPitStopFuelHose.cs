/*
 * Positions a fuel hose. SetHoseRotation yaws it according to the fill side, and
 * RunHoseLogicWobble sometimes starts a coroutine that nudges it toward a random nearby point,
 * with isDrifting blocking overlap.
 */
using UnityEngine;
using System.Collections;

public class rcPitStopFuelHose : MonoBehaviour
{
	// Used to determine which direction to rotate the hoses; designer user changeable if unwanted
	public bool isLeftNegative;
	public bool hoseWobbleEnabled;

	Vector3 previousPosition;
	bool isDrifting;
	public float rotationValue = 30f;

	/// <summary>
	/// A left-side filler gets -rotationValue when isLeftNegative is set and +rotationValue
	/// otherwise; the right side is the reverse. Only the local y angle changes.
	/// </summary>
	public void SetHoseRotation(bool isLeftSideFiller)
	{
		// Allows no/minimal change to the existing code if a left side hose is required
		if(isLeftSideFiller)
		{
			if(isLeftNegative)
			{
				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, -rotationValue, transform.localEulerAngles.z);
			}
			else
			{
				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, rotationValue, transform.localEulerAngles.z);
			}
		}
		else
		{
			if(isLeftNegative)
			{
				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, rotationValue, transform.localEulerAngles.z);
			}
			else
			{
				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, -rotationValue, transform.localEulerAngles.z);
			}
		}
	}

	public void RunHoseLogicWobble(bool wobbleMove, float zDT)
	{
		if(hoseWobbleEnabled)
		{
			if(wobbleMove)
			{
				if(Random.value > 0.75f)
				{
					if(!isDrifting)
					{
						// A stored zero means no position has been recorded yet, so the first
						// eligible call only records one and returns.
						if(previousPosition == Vector3.zero)
						{
							previousPosition = transform.position;
							return;
						}

						Vector3 currentPosition = transform.position;
						Vector3 moveDirection = currentPosition - previousPosition;
						// Adding previousPosition back cancels the subtraction, so the target is
						// the current position plus a random x and y offset within ±2.
						moveDirection = moveDirection + previousPosition;
						moveDirection = moveDirection + new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f));
						
						StartCoroutine(WobbleCoRoutine(moveDirection));
						
						isDrifting = true;
						previousPosition = transform.position;
					}
				}
			}
		}
	}

	public IEnumerator WobbleCoRoutine(Vector3 targetPosition)
	{
		// Moves at most one step, by the factor SmoothStep(0.0001, 0.1, 0.1), which is about
		// 0.0029 of the remaining distance. It then yields one frame and clears isDrifting.
		if(transform.position != targetPosition)
		{
			transform.position = Vector3.Lerp (transform.position, targetPosition, Mathf.SmoothStep(0.0001f, 0.1f, 0.1f));
			yield return null;

		}
		
		isDrifting = false;
	}
}
