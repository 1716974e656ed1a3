using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Follows the touches on the screen for the toy footprints: GetTouchPositions gives where the
/// screen is being touched now. InputScreenSpacePosition and InputScreenSpaceForward are the
/// placed toy's position and heading on the screen, and InputCalibrated says whether they are
/// valid; rcTouchMouseControl drives them from the mouse when testing without a touch screen.
/// The engine reports the first touch as the mouse pointer, so one touch is followed.
/// </summary>
public class TouchTracker : MonoBehaviour
{
	public bool InputCalibrated;
	public Vector3 InputScreenSpacePosition;
	public Vector3 InputScreenSpaceForward = new Vector3(0f, 1f, 0f);

	private List<TouchEntry> m_Touches = new List<TouchEntry>();

	private void Update()
	{
		m_Touches.Clear();
		if (Input.GetMouseButton(0))
		{
			TouchEntry touch = new TouchEntry();
			Vector3 pointer = Input.mousePosition;
			touch.position = new Vector2(pointer.x, pointer.y);
			m_Touches.Add(touch);
		}
	}

	public Vector2[] GetTouchPositions()
	{
		Vector2[] positions = new Vector2[m_Touches.Count];
		for (int i = 0; i < m_Touches.Count; i++)
		{
			positions[i] = m_Touches[i].position;
		}
		return positions;
	}
}
