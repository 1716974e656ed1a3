using UnityEngine;

/// <summary>
/// A line of debug text that other code sets in extraString0 (e.g. the team level when qualifying
/// starts). This build shows no frame-rate overlay, so nothing draws it.
/// </summary>
public class rcShowFPS : MonoBehaviour
{
	public static string extraString0 = string.Empty;
}
