using UnityEngine;

public class rcSectorMapPoint : MonoBehaviour
{
	//
	// point only marks a yPlane pos and uses its parents existance as its own
	//
	
	public bool edgeFatnessCorner = false;

	public rcSectorMap parentSectorMap
	{
		get
		{
			// Searches up the hierarchy on every access, starting at this object. Nothing is
			// cached.
			return transform.GetComponentInParent<rcSectorMap>();
		}
	}
	
	//
	// returns just the 2D portion ignoring the YPos
	//
	public Vector2 position2D
	{ 
		get 
		{
			// Relative to the parent transform.
			return new Vector2(this.transform.localPosition.x, this.transform.localPosition.z);
		}
	}
}
