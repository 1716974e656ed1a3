/*
 * Runs the starting lights and the launch prompt for a race start. AwakeManual gathers three
 * lights, each a sprite with start and end proxy widgets, and InitialiseLights resets them and
 * builds a schedule in seconds for each LightState. Each RunStartingLightsLogic call picks the
 * latest state whose time has passed and, on the frame that state begins, turns one light red or
 * all lights green with a short pop in size, firing events and, at green, stopping the rev sound
 * and swapping the launch prompt. UpdateLightPositions, MoveLightsOffScreen and
 * FadeOutLaunchButton handle placement and exit, and every animation is a coroutine timed in real
 * seconds.
 */
using System.Collections;
using UnityEngine;


public class rcMicroGame_StartingGrid_LightSequence : rcMonoBehaviourManual
{
    public enum LightState
    {
        AllOff,
        Red1,
        Red2,
        Red3,
        AllGreen,
        MAX
    }

    /// <summary>
    /// Value type: the loop that fills it writes each finished copy back into m_lights.
    /// </summary>
    struct sLight
    {
        public UISprite LightSprite;
        public UIWidget LightStartProxy;
        public UIWidget LightEndProxy;
    };

    /// <summary>
    /// Width each sprite pops to before shrinking back to its target size.
    /// </summary>
    private const int c_oversizedLightSpriteSize = 85;
    /// <summary>
    /// Durations in real seconds for the size pop and for the slide off screen.
    /// </summary>
    private const float c_lightChangeDuration = 0.133f;
    private const float c_lightAnimOffScreenDuration = 0.333f;

    private const string c_offLightSpriteName = "light_off";
    private const string c_redLightSpriteName = "light_red";
    private const string c_greenLightSpriteName = "light_green";

    private const string c_waitSpriteName = "button_prompt_blue";
    private const string c_launchSpriteName = "button_prompt_green";
    private const int c_waitBtnSize = 200;
    private const int c_launchBtnSize = 250;

    /// <summary>
    /// Red lights come on 1 s apart, and green follows at a random time between 4 and 4.3 s.
    /// </summary>
    private const float c_lightIntervalTime = 1.0f;
    private const float c_minLightsToGreenTime = 4.0f;
    private const float c_maxLightsToGreenTime = 4.3f;


    public UISprite m_LaunchBtnSprite;
    public rcRTMSpritePulse m_TutorialHand;

    private sLight[] m_lights = new sLight[3];
    /// <summary>
    /// Rest width for all three lights, taken from light 0's sprite at wake.
    /// </summary>
    private int m_defaultLightSpriteSize;

    /// <summary>
    /// Start time in seconds for each LightState, indexed by its enum value, in ascending order.
    /// </summary>
    private float[] m_lightStateTimes;
    /// <summary>
    /// Once set, UpdateLightPositions stops pinning the sprites to their start proxies, so it
    /// doesn't fight the slide coroutines.
    /// </summary>
    private bool m_hasStartedLightsTransition;

    /// <summary>
    /// Launch prompt sprite name applied by UpdateLightPositions; swapped to the green prompt at
    /// green.
    /// </summary>
    private string m_launchBtnSpriteName;

    /// <summary>
    /// Handle returned when the rev event fires; TurnLightsGreen stops it, so StartEngineRevs must
    /// run first.
    /// </summary>
    private rcActionList m_revSound;

    public override void AwakeManual()
    {
        for (int i = 0; i < 3; i++)
        {
            sLight light = new sLight();
            // Example: i = 1 gives Light1/Light1, so the children looked up are
            // Light1/Light1Sprite, Light1/Light1StartProxy and Light1/Light1EndProxy.
            string basePath = "Light" + i + "/" + "Light" + i;
            light.LightSprite = transform.Find(basePath + "Sprite").GetComponent<UISprite>();
            light.LightStartProxy = transform.Find(basePath + "StartProxy").GetComponent<UIWidget>();
            light.LightEndProxy = transform.Find(basePath + "EndProxy").GetComponent<UIWidget>();

            m_lights[i] = light;
        }

        m_defaultLightSpriteSize = m_lights[0].LightSprite.width;
    }

    public LightState CurrentLightState { get; private set; }

    float m_lightSequenceTimer;


    public void InitialiseLights()
    {
        for (int i = 0; i < 3; i++)
        {
            m_lights[i].LightSprite.transform.position = m_lights[i].LightStartProxy.transform.position;
            setLightSize(i, m_defaultLightSpriteSize);

            m_lights[i].LightSprite.spriteName = c_offLightSpriteName;
        }

        m_hasStartedLightsTransition = false;

        CurrentLightState = LightState.AllOff;
        // The timer restarts at zero, so the first update stays in AllOff with no state change.
        m_lightSequenceTimer = 0.0f;

        // Schedule for the five states: AllOff 0, Red1 1, Red2 2, Red3 3 and AllGreen a random
        // time from 4 to 4.3; MAX only sets the array size.
        m_lightStateTimes = new float[(int)LightState.MAX];
        m_lightStateTimes[0] = 0.0f;
        for (int i = 1; i < ((int)LightState.AllGreen); i++)
        {
            m_lightStateTimes[i] = c_lightIntervalTime * i;
        }
        m_lightStateTimes[(int)LightState.AllGreen] = Random.Range(c_minLightsToGreenTime, c_maxLightsToGreenTime);

        m_LaunchBtnSprite.color = Color.white;
        m_launchBtnSpriteName = c_waitSpriteName;
    }

    public void RunStartingLightsLogic(float zDT)
    {
        updateStartingLightsSquence(zDT);
    }

    public void UpdateLightPositions()
    {
        if (!m_hasStartedLightsTransition)
        {
            for (int i = 0; i < 3; i++)
            {
                m_lights[i].LightSprite.transform.position = m_lights[i].LightStartProxy.transform.position;
            }
        }

        m_LaunchBtnSprite.spriteName = m_launchBtnSpriteName;
    }

    void updateStartingLightsSquence(float zDT)
    {
        LightState oldState = CurrentLightState;

        // Times ascend, so the loop stops at the first time not yet reached and keeps the last
        // state reached. Example: a timer of 2.05 reaches 0, 1 and 2 but not 3, giving Red2. A
        // frame that crosses two thresholds skips the earlier state's entry call.
        for (int i = 0; i < m_lightStateTimes.Length; i++)
        {
            if (m_lightSequenceTimer >= m_lightStateTimes[i])
            {
                CurrentLightState = (LightState)i;
            }
            else
            {
                break;
            }
        }

        // True only on the first frame of a new state, so each light changes once.
        bool hasJustStarted = (oldState != CurrentLightState);
        switch (CurrentLightState)
        {
            case LightState.AllOff:
                updateLightsOff();
                break;
            case LightState.Red1:
                updateRedLight(0, hasJustStarted);
                break;
            case LightState.Red2:
                updateRedLight(1, hasJustStarted);
                break;
            case LightState.Red3:
                updateRedLight(2, hasJustStarted);
                break;
            case LightState.AllGreen:
                updateGreenLights(hasJustStarted);
                break;
        }

        // Advanced after the state check, so the new time is tested on the next call.
        m_lightSequenceTimer += zDT;
    }

    void updateLightsOff()
    {
    }

    void updateRedLight(int zLightIndex, bool zHasJustTurnedOn)
    {
        if (zHasJustTurnedOn)
        {
            TurnLightRed(zLightIndex);
        }
    }

    void updateGreenLights(bool zHasJustTurnedOn)
    {
        if (zHasJustTurnedOn)
        {
            TurnLightsGreen();
            AnimateLaunchButton();
        }
    }

    public void TurnLightRed(int zLightIndex)
    {
        rcObjectMgr.eventMgr.Fire("ID_EVENT_RACE_RED_LIGHT");

        // Pops the light to 85 wide and shrinks it to its rest width over 0.133 s.
        StartCoroutine(changeSprite_Coroutine(m_lights[zLightIndex].LightSprite,
                                              c_redLightSpriteName,
                                              c_oversizedLightSpriteSize,
                                              m_defaultLightSpriteSize));
    }

    void setLightSize(int zLightIndex, int zSize)
    {
        setSpriteSize(m_lights[zLightIndex].LightSprite, zSize);
    }

    void setSpriteSize(UISprite zSprite, int zSize)
    {
        zSprite.width = zSize;
    }

    /// <summary>
    /// Sets the sprite name, then lerps its width from zStartSize to zEndSize over
    /// c_lightChangeDuration real seconds, ends on the exact end width and runs the callback if one
    /// is given. The first loop pass replaces the oversized width before any yield. Widths are
    /// truncated to int: 250 to 200 at factor 0.5 gives 225.
    /// </summary>
    System.Collections.IEnumerator changeSprite_Coroutine(UISprite zSprite,
                                                          string zSpriteName,
                                                          int zStartSize,
                                                          int zEndSize,
                                                          System.Action zEndOfCoroutineCallback = null)
    {
        float startTime = Time.realtimeSinceStartup;
        float factor = 0.0f;

        zSprite.spriteName = zSpriteName;
        setSpriteSize(zSprite, c_oversizedLightSpriteSize);

        while (factor < 1.0f)
        {
            // Lerp sprite scale. Note that we don't use a Vector3 as it is non supported by NGUI
            int size = (int)Mathf.Lerp(zStartSize, zEndSize, factor);
            setSpriteSize(zSprite, size);

            yield return null;
            factor = (Time.realtimeSinceStartup - startTime) / c_lightChangeDuration;
        }

        setSpriteSize(zSprite, zEndSize);

        if (zEndOfCoroutineCallback != null)
        {
            zEndOfCoroutineCallback();
        }
    }

    void showTutorialFingerCallback()
    {
        // Runs at the end of a green-light pop; it pauses the game and then shows the tutorial
        // hand.
        rcObjectMgr.gameController.Pause(true, true, AudioPauseStyle.HyperReal);
        m_TutorialHand.gameObject.SetActive(true);
    }

    public void StartEngineRevs()
    {
        m_revSound = rcObjectMgr.eventMgr.Fire("ID_EVENT_STARTGRID_REV");
    }

    public void TurnLightsGreen()
    {
        rcObjectMgr.eventMgr.Fire("ID_EVENT_RACE_GREEN_LIGHT");
        rcObjectMgr.eventMgr.Fire("ID_EVENT_STARTGRID_LAUNCH");

        m_revSound.Stop();

        System.Action tutorialCallback = null;

        // The callback is only attached while the starting grid tutorial hasn't been seen.
        if (!rcTutorialController.Instance().HasSeenStartingGridTutorial)
        {
            tutorialCallback = showTutorialFingerCallback;
        }

        for (int i = 0; i < 3; i++)
        {
            StartCoroutine(changeSprite_Coroutine(m_lights[i].LightSprite,
                                                  c_greenLightSpriteName,
                                                  c_oversizedLightSpriteSize,
                                                  m_defaultLightSpriteSize,
                                                  tutorialCallback));
        }
    }

    public void AnimateLaunchButton()
    {
        // Stored first so that UpdateLightPositions keeps applying the green prompt name after
        // this pop.
        m_launchBtnSpriteName = c_launchSpriteName;
        // The launch prompt pops from 250 down to 200 wide.
        StartCoroutine(changeSprite_Coroutine(m_LaunchBtnSprite,
                                              m_launchBtnSpriteName,
                                              c_launchBtnSize,
                                              c_waitBtnSize));
    }

    public void MoveLightsOffScreen()
    {
        for (int i = 0; i < 3; i++)
        {
            StartCoroutine(moveLightsOffScreen_Coroutine(i));
        }
        // Stops UpdateLightPositions from resetting the sprites to their start proxies while they
        // slide.
        m_hasStartedLightsTransition = true;
    }

    /// <summary>
    /// Slides one light from its start proxy to its end proxy over 0.333 real seconds, using proxy
    /// positions taken at the start, and snaps it to the end position at the finish.
    /// </summary>
    IEnumerator moveLightsOffScreen_Coroutine(int zLightIndex)
    {
        float startTime = Time.realtimeSinceStartup;
        float factor = 0.0f;
        Vector3 startPos = m_lights[zLightIndex].LightStartProxy.transform.position;
        Vector3 endPos = m_lights[zLightIndex].LightEndProxy.transform.position;

        while (factor < 1.0f)
	    {
            Vector3 lightPos = Vector3.Lerp(startPos, endPos, factor);
            m_lights[zLightIndex].LightSprite.transform.position = lightPos;
		    yield return null;
            factor = (Time.realtimeSinceStartup - startTime) / c_lightAnimOffScreenDuration;
        }

        m_lights[zLightIndex].LightSprite.transform.position = endPos;
    }

    public void FadeOutLaunchButton(float zDuration, float zWaitTime)
    {
        StartCoroutine(fadeOutLaunchButton_Coroutine(zDuration, zWaitTime));
    }

    IEnumerator fadeOutLaunchButton_Coroutine(float zDuration, float zWaitTime)
    {
        // Delays for zWaitTime through rcUtils.WaitForSecondsFrozen before the fade begins.
        yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(zWaitTime));

        float startTime = Time.realtimeSinceStartup;
        float factor = 0.0f;

        Color startCol = Color.white;
        Color endCol = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        // Only alpha changes, from 1 to 0 over zDuration real seconds; a zero zDuration makes
        // factor infinite or NaN after the first frame, which ends the loop at once.
        while (factor < 1.0f)
        {
            m_LaunchBtnSprite.color = Color.Lerp(startCol, endCol, factor);
            yield return null;
            factor = (Time.realtimeSinceStartup - startTime) / zDuration;
        }

        m_LaunchBtnSprite.color = endCol;
    }
}
