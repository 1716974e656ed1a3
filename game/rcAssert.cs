using UnityEngine;

/// <summary>
/// Checks that report a broken expectation as an error in the log and let the game carry on.
/// </summary>
public static class rcAssert
{
	public static void IsFalse(bool zCondition, string zMessage)
	{
		if (zCondition)
		{
			Debug.LogError("Assert failed: " + zMessage);
		}
	}
}
