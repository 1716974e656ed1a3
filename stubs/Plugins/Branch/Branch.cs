// Stand-in for the Branch attribution / deep-link plug-in (headless): no network; a session opens with no link parameters.
using System.Collections.Generic;
using UnityEngine;

public class Branch
{
	public delegate void BranchCallbackWithParams(Dictionary<string, object> parameters, string error);

	/// <summary>Opens the session at once; there is no deep link, so the parameters are empty.</summary>
	public static void initSession(BranchCallbackWithParams zCallback)
	{
		Debug.Log("[Branch stand-in] session started (no link parameters)");
		if (zCallback != null)
		{
			zCallback(new Dictionary<string, object>(), null);
		}
	}
}
