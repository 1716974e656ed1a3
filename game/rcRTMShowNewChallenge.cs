/*
 * Runs the overlay that animates the player's challenge cards when challenges change.
 * ActivateOverlay shows the anchor, sets the sponsor texture and starts DoShowNewChallenges. That
 * coroutine lays out cards for challenges already seen, removes expired incomplete ones, slides
 * new cards in from the side, moves every card to its final slot and then saves the profile. While
 * doingShow is set, Update keeps the continue button hidden and ignores claims; after that it
 * removes one claimed challenge per frame and runs Reposition to close the gap. HideOverlay
 * destroys the cards and releases the sponsor textures, and after it Update does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class rcRTMShowNewChallenge : MonoBehaviour
{
	public GameObject showNewChallengeAnchor;
	public GameObject challengesContainer;
	public GameObject challengePrefab;
	public UIWidget ScrollObjProxy;
	public UIButton ContinueButton;
	public UIPanel panel;

	public UITexture sponsorTexture;
	
	/// <summary>
	/// True while the intro or a reposition animation runs; Update hides the continue button and
	/// skips claim handling while it is set.
	/// </summary>
	private bool doingShow;
	private bool isActive;
	/// <summary>
	/// Base slide time in seconds: new cards and removals use 0.4 s, Reposition uses twice that
	/// (0.8 s), and the closing waits add 0.5 (0.9 s).
	/// </summary>
	private float timeToLerpNew = 0.4f;
	
	/// <summary>
	/// Cards created by DoShowNewChallenges, kept so that HideOverlay can destroy them.
	/// </summary>
	private List<GameObject> challengeGameObjects = new List<GameObject>();
	/// <summary>
	/// Challenges now laid out, in display order; index i matches slot i of the list GetXPos
	/// returns for the current count.
	/// </summary>
	private List<PlayerSettings.Challenge> existingChallenges = new List<PlayerSettings.Challenge>();
	
	void Start ()
	{
		isActive = false;
		showNewChallengeAnchor.SetActive(false);
	}
	
	public void ActivateOverlay()
	{
		isActive = true;
		showNewChallengeAnchor.SetActive(true);

		Texture newTexture = rtmGameData.Instance.GetSponsor().AcquireTexture();
		sponsorTexture.mainTexture = newTexture;
		
		StartCoroutine(DoShowNewChallenges());
	}
	
	public void HideOverlay()
	{
		showNewChallengeAnchor.SetActive(false);
		
		for(int i=0; i<challengeGameObjects.Count; i++)
		{
			// DestroyImmediate removes each card at once instead of at the end of the frame.
			DestroyImmediate(challengeGameObjects[i]);
		}
		challengeGameObjects.Clear();

        rtmGameData.Instance.GetSponsor().ReleaseTextures();

        isActive = false;
    }
		
	IEnumerator Reposition(float wait)
	{
		// Set before the first yield, so the Update that started this sees it at once and handles
		// no further claim until the cards have closed up.
		doingShow = true;
		
		yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(wait));
		
		// Slots are worked out again for the smaller count, so the remaining cards close up in
		// their existing order.
		List<int> newXPositions = rcRTMChallengeHelper.GetXPos(existingChallenges.Count);	

    	for(int i= 0 ;i<existingChallenges.Count;i++)
		{
			PlayerSettings.Challenge challenge = existingChallenges[i];
			StartCoroutine(rcRTMChallengeHelper.MoveChallengeTo(challenge.theGameObject,new Vector3(newXPositions[i],0,0), timeToLerpNew*2));
		}
			
		yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(timeToLerpNew+0.5f));
			
		doingShow = false;
	}
	
	IEnumerator DoShowNewChallenges()
	{
		doingShow = true;
		
		challengeGameObjects.Clear();
		existingChallenges.Clear();	
		
		ContinueButton.gameObject.SetActive(false);

		// Only the last entry of OtherChallenges is looked at; as an existing card it must be
		// neither new nor already claimed.
		if(rcObjectMgr.playerSettings.OtherChallenges.Count > 0)
        {
            PlayerSettings.Challenge challenge = rcObjectMgr.playerSettings.OtherChallenges[rcObjectMgr.playerSettings.OtherChallenges.Count-1];

            if(!challenge.IsNew && !challenge.PrizeClaimed)
            {
                existingChallenges.Add(challenge);
            }
        }
        
		for(int i= 0 ;i<rcObjectMgr.playerSettings.DailyChallenges.Count;i++)
		{
			PlayerSettings.Challenge challenge = rcObjectMgr.playerSettings.DailyChallenges[i];
			if(!challenge.IsNew)
			{	
				existingChallenges.Add(challenge);
			}
		}
		
		List<int> initialXPositions = rcRTMChallengeHelper.GetXPos(existingChallenges.Count);
		
		for(int i= 0 ;i<existingChallenges.Count;i++)
		{
			PlayerSettings.Challenge challenge = existingChallenges[i];
			GameObject newChallengeObj = (GameObject) Instantiate(challengePrefab);
			newChallengeObj.transform.parent = challengesContainer.transform;
			newChallengeObj.transform.localScale = Vector3.one;
			newChallengeObj.transform.localPosition = new Vector3(initialXPositions[i],0,0);
			
			rcScrollElementWidthHeightSetter widthSetter = newChallengeObj.GetComponent<rcScrollElementWidthHeightSetter>();
			widthSetter.proxy = ScrollObjProxy;
			
			// Cards already seen show their current progress straight away, because ShownValue is
			// set to CurrentValue before Init gets the challenge.
			challenge.ShownValue = challenge.CurrentValue;

			rcChallengeElement challengeElement = newChallengeObj.GetComponent<rcChallengeElement>();
			challengeElement.Init(challenge);
			challengeElement.ShowHideRemove(false);
			
			challenge.theGameObject = newChallengeObj.gameObject;
			challengeGameObjects.Add(newChallengeObj);
		}
			
		// The old layout stays on screen for this pause before any card moves.
		yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
		
		if(rcObjectMgr.playerSettings.OtherChallenges.Count > 0)
        {
			PlayerSettings.Challenge challenge = rcObjectMgr.playerSettings.OtherChallenges[rcObjectMgr.playerSettings.OtherChallenges.Count-1];
			if(challenge.IsNew)
			{
				// A new other-challenge goes to the front, ahead of the daily ones; new daily
				// challenges go to the end.
				existingChallenges.Insert(0,challenge);
			}
		}
			
		for(int i= 0 ;i<rcObjectMgr.playerSettings.DailyChallenges.Count;i++)
		{
			PlayerSettings.Challenge challenge = rcObjectMgr.playerSettings.DailyChallenges[i];
			if(challenge.IsNew)
			{
				existingChallenges.Add(challenge);
			}
		}
		
		bool moving = false;
		// Walked backwards so that RemoveAt does not skip the next entry. An expired challenge
		// that is not complete is dropped and marked PrizeClaimed; only one that has a card is
		// slid down to y -800.
		for(int i= existingChallenges.Count-1;i>=0;i--)
		{
			PlayerSettings.Challenge challenge = existingChallenges[i];

			if(challenge.HasExpired && !challenge.IsComplete())
			{
                if(challenge.theGameObject != null)
                {
                    moving = true;
                    StartCoroutine(rcRTMChallengeHelper.MoveChallengeTo(challenge.theGameObject,new Vector3(challenge.theGameObject.transform.localPosition.x,-800,0), timeToLerpNew));
                }
                existingChallenges.RemoveAt(i);
                challenge.PrizeClaimed = true;
			}
		}
		
		// Slots for the surviving count; for example three old cards with one expired, plus two
		// new ones, give a list of four slots.
		List<int> finalXPositions = rcRTMChallengeHelper.GetXPos(existingChallenges.Count);

    	for(int i= 0 ;i<existingChallenges.Count;i++)
		{
			PlayerSettings.Challenge challenge = existingChallenges[i];
			if(challenge.IsNew)
			{	
				GameObject newChallengeObj = (GameObject) Instantiate(challengePrefab);
				newChallengeObj.transform.parent = challengesContainer.transform;
				newChallengeObj.transform.localScale = Vector3.one;
				// A new card starts 800 units to one side of its slot: to the left if the
				// challenge has an end date-time, to the right otherwise. A slot at x 200 gives
				// -600 or 1000.
				int startX = challenge.HasEndDateTime? finalXPositions[i] - 800 : finalXPositions[i] + 800;
				newChallengeObj.transform.localPosition = new Vector3(startX,0,0);
				
				rcScrollElementWidthHeightSetter widthSetter = newChallengeObj.GetComponent<rcScrollElementWidthHeightSetter>();
				widthSetter.proxy = ScrollObjProxy;
				
				rcChallengeElement challengeElement = newChallengeObj.GetComponent<rcChallengeElement>();
				challengeElement.Init(challenge);
				challengeElement.ShowHideRemove(false);

				challenge.theGameObject = newChallengeObj.gameObject;
				challengeGameObjects.Add(newChallengeObj);
			}
		}

		// One frame passes between creating the new cards and starting their moves.
		yield return null;
		
    	// IsNew is cleared as each new card starts its slide, so a later run treats that challenge
    	// as an existing one.
    	for(int i= 0 ;i<existingChallenges.Count;i++)
		{
			PlayerSettings.Challenge challenge = existingChallenges[i];
			if(challenge.IsNew)
			{	
                challenge.IsNew = false;
                StartCoroutine(rcRTMChallengeHelper.MoveChallengeTo(challenge.theGameObject,new Vector3(finalXPositions[i],0,0), timeToLerpNew));
                moving = true;
			} 
            else
            {
                StartCoroutine(rcRTMChallengeHelper.MoveChallengeTo(challenge.theGameObject,new Vector3(finalXPositions[i],0,0), timeToLerpNew));
            }
		}	

		// The slide event fires once, and only if a card slid down or a new card slid in; cards
		// that only shift to new slots do not fire it.
		if(moving)
		{
			rcObjectMgr.eventMgr.Fire ("ID_EVENT_MENU_Q_SLIDE_IN");
		}
		
		yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(timeToLerpNew+0.5f));
		
		// The profile is saved only after the moves have had time to finish.
		ProfileManager.Instance().Save();
		
		doingShow = false;
	}
	
	void Update ()
	{
		if(!isActive)
			return;
		
		ContinueButton.gameObject.SetActive(!doingShow);
			
		if(!doingShow)
		{	
			// Continue hides the overlay, then commits the sponsor's temporary XP and the purse's
			// temporary values before saving the profile.
			if(rcObjectMgr.gameController.CommonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Challenge_Countinue))
			{	
				HideOverlay();
				rtmGameData.Instance.user.userTeam.Sponsor.SaveTempXp();
				ProfileManager.Instance().purseManager.SaveTemp();
				ProfileManager.Instance().Save();
				
			}
			
			bool changed = false;
			
			// At most one claimed challenge is handled per frame. The break ends the loop, and the
			// doingShow flag set by Reposition holds off the next claim until the gap has closed.
			// The challenge is also taken out of DailyChallenges.
			for (int i = existingChallenges.Count - 1; i >= 0; i--)
			{
				PlayerSettings.Challenge challenge = existingChallenges[i];
				
				if(challenge.PrizeClaimed)
				{
					changed = true;
					existingChallenges.RemoveAt(i);				
					rcObjectMgr.eventMgr.Fire ("ID_EVENT_MENU_Q_SLIDE_IN");	
					StartCoroutine(rcRTMChallengeHelper.MoveChallengeTo(challenge.theGameObject,new Vector3(challenge.theGameObject.transform.localPosition.x,-800,0),timeToLerpNew));
					rcObjectMgr.playerSettings.DailyChallenges.Remove(challenge);
					break;
				}
			}

			if(changed)
			{
				// Started by name with a 0.25 s delay, so the removed card is already sliding down
				// when the rest begin to close up.
				StartCoroutine("Reposition", 0.25f);
			}
		}	
			
	}
}
