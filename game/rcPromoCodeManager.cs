/*
 * Checks an entered code against the promo code list held in player settings. The first correct
 * entry grants a one-time premium currency award. Each outcome shows a localised system message
 * with an OK button, and the outcome is also returned to the caller.
 */
using UnityEngine;

public class rcPromoCodeManager : MonoBehaviour{

    public enum PromoCodeResult
    {
        Incorrect,
        Correct,
        AlreadyAwarded
    }

    public PromoCodeResult CheckPromoCode(string code)
    {
        PromoCodeResult result = PromoCodeResult.Incorrect;

        string correctCodeMessage = string.Empty;
        if (result == PromoCodeResult.Incorrect)
        {
            // Any code in the list is accepted. All of them share one award-given flag, so once
            // any code has been redeemed, every listed code reports AlreadyAwarded.
            if (rcObjectMgr.playerSettings.ZalneRenPromoCodes.Contains(code))
            {
                if (!rcObjectMgr.playerSettings.ZalneRenPromoAwardGiven)
                {
                    rcObjectMgr.playerSettings.ZalneRenPromoAwardGiven = true;
                    ProfileManager.Instance().purseManager.EarnPremiumCurrency(rcObjectMgr.playerSettings.ZalneRenPromoCodeGoldAward, true, true);
                    // The award amount fills the first placeholder of the localised acceptance
                    // message.
                    correctCodeMessage = string.Format(Localization.Get("CODE_ACCEPTED_ZALNEREN_MESSAGE"), rcObjectMgr.playerSettings.ZalneRenPromoCodeGoldAward);
                    result = PromoCodeResult.Correct;
                }
                else
                {
                    result = PromoCodeResult.AlreadyAwarded;
                }
            }
        }

        switch (result)
        {
            case PromoCodeResult.Correct:
                rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("CODE_ACCEPTED_TITLE"), correctCodeMessage, new string[] { Localization.Get("BUTTON_OK") });
                break;
            // This covers any code that isn't in the list.
            case PromoCodeResult.Incorrect:
                rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("CODE_INVALID_TITLE"), Localization.Get("CODE_INVALID_MESSAGE"), new string[] { Localization.Get("BUTTON_OK") });
                break;
            case PromoCodeResult.AlreadyAwarded:
                rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("CODE_ALREADY_ENTERED_TITLE"), Localization.Get("CODE_ALREADY_ENTERED_MESSAGE"), new string[] { Localization.Get("BUTTON_OK") });
                break;
        }

        return result;
    }
}
