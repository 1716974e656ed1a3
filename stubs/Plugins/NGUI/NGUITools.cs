// Stand-in for NGUI's NGUITools (headless): the hierarchy look-ups the game uses.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// The first component of type T on the object or on one of its parents, or null.
	/// </summary>
	public static T FindInParents<T>(GameObject zObject) where T : Component
	{
		if (zObject == null)
		{
			return null;
		}
		return FindInParents<T>(zObject.transform);
	}

	public static T FindInParents<T>(Transform zTransform) where T : Component
	{
		for (Transform t = zTransform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
		}
		return null;
	}
}
