using System.Collections.Generic;

/// <summary>
/// Extension methods of the game.
/// </summary>
public static class rcExtensions
{
	/// <summary>
	/// Puts the list in a random order, every order equally likely (Fisher-Yates), drawing from
	/// the engine's Random so a seeded run repeats.
	/// </summary>
	public static void Shuffle<T>(this List<T> zList)
	{
		for (int i = zList.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T swap = zList[i];
			zList[i] = zList[j];
			zList[j] = swap;
		}
	}
}
