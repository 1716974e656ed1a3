/*
 * Keeps the target's width equal to the proxy's, checked every frame; both references must be
 * assigned.
 */
using UnityEngine;


public class rcScrollElementWidthSetter : MonoBehaviour
{
	public UIWidget proxy;
	public UIWidget target;

	private void Start()
	{
		target.width = proxy.width;
	}
	
	private void Update()
	{
		if(target.width != proxy.width)
		{
			target.width = proxy.width;
		}
	}
}
