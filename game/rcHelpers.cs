/*
 * Reparents a child and zeroes its local position and rotation so it sits at the parent's origin;
 * the GameObject overload calls the Transform one.
 */
using UnityEngine;

public class rcHelpers {

	public static GameObject SetParentLocalIdentity(GameObject zChild, GameObject zParent)
	{
		return SetParentLocalIdentity(zChild.transform, zParent.transform).gameObject;
	}

	public static Transform SetParentLocalIdentity(Transform zChild, Transform zParent) 
	{
		zChild.parent = zParent;
		zChild.localPosition = Vector3.zero;
		zChild.localRotation = Quaternion.identity;
		return zChild;
	}
}
