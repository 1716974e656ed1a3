/*
 * Keeps the player's soft and premium currency balances, saves and loads them with stamina through
 * the profile utilities, and shows them on two UI labels with a rolling count. Each currency has a
 * committed balance and a Temp balance. Earn, Spend and Purchase change the committed value and
 * reset Temp to match it. The Temp earn methods add only to Temp until SaveTemp commits it or
 * ClearTemp discards it. Roll-ups run as coroutines that animate a label from the number it shows
 * to the Temp balance, and they queue behind one another through a shared flag.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class rcRTMPurseManager : MonoBehaviour 
{
/// <summary>
/// setCurrencyText acts only on SoftCurrency and PremiumCurrency; NONE and Stamina change no label.
/// </summary>
public enum CurrencyType
{
    NONE=0,
    SoftCurrency,
    PremiumCurrency,
    Stamina,
}

    /// <summary>
    /// Stamina is only read in Load and written in Save here.
    /// </summary>
    int m_stamina;
    int m_softCurrency;
    int m_premiumCurrency;

    /// <summary>
    /// A pending balance that roll-ups display. It is set equal to the committed value by every
    /// committed change, by Load and by ClearTemp.
    /// </summary>
    int m_softCurrencyTemp;
    int m_premiumCurrencyTemp;

    public int PlayerSoftCurrency
    {
        get
        {
            return m_softCurrency;
        }
    }

    public int PlayerPremiumCurrency { get { return m_premiumCurrency; } }

    
    /// <summary>
    /// Duration of one roll-up, in seconds of real time, so it is unaffected by Time.timeScale.
    /// </summary>
    float m_rollUpTime = 1f;

    /// <summary>
    /// True while a roll-up coroutine runs; later roll-ups wait on it, so animations never overlap.
    /// </summary>
    bool m_rollingUpCurrency = false;

    UILabel m_softCurrencyLabel;
    UILabel m_premiumCurrencyLabel;

    /// <summary>
    /// Call this before any roll-up or Immediate method, since those read the labels without a null
    /// check.
    /// </summary>
    public void Initialise(UILabel zSoftCurrencyLabel, UILabel zPremiumCurrencyLabel)
    {
        m_softCurrencyLabel = zSoftCurrencyLabel;
        m_premiumCurrencyLabel = zPremiumCurrencyLabel;

        ForceCurrencyUpToDate();
    }

	/// <summary>
	/// Sets both committed and Temp premium values but neither saves the profile nor refreshes the
	/// label.
	/// </summary>
	public void SetPremiumCurrency(int newValue)
	{
		m_premiumCurrency = newValue;
		m_premiumCurrencyTemp = m_premiumCurrency;
	}

    /// <summary>
    /// The key strings must match Load exactly, including the lowercase "playerPremiumCurrency".
    /// </summary>
    public void Save(SaveProfileUtil zProfile)
    {
        zProfile.AddValue("PlayerStamina", m_stamina);
        zProfile.AddValue("PlayerSoftCurrency", m_softCurrency);
        zProfile.AddValue("playerPremiumCurrency", m_premiumCurrency);
    }

    /// <summary>
    /// A key with no stored value loads as 0. Temp is reset here so that no stale pending amount
    /// survives.
    /// </summary>
    public void Load(LoadProfileUtil zProfile)
    {
        m_stamina = zProfile.GetValue("PlayerStamina", 0);

        m_softCurrency = zProfile.GetValue("PlayerSoftCurrency", 0);
        m_premiumCurrency = zProfile.GetValue("playerPremiumCurrency", 0);

        m_softCurrencyTemp = m_softCurrency;
        m_premiumCurrencyTemp = m_premiumCurrency;

        ForceCurrencyUpToDate();
    }

    /// <summary>
    /// Writes committed values to the labels at once. The roll-up coroutine later parses this text
    /// as its starting number.
    /// </summary>
    public void ForceCurrencyUpToDate()
    {
        if (m_softCurrencyLabel != null)
        {
            m_softCurrencyLabel.text = m_softCurrency.ToString();
        }

        if (m_premiumCurrencyLabel != null)
        {
            m_premiumCurrencyLabel.text = m_premiumCurrency.ToString();
        }
    }

    /// <summary>
    /// Animates toward m_softCurrencyTemp, so a pending Temp amount is shown even though it is not
    /// yet committed.
    /// </summary>
    public void RollUpSoftCurrency(bool makeSound = true)
    {
        if (makeSound)
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_EARN_CURRENCY_SOFT");
        }
        StartCoroutine(rollUpCurrencyOverTime(m_rollUpTime, true));
    }

    public void RollUpPremiumCurrency(bool makeSound = true)
    {
        if (makeSound)
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_EARN_CURRENCY_PREMIUM");
        }
        StartCoroutine(rollUpCurrencyOverTime(m_rollUpTime, false));
    }

    /// <summary>
    /// Saves the profile before the animation starts, so the purchase is stored even if the roll-up
    /// is interrupted.
    /// </summary>
    public void PurchaseSoftCurrency(int zAmount)
    {
        m_softCurrency += zAmount;
        m_softCurrencyTemp = m_softCurrency;
        ProfileManager.Instance().Save();

        RollUpSoftCurrency();
    }

    public void PurchasePremiumCurrency(int zAmount)
    {
        m_premiumCurrency += zAmount;
        m_premiumCurrencyTemp = m_premiumCurrency;
        ProfileManager.Instance().Save();

        RollUpPremiumCurrency();
    }

    /// <summary>
    /// Overwrites any pending Temp amount with the new committed balance.
    /// </summary>
    public void EarnSoftCurrency(int zAmount, bool zAutoRollUp, bool doSave)
    {
        m_softCurrency += zAmount;
        m_softCurrencyTemp = m_softCurrency;
        
        if (doSave)
        {
            ProfileManager.Instance().Save();
        }
        rcObjectMgr.eventHub.RegisterSoftCurrencyEarned(m_softCurrency, zAmount);
        
        if (zAutoRollUp)
            RollUpSoftCurrency();
    }

    /// <summary>
    /// Only Temp changes. For example, committed 100 plus a Temp earn of 20 displays 120 after the
    /// roll-up, but PlayerSoftCurrency stays 100 until SaveTemp.
    /// </summary>
    public void EarnSoftCurrencyTemp(int zAmount, bool zAutoRollUp)
    {
        m_softCurrencyTemp += zAmount;

        if (zAutoRollUp)
            RollUpSoftCurrency();
    }

    /// <summary>
    /// Commits in memory only; the profile is not saved here.
    /// </summary>
    public void SaveTemp()
    {
        m_softCurrency = m_softCurrencyTemp;
        m_premiumCurrency = m_premiumCurrencyTemp;
    }

    public void ClearTemp()
    {
        m_softCurrencyTemp = m_softCurrency;
        m_premiumCurrencyTemp = m_premiumCurrency;
    }

    public void EarnPremiumCurrency(int zAmount, bool zAutoRollUp, bool doSave)
    {
        m_premiumCurrency += zAmount;
        m_premiumCurrencyTemp = m_premiumCurrency;

		if (doSave)
		{
	        ProfileManager.Instance().Save();
		}
        rcObjectMgr.eventHub.RegisterPremiumCurrencyEarned(m_premiumCurrency, zAmount);

        if (zAutoRollUp)
            RollUpPremiumCurrency();
    }

    public void EarnPremiumCurrencyTemp(int zAmount, bool zAutoRollUp)
    {
        m_premiumCurrencyTemp += zAmount;

        if (zAutoRollUp)
            RollUpPremiumCurrency();
    }

    /// <summary>
    /// Sets the label directly and skips the animation.
    /// </summary>
    public void EarnSoftCurrencyImmediate(int zAmount, bool doSave)
    {
        EarnSoftCurrency(zAmount, false, doSave);
        m_softCurrencyLabel.text = m_softCurrency.ToString();
    }

    public void EarnPremiumCurrencyImmediate(int zAmount, bool doSave)
    {
        EarnPremiumCurrency(zAmount, false, doSave);
        m_premiumCurrencyLabel.text = m_premiumCurrency.ToString();
    }

    /// <summary>
    /// zAmount is taken off the balance, and the spend sound plays only when it is positive. The
    /// profile is saved on every call.
    /// </summary>
    public void SpendSoftCurrency(int zAmount, string zPurchased, bool zAutoRollDown = true)
    {
		if (zAmount>0)
		{
        	rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SPEND_CURRENCY");
		}

        // A negative amount raises the balance. There is no balance check here, so callers use
        // HasEnoughSoftCurrency first.
        m_softCurrency -= zAmount;
        m_softCurrencyTemp = m_softCurrency;
        ProfileManager.Instance().Save();
        rcObjectMgr.eventHub.RegisterSoftCurrencySpend(m_softCurrency, zAmount, zPurchased);

        // Passes false so that only the spend sound plays, not the earn sound.
        if(zAutoRollDown)
            RollUpSoftCurrency(false);
    }

    public void SpendPremiumCurrency(int zAmount, string zPurchased, bool zAutoRollDown = true)
    {
		if (zAmount>0)
		{
        	rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SPEND_CURRENCY");
		}

        m_premiumCurrency -= zAmount;
        m_premiumCurrencyTemp = m_premiumCurrency;
        ProfileManager.Instance().Save();
        rcObjectMgr.eventHub.RegisterPremiumCurrencySpend(m_premiumCurrency, zAmount, zPurchased);

        if (zAutoRollDown)
            RollUpPremiumCurrency(false);
    }

    public void SpendSoftCurrencyImmediate(int zAmount, string zPurchased)
    {
        SpendSoftCurrency(zAmount, zPurchased, false);
        m_softCurrencyLabel.text = m_softCurrency.ToString();
    }

    public void SpendPremiumCurrencyImmediate(int zAmount, string zPurchased)
    {
        SpendPremiumCurrency(zAmount, zPurchased, false);
        m_premiumCurrencyLabel.text = m_premiumCurrency.ToString();
    }

    /// <summary>
    /// The comparison is inclusive: a balance of 50 can pay 50. The failure sound plays only when
    /// the check fails.
    /// </summary>
    public bool HasEnoughSoftCurrency(int zAmount, bool makeSound=true)
    {
        bool returnValue = m_softCurrency >= zAmount ? true : false;

        if(!returnValue && makeSound)
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_NOT_ENOUGH_CASH");

        return returnValue;
    }

    public bool HasEnoughPremiumCurrency(int zAmount, bool makeSound= true)
    {
        bool returnValue = m_premiumCurrency >= zAmount ? true : false;

        if (!returnValue && makeSound)
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_NOT_ENOUGH_CASH");

        return returnValue;
    }

    /// <summary>
    /// Serves both currencies; zIsSoft selects which label and Temp value are used.
    /// </summary>
    IEnumerator rollUpCurrencyOverTime(float zTimeToChange, bool zIsSoft)
    {
        while (m_rollingUpCurrency) 
        { 
            yield return null; 
        }

        m_rollingUpCurrency = true;

        float factor = 0.0f;
        float startTime = Time.realtimeSinceStartup;

        // Starts from the label's displayed number, which must be integer text, so a queued
        // roll-up continues from where the previous one ended.
        int oldCurrencyValue = Convert.ToInt32(
            zIsSoft ? m_softCurrencyLabel.text : m_premiumCurrencyLabel.text);

        int newCurrencyValue = zIsSoft ? m_softCurrencyTemp : m_premiumCurrencyTemp;

        // factor is elapsed real time divided by the duration. With old 100, new 200 and factor
        // 0.5, the result is near 150, truncated by the int cast.
        while (factor <= 1)
        {
            int newVal = (int)Mathf.Lerp(oldCurrencyValue, newCurrencyValue, Easing.EaseInOut(factor, EasingType.Linear));
            setCurrencyText(zIsSoft ? CurrencyType.SoftCurrency : CurrencyType.PremiumCurrency, newVal);

            yield return null;

            factor = (Time.realtimeSinceStartup - startTime) / zTimeToChange;
        }

        // Sets the exact target, because the last frame of the loop can stop short of it.
        setCurrencyText(zIsSoft ? CurrencyType.SoftCurrency : CurrencyType.PremiumCurrency, newCurrencyValue);

        m_rollingUpCurrency = false;
    }

    /// <summary>
    /// Null-checks each label, unlike the Immediate methods.
    /// </summary>
    void setCurrencyText(CurrencyType zCurrencyType, int zAmount)
    {
        if (zCurrencyType == CurrencyType.SoftCurrency)
        {
            if (m_softCurrencyLabel != null)
            {
                m_softCurrencyLabel.text = zAmount.ToString();
            }
        }
        else if (zCurrencyType == CurrencyType.PremiumCurrency)
        {
            if (m_premiumCurrencyLabel != null)
            {
                m_premiumCurrencyLabel.text = zAmount.ToString();
            }
        }
    }
}
