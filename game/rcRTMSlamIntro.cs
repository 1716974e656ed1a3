/*
 * Plays a staged title intro driven by AnimationState. AwakeManual records the starting
 * transforms, InitaliseAnim restores them and sets the first stage, and each UpdateAnim call
 * starts the current stage's coroutine once, guarded by m_startedAnim. Each coroutine ends with
 * completeAnimationStage, which steps to the next enum value and clears the flag. The stages
 * therefore run as text scale-in, shake, lens-flare pause and logo swipe, ending at FINISHED.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This component controls the intro that will play when the title1 enters the screen
/// </summary>
public class rcRTMSlamIntro : MonoBehaviour 
{	// Variables.
	public GameObject 	m_IntroAnimContainer;
	public UILabel		m_MainLabel;
	public GameObject	m_IntroBottomBar;
	
	public rcBackgroundQuad	m_BackgroundQuad;
	
	private AnimationState m_currentAnimationState;
	
	private bool	m_startedAnim						= false;		// If true, this means that the intro has already started playing.
	
	private Vector3 m_mainTextInitialScale;
	private Vector3 m_mainTextInitialPos;
	private Vector3 m_bottomBarInitialPos;
	private Vector3 m_containerInitialLocalPos;
	
	// Debug
	public float Dbg_MainTextEnterTime 			= 1.5f;
	public float Dbg_IntroLensFlareTime 		= 1.3f;
	
	// Methods.
	public AnimationState CurrentAnimationState { get { return m_currentAnimationState; } }
	
	public void AwakeManual(Camera zUICamera)
	{
		// Kept so InitaliseAnim can put the label, bar and container back before a replay. Call
		// this before InitaliseAnim.
		m_mainTextInitialScale			= m_MainLabel.transform.localScale;
		m_mainTextInitialPos			= m_MainLabel.transform.position;
		
		m_bottomBarInitialPos			= m_IntroBottomBar.transform.position;
		m_containerInitialLocalPos		= m_IntroAnimContainer.transform.localPosition;
		
		m_BackgroundQuad.Initialise			(zUICamera);
	}
	
	/// <summary>
	/// Lets the intro replay: the label starts again from its stored scale, which doMainTextEnter
	/// then grows to one, and the container starts from its stored offset before the shake.
	/// </summary>
	public void InitaliseAnim(string zText)
	{
		m_currentAnimationState	= AnimationState.IntroTextEnter;

		m_startedAnim			= false;
		m_IntroAnimContainer.SetActive			(true);
		
		m_MainLabel.transform.localScale		= m_mainTextInitialScale;
		m_MainLabel.transform.position			= m_mainTextInitialPos;
		
		m_IntroBottomBar.transform.position		= m_bottomBarInitialPos;
		m_IntroAnimContainer.transform.localPosition	= m_containerInitialLocalPos;
		
		m_MainLabel.text 						= zText;
		
	}
	
	public void EndAnim()
	{
		m_currentAnimationState		= AnimationState.NONE;
	}
	
	public void UpdateAnim()
	{
		// NONE and FINISHED fall through to default, so nothing starts in either state.
		switch(m_currentAnimationState)
		{
			case AnimationState.IntroTextEnter: 	updateMainTextEnter();									break;
			case AnimationState.IntroShake:			updateIntroShake();										break;
			case AnimationState.IntroLensFlare:		updateIntroLensFlare();									break;
			case AnimationState.RTMLogoSwipe:		updateRTMLogoSwipe();									break;
			default: 																						break;
		}
	}
	
	public void SkipAnim()
	{
		m_currentAnimationState		= AnimationState.FINISHED;
	}

	private void updateMainTextEnter()
	{
		if(!m_startedAnim)
		{
			StartCoroutine(doMainTextEnter());
			m_startedAnim	= true;
		}
	}
	private void updateIntroShake()
	{
		if(!m_startedAnim)
		{
			StartCoroutine(doIntroShake());
			m_startedAnim	= true;
		}
	}

	/// <summary>
	/// Six moves of 0.035 s each, about 0.21 s in all: down 17, left 63, up 75, down 58, right 40,
	/// right 8. The vertical moves cancel out, but x ends 15 units left of where the shake began.
	/// </summary>
	private IEnumerator doIntroShake()
	{
		yield return StartCoroutine(doShake(0,0,0,17,0.035f));
		yield return StartCoroutine(doShake(63, 0,0,0,0.035f));
		yield return StartCoroutine(doShake(0,0,75,0,0.035f));
		yield return StartCoroutine(doShake(0,0,0,58,0.035f));
		yield return StartCoroutine(doShake(0,40,0,0,0.035f));
		yield return StartCoroutine(doShake(0,8,0,0,0.035f));
		completeAnimationStage();
	}
	
	private void completeAnimationStage()
	{
		// Moves to the next stage in enum order; for example IntroShake (2) becomes IntroLensFlare
		// (3).
		m_currentAnimationState	= (AnimationState)((int)m_currentAnimationState + 1);
		m_startedAnim					= false;
	}
	
	private IEnumerator doShake(float zLeft, float zRight, float zUp, float zDown, float zTimeToChange)
	{	
		Vector3 startPos	= m_IntroAnimContainer.transform.localPosition;
		// Right and up add, left and down subtract; for example (63,0,0,0) gives an offset of
		// (-63,0,0).
		Vector3 targetPos	= startPos + new Vector3(-zLeft + zRight, -zDown + zUp, 0);
			
		float startTime 	= Time.realtimeSinceStartup;
		float factor		= 0.0f;
		// The factor comes from real time after each yield, so Time.timeScale does not affect it.
		// The last frame may stop short of 1, so the target is set after the loop.
		while(factor < 1.0f)
		{
			m_IntroAnimContainer.transform.localPosition	= Vector3.Lerp(startPos, targetPos, factor);
		
			yield return null;
			factor	= (Time.realtimeSinceStartup - startTime) / zTimeToChange;
		}
		
		m_IntroAnimContainer.transform.localPosition		= targetPos;
	}
	
	private IEnumerator doMainTextEnter()
	{
		// WaitForSeconds follows Time.timeScale, unlike the real-time lerp after it.
		yield return new WaitForSeconds(0.1f);
		Vector3 startScale			= m_MainLabel.transform.localScale;
		
		float startTime 			= Time.realtimeSinceStartup;
		float factor				= 0.0f;
		while(factor < 1.0f)
		{
			m_MainLabel.transform.localScale	= Vector3.Lerp(startScale, Vector3.one, factor);
		
			yield return null;
			factor	= (Time.realtimeSinceStartup - startTime) / Dbg_MainTextEnterTime;
		}
		
		rcObjectMgr.eventMgr.Fire ("ID_EVENT_MENU_QUALIFY_TEXT_LANDED");
		m_MainLabel.transform.localScale	= Vector3.one;
		
		// The bottom bar appears only once the label has landed.
		m_IntroBottomBar.gameObject.SetActive (true);
				
		completeAnimationStage();
	}
	
	private void updateRTMLogoSwipe()
	{
		if(!m_startedAnim)
		{
			StartCoroutine(doRTMLogoSwipe());
			m_startedAnim	= true;
		}
	}
	/// <summary>
	/// This stage completes at once, so the intro passes straight on to FINISHED.
	/// </summary>
	private IEnumerator doRTMLogoSwipe()
	{	
		// Now that the stage is done - run the next one.
		completeAnimationStage();
		
		yield return null;
	}
	private void updateIntroLensFlare()
	{
		if(!m_startedAnim)
		{
			StartCoroutine(doIntroLensFlare());
			m_startedAnim	= true;
		}
	}
	private IEnumerator doIntroLensFlare()
	{
		// Only a pause in scaled time before the next stage.
		yield return new WaitForSeconds(Dbg_IntroLensFlareTime);
		
		completeAnimationStage();
	}
	
	
	
	/// <summary>
	/// The values must stay in play order, since completeAnimationStage advances by adding one.
	/// </summary>
	public enum AnimationState 
	{
		NONE=0,
		
		IntroTextEnter,
		IntroShake, 
		IntroLensFlare,
		
		RTMLogoSwipe,
		
		FINISHED
	}
	
}
