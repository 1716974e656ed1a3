/*
 * Plays a timed gold level-up sequence. The label slides in, the main camera shakes, a light flare
 * sweeps across, and two Animators run; afterwards the cube and its reflection are pinned to fixed
 * transforms. Play saves the scene's halo and flare RenderSettings, overrides them for the
 * sequence, and restores them once runAnim_Coroutine ends. Each timed loop measures
 * Time.realtimeSinceStartup, so its progress does not follow Time.timeScale. IsAnimFinished is
 * false from Play until the final restore.
 */
using UnityEngine;
using System.Collections;

public class rcGoldLevelUpAnim : MonoBehaviour 
{
    /// <summary>
    /// Must carry a UILabel; AwakeManual fetches it into m_levelUpLabel, and the slide-in moves
    /// that label.
    /// </summary>
    public GameObject m_LevelUpLabelGO;
	public Camera m_UICamera;
	public Animator m_GoldBarAnimator;
    public Animator m_GoldReflectionAnimator;
    public Camera m_MainCamera;
    public GameObject m_Cube;
    public GameObject m_Reflect;

    public Light m_LightFlare;

    public bool IsAnimFinished { get; private set; }

    private UILabel m_levelUpLabel;

    /// <summary>
    /// Replaced in AwakeManual by the label's current local position, so the label slides from
    /// wherever it was placed.
    /// </summary>
    private Vector3 m_labelStartPos = new Vector3(0, 340, -700);
	private Vector3 m_labelFinalPos = Vector3.zero;

	/// <summary>
	/// Seconds the flare takes to sweep across in doLightFlare_Coroutine.
	/// </summary>
	private float m_animTime = 3;

    /// <summary>
    /// Multiplies every shake offset; for example, the 63 step in doIntroShake moves the camera 63
    /// × 0.004 = 0.252 units.
    /// </summary>
    public float m_shakeFactor1 = 0.004f;
    public float m_shakeFactor2 = 0.001f;

    /// <summary>
    /// These three values are written into RenderSettings for the duration of the sequence.
    /// </summary>
    private float m_haloStrength    = 0.0f;
    private float m_flareStrength   = 0.5f;
    private float m_flareSpeed      = 1.25f;

    /// <summary>
    /// Scene values saved in Play and written back at the end of runAnim_Coroutine.
    /// </summary>
    private float m_initialHaloStrength;
    private float m_initialFlareStrength;
    private float m_initialFlareSpeed;

	/// <summary>
	/// Set by AwakeManual so that Play only runs it when nobody has called it yet.
	/// </summary>
	private bool m_initialised;

    // Manual awake, because Play can be called before Awake

    public void AwakeManual(string zLevelUpText)
    {
        m_levelUpLabel = m_LevelUpLabelGO.GetComponent<UILabel>();
		// An empty string keeps the label's existing text; Play passes string.Empty when it does
		// the setup itself.
		if (zLevelUpText != string.Empty)
			m_levelUpLabel.text = zLevelUpText;

		m_labelStartPos = m_levelUpLabel.transform.localPosition;

        // Kept hidden until the flare sweep switches it on.
        m_LightFlare.gameObject.SetActive(false);

		m_initialised = true;
    }


    public void Play()
    {
		// Play can get called before awake.

		if (!m_initialised)
			AwakeManual(string.Empty);

        // Saved before the overrides below, so the end of the sequence can put them back.
        m_initialHaloStrength = RenderSettings.haloStrength;
        m_initialFlareStrength = RenderSettings.flareStrength;
        m_initialFlareSpeed = RenderSettings.flareFadeSpeed;

        RenderSettings.haloStrength = m_haloStrength;
        RenderSettings.flareStrength = m_flareStrength;
        RenderSettings.flareFadeSpeed = m_flareSpeed;

        IsAnimFinished = false;
        StartCoroutine(runAnim_Coroutine());
    }


    //*************************************************************************************************************
    private IEnumerator runAnim_Coroutine()
    {
        // Each yield return StartCoroutine waits for the nested coroutine to finish, so these
        // steps run strictly in order.
        yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(0.3f));

		yield return StartCoroutine(runLevelUpEnter_Coroutine());

        yield return StartCoroutine(doIntroShake(m_shakeFactor1));

        // Not yielded, so the 3-second flare sweep runs alongside the rest of the sequence.
        StartCoroutine(doLightFlare_Coroutine());

        yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(0.1f));

        m_GoldBarAnimator.SetBool("DoAnimation", true);
        m_GoldReflectionAnimator.SetBool("DoAnimation", true);

        // Also not awaited: the second, smaller shake starts one second after the animators begin.
        StartCoroutine(doGoldLandShake());

		// Polls once per frame until layer 0 of the bar animator reaches the state named "End".
		while (!m_GoldBarAnimator.GetCurrentAnimatorStateInfo(0).IsName("End"))
		{
			yield return null;
		}

		// Used for the "chunky" bar construct
		m_GoldBarAnimator.enabled = false;

        // Once the animator is off, the cube is placed at fixed local coordinates so it holds its
        // final pose.
        m_Cube.transform.localPosition = new Vector3(1.266588f, 1.547281f, -1.112936f);
        m_Cube.transform.localRotation = Quaternion.Euler(new Vector3(-8.375061e-06f, -24.86038f, 0.0001525565f));

        m_GoldReflectionAnimator.enabled = false;
        m_Reflect.transform.localPosition = new Vector3(1.266588f, -0.4282573f, -1.112936f);
        m_Reflect.transform.localRotation = Quaternion.Euler(new Vector3(-8.639937e-06f, 155.1396f, 0.0001522087f));

        // One-second hold before the render settings are restored and the sequence reports
        // finished.
        yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(1.0f));

        RenderSettings.haloStrength = m_initialHaloStrength;
        RenderSettings.flareStrength = m_initialFlareStrength;
        RenderSettings.flareFadeSpeed = m_initialFlareSpeed;

        IsAnimFinished = true;
    }


    /// <summary>
    /// Waits one second, then repeats the intro shake pattern at the smaller m_shakeFactor2.
    /// </summary>
    private IEnumerator doGoldLandShake()
    {
        yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(1.0f));
        yield return StartCoroutine(doIntroShake(m_shakeFactor2));
    }


    private IEnumerator runLevelUpEnter_Coroutine()
    {
		// Fires the menu event before the label starts moving.
		rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_QUALIFY_GOLD");

		yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
        float startTime = Time.realtimeSinceStartup;
        // factor is real elapsed time over 0.5 s; at 0.25 s it is 0.5, so the label is halfway.
        for (float factor = 0; factor < 1; factor = (Time.realtimeSinceStartup - startTime) / 0.5f)
        {
            m_levelUpLabel.transform.localPosition = Vector3.Lerp(m_labelStartPos, m_labelFinalPos, Easing.EaseIn(factor, EasingType.Linear));
            yield return null;
        }

		// The last frame can stop short of 1, so the label is snapped onto its final position.
		m_levelUpLabel.transform.localPosition = m_labelFinalPos;
    }
    
//*************************************************************************************************************
    //Shakes
//*************************************************************************************************************
    private IEnumerator doIntroShake(float factor)
    {
        //Left
        yield return StartCoroutine(doShake(0f, 0f, 0f, 17f * factor, 0.035f));
        //Right
        yield return StartCoroutine(doShake(63f * factor, 0f, 0f, 0f, 0.035f));
        //Down
        yield return StartCoroutine(doShake(0f, 0f, 75f * factor, 0f, 0.035f));
        //Up
        yield return StartCoroutine(doShake(0f, 0f, 0f, 58f * factor, 0.035f));
        //Left
        yield return StartCoroutine(doShake(0f, 40f * factor, 0f, 0f, 0.035f));
        //Right
        yield return StartCoroutine(doShake(0f, 8f * factor, 0f, 0f, 0.035f));
    }


    /// <summary>
    /// Moves the camera by one offset over zTimeToChange seconds, starting from wherever the
    /// previous step left it.
    /// </summary>
    private IEnumerator doShake(float zLeft, float zRight, float zUp, float zDown, float zTimeToChange)
    {
        Vector3 startPos = m_MainCamera.transform.localPosition;
        // The y offset is up minus down and the z offset is right minus left; x is unchanged.
        // Across doIntroShake's six steps y nets 0 and z nets −15 × factor, which is −0.06 for
        // 0.004.
        Vector3 targetPos = startPos + new Vector3(0, -zDown + zUp, -zLeft + zRight);

        float startTime = Time.realtimeSinceStartup;
        // With 0.035 s per step, each step lasts about two frames at 60 fps.
        for (float factor = 0; factor < 1; factor = (Time.realtimeSinceStartup - startTime) / zTimeToChange)
        {
            m_MainCamera.transform.localPosition = Vector3.Lerp(startPos, targetPos, factor);
            yield return null;
        }

        m_MainCamera.transform.localPosition = targetPos;
    }

    /// <summary>
    /// Shows the flare, glides it from local x −1 to 1 over m_animTime, then hides it.
    /// </summary>
    private IEnumerator doLightFlare_Coroutine()
    {
        m_LightFlare.gameObject.SetActive(true);
        Vector3 startpos = new Vector3(-1 , m_LightFlare.gameObject.transform.localPosition.y, m_LightFlare.gameObject.transform.localPosition.z);
        Vector3 endPos   = new Vector3(1, m_LightFlare.gameObject.transform.localPosition.y, m_LightFlare.gameObject.transform.localPosition.z);

        endPos = new Vector3(endPos.x, endPos.y, m_LightFlare.transform.position.z);

        float startTime = Time.realtimeSinceStartup;
        for (float factor = 0; factor < 1; factor = (Time.realtimeSinceStartup - startTime) / m_animTime)
        {
            m_LightFlare.transform.localPosition = Vector3.Lerp(startpos, endPos, factor);
            yield return null;
        }
        // Snaps to the end point, because the loop can finish with factor just under 1.
        m_LightFlare.transform.localPosition = endPos;
        m_LightFlare.gameObject.SetActive(false);
    }
}
