using UnityEngine;

/// <summary>
/// One touch on the screen, in screen pixels.
/// </summary>
public class TouchEntry
{
	public Vector2 position;
}
