using UnityEngine;

/// <summary>
/// The track's skid marks. This build lays none, so Reset, which a new race calls to start on a
/// clean track, has nothing to clear.
/// </summary>
public class rcSkidmarks : MonoBehaviour
{
	public void Reset()
	{
	}
}
