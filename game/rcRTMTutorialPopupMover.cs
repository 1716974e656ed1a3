/*
 * Drives a tutorial clone through a timed sequence using real-time frame deltas. After Initialise
 * hides its renderers and records the start position, Update keeps the clone hidden, shows it in
 * place, then lerps it toward the original's live position. It then holds the clone there while
 * firing hitEnd and finally destroys it if autoDestroy is set. instantTween skips straight to the
 * end state. hitEnd fires at most once because each call site clears it, and Destroy or OnDisable
 * fire it if the tween never reached the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rcRTMTutorialPopupMover : MonoBehaviour
{
		protected GameObject originalCopy;
		private bool autoDestroy;
	      	private Renderer[] renderers;
	
		private float time;
	
		public bool blockDestroy;

    public delegate void StartedTween();
    /// <summary>
    /// Fired once when movement begins; the tutorial popup passes its DismissCharacter here.
    /// </summary>
    public StartedTween startedTween;

		/// <summary>
		/// World position captured at Initialise. It is the start of the lerp and where the clone
		/// sits while hidden or stationary.
		/// </summary>
		public Vector3 dbg_startPosition;

    /// <summary>
    /// With the defaults the clone is hidden from 0 to 0.3 s, stationary until 1.3 s, moving until
    /// 3.3 s, held at the target until 3.8 s, then destroyed.
    /// </summary>
    public float hideTime = 0.3f;
    public float stationaryTime = 1.0f;
    public float moveTime = 2.0f;

		private rcRTMTutorialPopup.HitEndOfTween hitEnd;
	
		private bool initialised;
      

        public bool instantTween;


            	public void Initialise(GameObject original, rcRTMTutorialPopup.HitEndOfTween zhitEnd = null, bool zAutoDestroy = true,StartedTween zStartedTween = null)
		{
				time = 0;
				dbg_startPosition = transform.position;
				hitEnd = zhitEnd;
				autoDestroy = zAutoDestroy;
				startedTween = zStartedTween;

				gameObject.SetActive(true);
				initialised = true;

				// Only children active at this moment are collected, so renderers activated later
				// are not toggled.
				renderers = gameObject.GetComponentsInChildren<Renderer>();

				originalCopy = original;
				SetRenderers(false);
		}

        void Start()
        {
            transform.position = dbg_startPosition;
        }


		void Update()
		{
				if (!initialised)
				{
						return;
				}
				// With instantTween the clone jumps to the original every frame, while each
				// callback still fires only once.
				if(instantTween)
                {
                    SetRenderers(true);
                    transform.position = originalCopy.transform.position;
                    if(startedTween != null)
                    {
                        startedTween();
                        startedTween = null;
                    }
                    if (hitEnd != null)
                    {
                        hitEnd(gameObject);
                        hitEnd = null;
                    }
                    if (autoDestroy)
                    {
                        Destroy();
                    }
                }
                    else
                    {
                
                        if(time < hideTime)
                        {
                            time += rcGameController.TimeRealDT;
                            transform.position = dbg_startPosition;
                            SetRenderers(false);
                        }
                        else
                        if(time < stationaryTime+hideTime)
                        {
                            time += rcGameController.TimeRealDT;
                            transform.position = dbg_startPosition;
                            SetRenderers(true);
                        }
                        else
                        if(time < moveTime+stationaryTime+hideTime)
                        {
                            time += rcGameController.TimeRealDT;
                           
                            if(startedTween != null)
                            {
                                startedTween();
                                startedTween = null;
                            }
                            
                            // The lerp factor is time minus 1.3 with the defaults, and
                            // Vector3.Lerp clamps it at 1, so the clone reaches the target at 2.3
                            // s and rests there until 3.3 s.
                            transform.position = Vector3.Lerp(dbg_startPosition,originalCopy.transform.position,time - (stationaryTime+hideTime));
                           
                        }
                        else
                        if(time < 0.5f+moveTime+stationaryTime+hideTime)
                        {
                            transform.position = originalCopy.transform.position;
                            time += rcGameController.TimeRealDT;
                            if (hitEnd != null)
                            {
                                hitEnd(gameObject);
                                hitEnd = null;
                            }
                        }
                        else
                        if (autoDestroy)
                        {
                        Destroy();
                        }
                    }
		}

		/// <summary>
		/// Runs a one-second real-time lerp, then hitEnd, then a 0.4 s frozen-time wait and an
		/// optional destroy; Update does not start it.
		/// </summary>
		private IEnumerator tween_Coroutine(Vector3 startPos, Vector3 endPos)
		{

				float startTime = Time.realtimeSinceStartup;
				float factor = 0f;

				float timeToTween = 1f;
				float timeToWaitAfterTween = 0.4f;

				while (factor < 1f)
				{
						transform.position = Vector3.Lerp(startPos, endPos, factor);
						yield return null;
						factor = (Time.realtimeSinceStartup - startTime) / timeToTween;
				}

				transform.position = endPos;

				
				if (hitEnd != null)
				{
						hitEnd(gameObject);
						hitEnd = null;
				}

				yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(timeToWaitAfterTween));
				
				if (autoDestroy)
				{
						Destroy();
				}
		}

		void OnDisable()
		{
				// Disabling the clone, as the popup's Dismiss does, fires any pending hitEnd and
				// destroys the object.
				Destroy();
		}

        private void SetRenderers(bool active)
        {
            foreach(Renderer r in renderers           )
            {
                r.enabled = active;
            }
        }

        public void Destroy()
		{
				if(hitEnd != null)
				{
						hitEnd(gameObject);
						hitEnd = null;
				}

				// This resolves to UnityEngine.Object.Destroy, since this class's own Destroy
				// takes no arguments.
				Destroy(gameObject);
		}
}
