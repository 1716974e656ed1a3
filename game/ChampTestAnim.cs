/*
 * Runs a timed reward animation in a test scene. Start caches the wreath's screen position and
 * hides the reward object. Each Update keeps the reward sprite and label lined up horizontally
 * with the wreath and, on the first frame only, starts testAnim. After a two-second wait,
 * runChampRewardSpin shows the reward and counts the cash label upward for one second. It then
 * grows the label's scale over a short second phase.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class ChampTestAnim : MonoBehaviour
{
    public UITexture WreathTex;
    public UILabel RewardLabel;
    public UISprite RewardSprite;
    public GameObject RewardGO;

    public UICamera Camera;

    /// <summary>
    /// Displayed counter that runChampRewardSpin raises by 50 each frame; it is never reset, so a
    /// second run would continue from the previous total.
    /// </summary>
    int cash = 0;

    /// <summary>
    /// Set after the first Update so the coroutine chain is started once per component lifetime.
    /// </summary>
    bool runAnim = false;
    
    void Start()
    {
        // Cached once, so later wreath movement does not change where the reward is aligned.
        m_wreathPosInScreenSpace = Camera.GetComponent<Camera>().WorldToScreenPoint(WreathTex.transform.position);
        RewardGO.SetActive(false);
    }

    Vector3 m_wreathPosInScreenSpace;

    void Update()
    {
        RewardLabel.text = "20000";

        updateRewardLabelPlacement();

        if (!runAnim)
        {
            StartCoroutine(testAnim());
            runAnim = true;
        }
    }

    void updateRewardLabelPlacement()
    {
        Vector3 _spriteElevatedWThresholdXInScreenSpace = Camera.GetComponent<Camera>().WorldToScreenPoint(RewardSprite.transform.position);
        // Only the screen x is replaced with the wreath's x. The sprite's own screen y and depth z
        // are kept, so the conversion back to world space lands at the same height and depth.
        _spriteElevatedWThresholdXInScreenSpace = new Vector3(m_wreathPosInScreenSpace.x, _spriteElevatedWThresholdXInScreenSpace.y, _spriteElevatedWThresholdXInScreenSpace.z);
        RewardSprite.transform.position = Camera.GetComponent<Camera>().ScreenToWorldPoint(_spriteElevatedWThresholdXInScreenSpace);
        RewardLabel.transform.position = RewardSprite.transform.position;
    }

    IEnumerator testAnim()
    {
        yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(2f));
        StartCoroutine(runChampRewardSpin());
    }

    #region spin
    const float TIME_SPINNER_IN = 1;
    const float TIME_SPINNER_OUT = 0.23f;

    IEnumerator runChampRewardSpin()
    {
        float startTime = Time.realtimeSinceStartup;
        float factor = 0;
         
        RewardGO.SetActive(true);
        Vector3 startScale = new Vector3(0.5f, 0.5f, 0.5f);
        RewardGO.transform.localScale = startScale;

        RewardLabel.text = cash.ToString();

        // Elapsed real time divided by the 1-second duration gives the progress, so this phase
        // ignores Time.timeScale. At 60 frames per second it runs about 60 frames, which adds
        // roughly 3000 to cash.
        while (factor < 1.0)
        {
            RewardLabel.text = cash.ToString();
            cash += 50;
            yield return null;
            factor = ((Time.realtimeSinceStartup) - startTime) / (TIME_SPINNER_IN);
        }

        RewardLabel.text = cash.ToString();
        startTime = Time.realtimeSinceStartup;
        factor = 0;

        while (factor < 1.0)
        {
            // Scales the label from the 0.5 start scale toward 1 over TIME_SPINNER_OUT seconds;
            // factor 0 gives the start scale.
            RewardLabel.transform.localScale = Vector3.Lerp(startScale, Vector3.one, Easing.EaseIn(factor, EasingType.Linear));
            yield return null;
            factor = ((Time.realtimeSinceStartup) - startTime) / (TIME_SPINNER_OUT);
        }

        RewardGO.transform.localScale = Vector3.one;
    }
    #endregion

}
