/*
 * Shared view state for a championship entry: the title labels, the "new" markers, and the button
 * and tab sprites, plus helpers that build the title text. AwakeManual caches the localised
 * position suffixes and the "coming soon" text. It must run before placeToStringPosition or the
 * position helpers are used, because until then those fields are null and only the number would
 * appear. Each helper treats MAX_CHAMPIONSHIPS as the placeholder slot. It returns an empty string
 * for that slot, except GetChampName, which returns the "coming soon" text.
 */
using UnityEngine;

public abstract class rcGoRace_BaseCommonState : MonoBehaviour
{
    public UnityEngine.GameObject m_HighlightGO;
    public UILabel m_TitleLeftLabel;
    public UILabel m_TitleRightLabel;
    public UILabel m_leftTitleNew;
    public UILabel m_rightTitleNew;
    public UISprite m_rightNewSprite;
    public UISprite m_leftNewSprite;
    public UISprite m_ButtonSprite;
    public UISprite m_TabSprite;  
    
    private string m_localised1st;
    private string m_localised2nd;
    private string m_localised3rd;
    private string m_localised4th;
    private string m_localisedComingSoon;

    public virtual void AwakeManual()
    {
        m_localised1st = Localization.Get("POSITION_1ST");
        m_localised2nd = Localization.Get("POSITION_2ND");
        m_localised3rd = Localization.Get("POSITION_3RD");
        m_localised4th = Localization.Get("POSITION_4TH");	
		m_localisedComingSoon = Localization.Get("COMING_SOON");
    }

    /*
     * Common Functions
     */
    public string GetUnlockPosString(rtmChampionships.Championship zChamp)
    {
        if (zChamp == rtmChampionships.Championship.MAX_CHAMPIONSHIPS)
        {
            return string.Empty;
        }
        int place = rtmGameData.Instance.championships.GetChampionship(zChamp).UnlockNextPos;
        // An UnlockNextPos of -1 means there is no unlock requirement, so no text is shown.
        if (place == -1) { return string.Empty; } // Nothing set for this championship
        return placeToStringPosition(place);
    }

    public string GetCurrentPosString(rtmChampionships.Championship zChamp)
    {
        if (zChamp == rtmChampionships.Championship.MAX_CHAMPIONSHIPS)
        {
            return string.Empty;
        }
        // The player's championship array is indexed directly by the enum value, with no offset.
        PlayerSettings.CarChampionshipInfo playerInfo = rcObjectMgr.playerSettings.carChampionships[(int)zChamp];	
        // PlayerPosition counts from zero, so a PlayerPosition of 0 becomes place 1 and shows the
        // 1st suffix.
        int place = playerInfo.PlayerPosition + 1; //player will hit 0 if they win
        return placeToStringPosition(place);
    }

    public string GetAttemptNumber(rtmChampionships.Championship zChamp)
    {
        if (zChamp == rtmChampionships.Championship.MAX_CHAMPIONSHIPS)
        {
            return string.Empty;
        }
        rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(zChamp);
        if (champ == null)
        {
            return string.Empty;
        }
        PlayerSettings.CarChampionshipInfo playerInfo = rcObjectMgr.playerSettings.carChampionships[(int)zChamp];	
        // For example, RaceNumber 2 with NumRaces 5 gives "2 / 5".
        return playerInfo.RaceNumber + " / " + champ.NumRaces.ToString();
    }

    public string placeToStringPosition(int zPlace)
    {
        string str;
        switch (zPlace)
        {
            case 1:
                str = m_localised1st;
                break;
            case 2:
                str = m_localised2nd;
                break;
            case 3:
                str = m_localised3rd;
                break;
            // Every other place, including 0 or negative values, takes the 4th suffix, so place 7
            // yields "7" followed by that text.
            default:
                str = m_localised4th;
                break;
        }
        return zPlace.ToString() + str;
    }

    public string GetChampName(rtmChampionships.Championship zChamp, bool zFullName = false)
    {
        if (zChamp == rtmChampionships.Championship.MAX_CHAMPIONSHIPS)
        {
            return m_localisedComingSoon;
        }
        rtmChampionship champion = rtmGameData.Instance.championships.GetChampionship(zChamp);
        if (champion == null)
        {
            return string.Empty;
        }
        // Six championships use dedicated localisation keys, and zFullName selects their
        // multi-line variants.
        switch (zChamp)
        {
            case rtmChampionships.Championship.Champ5_BMW:
                return zFullName ? Localization.Get("BMW_NAME_CAPS_GORACE_MULTILINED") : Localization.Get("BMW_NAME_CAPS_GORACE");

            case rtmChampionships.Championship.Champ6_Mercedes:
                return zFullName ? Localization.Get("MERCEDES_NAME_CAPS_GORACE_MULTILINED") : Localization.Get("MERCEDES_NAME_CAPS_GORACE");

            case rtmChampionships.Championship.Champ7_Ford:
                return zFullName ? Localization.Get("FORD_NAME_CAPS_GORACE_MULTILINED") : Localization.Get("FORD_NAME_CAPS_GORACE");

            case rtmChampionships.Championship.Champ8_Lotus:
                return zFullName ? Localization.Get("LOTUS_NAME_CAPS_GORACE_MULTILINED") : Localization.Get("LOTUS_NAME_CAPS_GORACE");

            case rtmChampionships.Championship.Champ9_DorroTor:
                return zFullName ? Localization.Get("DORROTOR_NAME_CAPS_GORACE_MULTILINED") : Localization.Get("DORROTOR_NAME_CAPS_GORACE");

            case rtmChampionships.Championship.Champ20_Chevrolet:
                return zFullName ? Localization.Get("CHEVROLET_NAME_CAPS_GORACE_MULTILINED") : Localization.Get("CHEVROLET_NAME_CAPS_GORACE");

            default:
                // The remaining championships use their own data: the localised car name for the
                // full form and the localised name otherwise.
                return zFullName ? champion.LocalisedCarName : champion.LocalisedName;
        }
    }
}
