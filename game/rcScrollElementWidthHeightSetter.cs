/*
 * Copies the proxy widget's width and height to the target at start, then keeps only the width in
 * sync each frame. Missing references are ignored.
 */
using UnityEngine;


public class rcScrollElementWidthHeightSetter : MonoBehaviour
{
	public UIWidget proxy;
	public UIWidget target;

	private void Start()
	{
		if(proxy != null && target != null)
		{
			target.width = proxy.width;
			target.height = proxy.height;
		}
	}
	
	private void Update()
	{
		if(proxy != null && target != null)
		{
			if(target.width != proxy.width)
			{
				target.width = proxy.width;
			}
		}
	}
}
