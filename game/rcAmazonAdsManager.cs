/*
 * Relays advert events to two caller-supplied callbacks: showAdvert stores them, adLoadSuccess and
 * adLoadFailed report readiness as true or false, and onAdDismissed reports completion as true.
 */
using UnityEngine;

public class rcAmazonAdsManager : MonoBehaviour {
		
		public delegate void AdReadyDelegate(bool success);
		public delegate void AdFinishedDelegate(bool success);
		
		private AdReadyDelegate adReadyCallback = null;
		private AdFinishedDelegate adFinishedCallback = null;
		
		
		public string key;
		public bool enableTesting = false;
		public bool enableLogging = false;
		
		void Start ()
		{
		}
		
		public void adLoadSuccess(string dummy)
		{
			if (adReadyCallback != null)
			{
				adReadyCallback(true);
			}
		}
		
		public void adLoadFailed(string message)
		{
			if (adReadyCallback != null)
			{
				adReadyCallback(false);
			}
		}
		
		public void onAdDismissed(string dummy)
		{
			if (adFinishedCallback != null)
			{
				adFinishedCallback(true);
			}
		}
		
		public void showAdvert(AdReadyDelegate readyCallback, AdFinishedDelegate finishedCallback)
		{
			// This replaces any earlier pair. Events that arrive before the first call are
			// dropped, because both fields start as null.
			adReadyCallback = readyCallback;
			adFinishedCallback = finishedCallback;
		}
}
