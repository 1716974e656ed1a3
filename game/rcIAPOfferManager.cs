/*
 * Gathers the two timed purchase offers set in the inspector into one list, which Awake builds and
 * initialises and Save, Load and GetOffer then walk. The list is null until Awake runs, so those
 * three calls need Awake to have happened first. Each timed offer starts its clock the first time
 * its validity is asked for. It caches that validity until Recache is called. It stores its start
 * time and last-chance flag in the profile under keys that end with the offer's name.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class rcIAPOfferManager : MonoBehaviour
{
    /// <summary>
    /// The order in this list sets the order in which offers are initialised, saved, loaded and
    /// searched.
    /// </summary>
    private List<WhatsHotOffer> offers = null;

    public WhatsHotOfferIAPTimed FirstTimeIAPOffer;
    public WhatsHotOfferIAPTimed StarterMultipackIAPOffer;

    public List<WhatsHotOffer> Offers
    {
        get { return offers; }
    }

    public void Save(SaveProfileUtil zProfile)
    {
        for (int i = 0; i < offers.Count; ++i)
        {
            offers[i].Save(zProfile);
        }
    }

    public void Load(LoadProfileUtil zProfile)
    {
        for (int i = 0; i < offers.Count; ++i)
        {
            offers[i].Load(zProfile);
        }
    }

    void Awake()
    {
        offers = new List<WhatsHotOffer>();
        offers.Add(FirstTimeIAPOffer);
        offers.Add(StarterMultipackIAPOffer);

        for (int i = 0; i < offers.Count; ++i)
        {
            offers[i].Init();
        }
    }

    /// <summary>
    /// Gets the target offer by name
    /// </summary>
    public WhatsHotOffer GetOffer(string offerName)
    {
        for (int i = 0; i < offers.Count; ++i)
        {
            // Compares names with plain string equality, which is case-sensitive. It returns the
            // first offer that matches, or null when none does.
            if (offers[i].name == offerName)
            {
                return offers[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Base class of an offer in the What's Hot system
    /// </summary>
    [Serializable]
    public class WhatsHotOffer
    {
        public string name;
        public GameObject prefab;
        public float priority;
        public float factor;

        /// <summary>
        /// The base offer is never valid and shows empty text, and its save, load, init and recache
        /// do nothing; a subclass must override these to take part.
        /// </summary>
        public virtual bool IsOfferValid()
        {
            return false;
        }

        public virtual string GetTimeRemaining(bool initial)
        {
            return string.Empty;
        }

        public virtual void Save(SaveProfileUtil zProfile)
        {

        }

        public virtual void Load(LoadProfileUtil zProfile)
        {

        }

        public virtual string GetOfferBannerText(bool initial)
        {
            return string.Empty;
        }

        public virtual void Init()
        {

        }

        public virtual void Recache()
        {

        }
    }

    [Serializable]
    public class WhatsHotOfferIAPTimed : WhatsHotOffer
    {
        /// <summary>
        /// Not saved to the profile, and Init resets it from defaultTimeLimitHours, so a value set
        /// here lasts only until the next Init.
        /// </summary>
        public float TimeLimitHours
        {
            get { return timeLimitHours; }
            set { timeLimitHours = value; }
        }

        private float timeLimitHours;
        public float defaultTimeLimitHours;
        public string offerBannerText;
        /// <summary>
        /// A default DateTime has zero ticks, which IsOfferValid reads as "clock not started yet".
        /// </summary>
        private DateTime offerStartTime = new DateTime();
        private bool offerSeenLastChance = false;
        private bool isValidCached = false;
        private bool cached = false;

        public override void Init()
        {
            timeLimitHours = defaultTimeLimitHours;
        }

        public override void Recache()
        {
            cached = false;
        }

        public override bool IsOfferValid()
        {
            // The clock starts on the first validity check, not at Init; a loaded start time that
            // isn't zero is kept.
            if (offerStartTime.Ticks == 0)
            {
                offerStartTime = DateTime.Now;
            }

            if (!cached)
            {
                // The offer is valid until its time limit has passed, and after that until the
                // last-chance banner has been flagged as seen. For example, with a 24-hour limit
                // started at 10:00, the offer expires at 10:00 the next day only if the flag is
                // set by then. This result stays fixed until Recache clears it.
                isValidCached = (DateTime.Now <= offerStartTime + TimeSpan.FromHours(timeLimitHours) || !offerSeenLastChance);
                cached = true;
            }

            // The purchase check isn't cached; any purchase hides the offer at once.
            return isValidCached && !rcObjectMgr.playerSettings.hasMadeIAP;
        }

        public override string GetTimeRemaining(bool setSeenLastChance)
        {
            // The value turns negative once the limit has passed; playerSettings.GetTimeRemaining
            // turns it into the banner text.
            TimeSpan timeRemaining = offerStartTime + TimeSpan.FromHours(timeLimitHours) - DateTime.Now;
            string offerBannerText = rcObjectMgr.playerSettings.GetTimeRemaining(timeRemaining, rcObjectMgr.playerSettings.m_lastChanceLocalisation);

            // The flag is set only when the returned text is exactly the last-chance string and
            // the caller asked for it. IsOfferValid sees the change only after Recache.
            if (offerBannerText == rcObjectMgr.playerSettings.m_lastChanceLocalisation && setSeenLastChance)
            {
                offerSeenLastChance = true;
            }

            return offerBannerText;
        }

        public override void Save(SaveProfileUtil zProfile)
        {
            base.Save(zProfile);
            // The offer name is appended to each key, so the two offers don't overwrite each
            // other's values.
            zProfile.AddValue<DateTime>("offerStartTime" + name, this.offerStartTime);
            zProfile.AddValue<bool>("offerSeenLastChance" + name, this.offerSeenLastChance);
        }

        public override void Load(LoadProfileUtil zProfile)
        {
            base.Load(zProfile);
            // The current values serve as fallbacks, so a profile without these keys leaves the
            // offer as it was.
            this.offerStartTime = zProfile.GetValue<DateTime>(("offerStartTime" + name), this.offerStartTime);
            this.offerSeenLastChance = zProfile.GetValue<bool>(("offerSeenLastChance" + name), this.offerSeenLastChance);
        }

        public override string GetOfferBannerText(bool setSeenLastChance)
        {
            return GetTimeRemaining(setSeenLastChance);
        }
    }
}
