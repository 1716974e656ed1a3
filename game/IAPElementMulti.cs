/*
 * Product element that initialises exactly as its IAPElement base, passing the product info and
 * press delegate through unchanged.
 */
using UnityEngine;

public class IAPElementMulti : IAPElement
{
	public IAPElementMulti()
	{
	}

	public override void Init(rcIAPManager.rcIAPProductInfo info, IAPButtonButtonPressed zButtonPressedDelegate)
	{
		base.Init (info, zButtonPressedDelegate);
	}
}
