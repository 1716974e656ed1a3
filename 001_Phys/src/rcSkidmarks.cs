using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The track's skid marks: short strips laid where sliding tyres have been. Reset clears them, as
/// a new race starts on a clean track.
/// </summary>
public class rcSkidmarks : MonoBehaviour
{
	public struct Mark
	{
		public Vector3	pos;
		public float	intensity;
	}

	/// <summary>
	/// Oldest marks are dropped beyond this many.
	/// </summary>
	public int maxMarks = 1024;

	List<Mark> m_Marks = new List<Mark>();

	public void AddMark(Vector3 zPos, float zIntensity)
	{
		if (m_Marks.Count >= maxMarks && m_Marks.Count > 0)
		{
			m_Marks.RemoveAt(0);
		}
		Mark lMark;
		lMark.pos = zPos;
		lMark.intensity = zIntensity;
		m_Marks.Add(lMark);
	}

	public void Reset()
	{
		m_Marks.Clear();
	}
}
