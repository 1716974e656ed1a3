/*
 * Builds the panel for a championship in progress: current position, attempt number, the car
 * picture, this and the next manufacturer logo, a row of race blocks and a pulsing continue label.
 * The awake pass caches localised text, the pulse limits and the two-car flag, and hides the race
 * block template. The later pass uses those to fill the labels and clone one block per race.
 * Enabling or disabling sets m_enabled and re-syncs block depth and rotation. updateManual pulses
 * the continue label only while enabled and resets it otherwise.
 */
using UnityEngine;


public class rcGoRace_UnlockedStarted_MEvent : rcGoRace_BaseSetter_MEvent
{
    /// <summary>
    /// This is the spacing between neighbouring race blocks along x, in local units.
    /// c_extraRaceBlockOffset replaces it at each group boundary, so the gap there is 0.085 instead
    /// of 0.065.
    /// </summary>
    private const float c_raceBlockOffset = 0.065f;
    private const float c_extraRaceBlockOffset = 0.085f;


    public UITexture m_CarTex;

    public UISprite m_ManufacturerLogoSprite;
    public UISprite m_NextManufacturerSprite;
    public UISprite m_RaceBlockSprite;

    public UISprite m_TopLineSprite;
    public UISprite m_BottomLineSprite;

    public UIWidget m_DummyWidget;

    public UILabel m_CurrentPosLabel;
    public UILabel m_RaceLabel;
    public UILabel m_RaceNumberLabel;
    public UILabel m_UnlockAtPosLabel;
    public UILabel m_UnlocksLabel;
    public UILabel m_ContinueLabel;


    private UnityEngine.GameObject[] m_raceBlocks;
    private UnityEngine.GameObject m_raceBlockGO;

    private bool m_enabled;
    private bool m_isTwoCarChamp;

    private bool m_pulseUp;
    private float m_maxPulse;
    private float m_minPulse;
    private float m_pulseAmount;
    private float m_initialsScale;
    /// <summary>
    /// This is the scale change per second of deltaTime; at a deltaTime of 0.02 the label scale
    /// moves by 0.000016 per frame.
    /// </summary>
    private float m_pulseSpeed = 0.0008f;

    private string m_localisedRace;
    private string m_localisedUnlocks;
    private string m_localisedContinue;
    
    protected override void initialise(bool zDoAwake)
    {
        base.initialise( zDoAwake );
        
        if (zDoAwake)
        {
            m_localisedRace = Localization.Get("TITLE_RACE");
            m_localisedUnlocks = Localization.Get("TITLE_UNLOCKS");
            m_localisedContinue = Localization.Get("BUTTON_CONTINUE");


            m_CurrentPosLabel.text = m_localisedRace;
            m_CurrentPosLabel.color = m_primaryColour;
            m_UnlocksLabel.text = m_localisedUnlocks;
            m_UnlocksLabel.color = m_primaryColour;
            m_ContinueLabel.text = m_localisedContinue;
            m_RaceNumberLabel.color = m_primaryColour;
            m_UnlockAtPosLabel.color = m_primaryColour;

            m_TopLineSprite.color = m_primaryColour;
            m_BottomLineSprite.color = m_primaryColour;

            m_UnlocksLabel.color = m_primaryColour;

            // The sprite stays hidden as the template that createRaceBlocks clones; each clone is
            // activated on its own.
            m_raceBlockGO = m_RaceBlockSprite.gameObject;
            m_raceBlockGO.SetActive( false );

            // The pulse limits are 10% either side of the label's starting x scale, so a scale of
            // 1.0 gives a range of 0.9 to 1.1.
            m_initialsScale = m_ContinueLabel.transform.localScale.x;
            m_maxPulse = m_initialsScale * 1.1f;
            m_minPulse = m_initialsScale * 0.9f;

            rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(ChampionshipID);
            if (champ == null)
            {
                // Returning here leaves m_isTwoCarChamp unchanged, which is false by default, so
                // block spacing follows the three-car grouping.
                return;
            }


            m_isTwoCarChamp = champ.ChampionshipCars.Count == 2;
        }
        else
        {
            m_CurrentPosLabel.text = m_Common.GetCurrentPosString(ChampionshipID);
            m_RaceNumberLabel.text = m_Common.GetAttemptNumber(ChampionshipID);

            // One car picture is shown, chosen by the order index the championship reports and
            // tinted with the primary colour.
            m_CarTex.mainTexture = m_carTextures[Championship.GetCarOrderIndexForMEvent()];
            m_CarTex.color = m_primaryColour;

            UISpriteData spriteData = m_ManufacturerLogoSprite.atlas.GetSprite(manufacSprite);
            m_ManufacturerLogoSprite.spriteName = manufacSprite;
            m_ManufacturerLogoSprite.width = rcQualityController.UseHDAssets ? spriteData.width / 2 : spriteData.width;
            m_ManufacturerLogoSprite.height = rcQualityController.UseHDAssets ? spriteData.height / 2 : spriteData.height;

            // A null next logo clears the sprite name instead of sizing it; the next sprite's data
            // is read from the current logo's atlas.
            if (nextManufacSprite != null)
            {
                UISpriteData nextSpriteData = m_ManufacturerLogoSprite.atlas.GetSprite(nextManufacSprite);
                m_NextManufacturerSprite.spriteName = nextManufacSprite;
                m_NextManufacturerSprite.width = rcQualityController.UseHDAssets ? nextSpriteData.width / 2 : nextSpriteData.width;
                m_NextManufacturerSprite.height = rcQualityController.UseHDAssets ? nextSpriteData.height / 2 : nextSpriteData.height;
            }
            else
            {
                m_NextManufacturerSprite.spriteName = string.Empty;
            }

            // Blocks are built only for IDs ordered before Champ20_Chevrolet. For other IDs, any
            // blocks that already exist stay in place.
            if (ChampionshipID < rtmChampionships.Championship.Champ20_Chevrolet)
            {
                createRaceBlocks();
            }

            // Unlock text and divider lines are shown only when the next ID is still before
            // Champ20_Chevrolet.
            if ((ChampionshipID + 1) < rtmChampionships.Championship.Champ20_Chevrolet)
            {
                m_UnlockAtPosLabel.text = m_Common.GetUnlockPosString(ChampionshipID);
                m_UnlocksLabel.text = m_localisedUnlocks;

                m_TopLineSprite.gameObject.SetActive(true);
                m_BottomLineSprite.gameObject.SetActive(true);
            }
            // Last Champ
            else
            {
                m_UnlockAtPosLabel.text = string.Empty;
                m_UnlocksLabel.text = string.Empty;

                m_TopLineSprite.gameObject.SetActive(false);
                m_BottomLineSprite.gameObject.SetActive(false);
            }

            // Each refresh restarts the pulse at the initial scale, shrinking first.
            resetPulse();
        }
    }


    protected override void setEnabledState()
    {
        base.setEnabledState();

        // updateManual reads this flag to decide between pulsing and resetting.
        m_enabled = true;
        updateRaceBlockDepths();
    }


    protected override void setDisabledState()
    {
        base.setDisabledState();

        m_enabled = false;
        updateRaceBlockDepths();
    }


    private void clearRaceBlocks()
    {
        // There is nothing to remove before the first build.
        if (m_raceBlocks == null)
        {
            return;
        }
        for (int i = 0; i < m_raceBlocks.Length; ++i)
        {
            // Destroy defers removal to the end of the frame, but the array is dropped now so a
            // new set can be built straight away.
            UnityEngine.GameObject.Destroy(m_raceBlocks[i]);
        }
        m_raceBlocks = null;
    }


    private void updateRaceBlockDepths()
    {
        if (m_raceBlocks != null)
        {
            for (int i = 0; i < m_raceBlocks.Length; ++i)
            {
                // This copies the dummy widget's depth and the template's rotation onto each
                // clone, so any change to those is mirrored by the blocks when the state changes.
                m_raceBlocks[i].GetComponent<UIWidget>().depth = m_DummyWidget.depth;
                m_raceBlocks[i].gameObject.transform.localRotation = m_RaceBlockSprite.gameObject.transform.localRotation;
            }
        }
    }


    private void createRaceBlocks()
    {
        rtmChampionship currentChamp = rtmGameData.Instance.championships.GetChampionship(ChampionshipID);
        if (currentChamp == null)
        {
            return;
        }

        // Progress is looked up by the championship's own ID. RaceNumber is 1-based, so
        // subtracting 1 gives the index of the block for the current race.
        PlayerSettings.CarChampionshipInfo champInfo = rcObjectMgr.playerSettings.carChampionships[currentChamp.ChampionshipID];
        int raceQuantity = currentChamp.NumRaces;
        int currentRaceNumber = champInfo.RaceNumber - 1;
        Color raceBlockColour = m_primaryColour;
        // Earlier blocks are destroyed first so that repeated refreshes do not stack clones.
        clearRaceBlocks();
        m_raceBlocks = new UnityEngine.GameObject[raceQuantity];

        for (int raceBlockIndex = 0; raceBlockIndex < raceQuantity; ++raceBlockIndex)
        {
            // The colour is never switched back. Blocks before the current race use the primary
            // colour, and the current race and every later one use the secondary. For example,
            // RaceNumber 3 colours indices 0 and 1 primary and index 2 onward secondary.
            if (raceBlockIndex == currentRaceNumber)
            {
                raceBlockColour = m_secondaryColour;
            }

            m_raceBlocks[raceBlockIndex] = GameObject.Instantiate(m_raceBlockGO) as GameObject;
            m_raceBlocks[raceBlockIndex].SetActive(true);
            m_raceBlocks[raceBlockIndex].transform.parent = transform;
            m_raceBlocks[raceBlockIndex].transform.localScale = m_RaceBlockSprite.transform.localScale;
            // Parent, scale and world rotation are copied from the template before positioning;
            // updateRaceBlockDepths overwrites the local rotation when the state changes.
            m_raceBlocks[raceBlockIndex].transform.rotation = Quaternion.identity;

            // This counts the group boundaries passed: two-car championships split after five
            // blocks, and others after every three.
            int extraOffsetQuantity = 0;
            if (m_isTwoCarChamp)
            {
                if (raceBlockIndex >= 5)
                {
                    extraOffsetQuantity = 1;
                }
            }
            else
            {
                if (raceBlockIndex >= 6)
                {
                    extraOffsetQuantity = 2;
                }
                else if (raceBlockIndex >= 3)
                {
                    extraOffsetQuantity = 1;
                }
            }

            // Example for a three-car championship: index 2 sits at 0.13, index 3 at 2*0.065 +
            // 0.085 = 0.215, and index 7 at 5*0.065 + 2*0.085 = 0.495.
            float posOffset = ((raceBlockIndex - extraOffsetQuantity) * c_raceBlockOffset) + (extraOffsetQuantity * c_extraRaceBlockOffset);
            m_raceBlocks[raceBlockIndex].transform.localPosition = m_RaceBlockSprite.transform.localPosition + new Vector3(posOffset, 0.0f, 0.0f);
            m_raceBlocks[raceBlockIndex].GetComponent<UIWidget>().color = raceBlockColour;
            m_raceBlocks[raceBlockIndex].GetComponent<UIWidget>().depth = m_DummyWidget.depth;
        }
    }


    private void pulseContinueLabel(float zDT)
    {
        // The scale moves towards a limit, is clamped there and reverses direction, so it bounces
        // between m_minPulse and m_maxPulse.
        if (m_pulseUp)
        {
            m_pulseAmount += zDT * m_pulseSpeed;
            if (m_pulseAmount > m_maxPulse)
            {
                m_pulseAmount = m_maxPulse;
                m_pulseUp = false;
            }
        }
        else
        {
            m_pulseAmount -= zDT * m_pulseSpeed;
            if (m_pulseAmount < m_minPulse)
            {
                m_pulseAmount = m_minPulse;
                m_pulseUp = true;
            }
        }

        m_ContinueLabel.transform.localScale = new Vector3(m_pulseAmount, m_pulseAmount, m_pulseAmount);
    }


    private void resetPulse()
    {
        m_pulseAmount = m_initialsScale;
        m_pulseUp = false;
        m_ContinueLabel.transform.localScale = new Vector3(m_initialsScale, m_initialsScale, m_initialsScale);
    }


    protected override void updateManual()
    {
        base.updateManual();
        if (m_enabled)
        {
            pulseContinueLabel(UnityEngine.Time.deltaTime);
        }
        else
        {
            // While disabled, the label is held at its initial scale on every update.
            resetPulse();
        }
    }
}
