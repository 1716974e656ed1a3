using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The static hub of the game's services. Each service is made on first use: a component
/// already in the loaded scenes is taken if there is one, otherwise the component is added to
/// the one persistent object "GameDaemon" (kept with DontDestroyOnLoad), so every service
/// survives scene loads. ForceCreate makes them all up front. The player settings are the one
/// set by ProfileManager, and gameController is the game scene's rcGameController, or null
/// while no such scene is loaded.
/// </summary>
public class rcObjectMgr : MonoBehaviour
{
	#region Hub

	private const string c_HubName = "GameDaemon";
	private const string c_ShadowControllerName = "ShadowController";
	private const string c_DynamicRootName = "DynamicObjects";

	private static GameObject s_Hub;
	private static GameObject s_DynamicRoot;

	/// <summary>
	/// The persistent object that carries every service component, made on first use.
	/// </summary>
	private static GameObject Hub
	{
		get
		{
			if (s_Hub == null)
			{
				s_Hub = new GameObject(c_HubName);
				DontDestroyOnLoad(s_Hub);
				s_Hub.AddComponent<rcObjectMgr>();
			}
			return s_Hub;
		}
	}

	/// <summary>
	/// Returns zService while it is alive; otherwise the scene's component of that type if one
	/// exists, or a new one on the hub, and keeps it in zService.
	/// </summary>
	private static T GetService<T>(ref T zService) where T : Component
	{
		if (zService == null)
		{
			zService = FindObjectOfType<T>();
			if (zService == null)
			{
				zService = Hub.AddComponent<T>();
			}
		}
		return zService;
	}

	#endregion

	#region Settings and scene

	private static PlayerSettings s_PlayerSettings;
	private static rcGameController s_GameController;

	/// <summary>
	/// The settings ProfileManager made (and loads the profile into). Null before its Awake.
	/// </summary>
	public static PlayerSettings playerSettings
	{
		get { return s_PlayerSettings; }
		set { s_PlayerSettings = value; }
	}

	/// <summary>
	/// Replaces the settings after the profile could not be read, so that every later reader
	/// sees the fresh ones.
	/// </summary>
	public static void ForceResetPlayerSettings(PlayerSettings zPlayerSettings)
	{
		s_PlayerSettings = zPlayerSettings;
	}

	/// <summary>
	/// The game scene's controller, looked up again once the last one is gone; null while no
	/// game scene is loaded.
	/// </summary>
	public static rcGameController gameController
	{
		get
		{
			if (s_GameController == null)
			{
				s_GameController = FindObjectOfType<rcGameController>();
			}
			return s_GameController;
		}
	}

	#endregion

	#region Services

	private static rcEventMgr s_EventMgr;
	private static rcGoogleAnalyticsManager s_GoogleAnalyticsManager;
	private static rcFacebookController s_FacebookManager;
	private static rcFuseManager s_FuseManager;
	private static rcEtceteraManager s_EtceteraManager;
	private static rcAudioManager s_AudioManager;
	private static rcIAPManager s_IAPManager;
	private static rcRandomAdviceManager s_RandomAdviceManager;
	private static rcIAPOfferManager s_IAPOfferManager;
	private static rcRTMNotificationsManager s_NotificationsManager;
	private static rcGameServicesManager s_GameServicesManager;
	private static rcGameDaemon s_GameDaemon;
	private static rcCashPlayManager s_CashPlayManager;
	private static rcPromoCodeManager s_PromoCodeManager;
	private static rcParticleSystemMgr s_ParticleSystemMgr;
	private static TouchTracker s_TouchTracker;
	private static rcHttpUploader s_HttpUploader;
	private static rcShadowController s_ShadowController;
	private static rcColourPicker s_ColourPicker;
	private static rcRTMEventHub s_EventHub;
	private static rcApp42LeaderboardManager s_App42LeaderboardManager;
	private static rcSerialiser s_Serialiser;

	public static rcEventMgr eventMgr
	{
		get { return GetService(ref s_EventMgr); }
	}

	/// <summary>
	/// The init scene held the analytics plug-in's tracker beside the manager; it is added with it.
	/// </summary>
	public static rcGoogleAnalyticsManager googleAnalyticsManager
	{
		get
		{
			if (s_GoogleAnalyticsManager == null && GetService(ref s_GoogleAnalyticsManager).googleAnalytics == null)
			{
				s_GoogleAnalyticsManager.googleAnalytics = s_GoogleAnalyticsManager.gameObject.AddComponent<GoogleAnalyticsV3>();
			}
			return GetService(ref s_GoogleAnalyticsManager);
		}
	}

	/// <summary>
	/// The Facebook service; its FacebookManager is the rcFacebookManager doing the work.
	/// </summary>
	public static rcFacebookController facebookManager
	{
		get { return GetService(ref s_FacebookManager); }
	}

	public static rcFuseManager fuseManager
	{
		get { return GetService(ref s_FuseManager); }
	}

	public static rcEtceteraManager etceteraManager
	{
		get { return GetService(ref s_EtceteraManager); }
	}

	public static rcAudioManager audioManager
	{
		get { return GetService(ref s_AudioManager); }
	}

	public static rcIAPManager iapManager
	{
		get { return GetService(ref s_IAPManager); }
	}

	public static rcRandomAdviceManager randomAdviceManager
	{
		get { return GetService(ref s_RandomAdviceManager); }
	}

	/// <summary>
	/// The timed offers were named in the init scene; they get the names the game asks for
	/// (PlayerSettings' offer list, rcRTMEventHub).
	/// </summary>
	public static rcIAPOfferManager IAPOfferManager
	{
		get
		{
			if (s_IAPOfferManager == null && string.IsNullOrEmpty(GetService(ref s_IAPOfferManager).FirstTimeIAPOffer.name))
			{
				s_IAPOfferManager.FirstTimeIAPOffer.name = "First Time IAP Offer";
				s_IAPOfferManager.StarterMultipackIAPOffer.name = "Starter Multipack IAP Offer";
			}
			return GetService(ref s_IAPOfferManager);
		}
	}

	public static rcRTMNotificationsManager notificationsManager
	{
		get { return GetService(ref s_NotificationsManager); }
	}

	/// <summary>
	/// Achievements (the platform's game services).
	/// </summary>
	public static rcGameServicesManager gameServicesManager
	{
		get { return GetService(ref s_GameServicesManager); }
	}

	public static rcGameDaemon gameDaemon
	{
		get { return GetService(ref s_GameDaemon); }
	}

	public static rcCashPlayManager cashPlayManager
	{
		get { return GetService(ref s_CashPlayManager); }
	}

	public static rcPromoCodeManager promoCodeManager
	{
		get { return GetService(ref s_PromoCodeManager); }
	}

	public static rcParticleSystemMgr particleSystemMgr
	{
		get { return GetService(ref s_ParticleSystemMgr); }
	}

	public static TouchTracker touchTracker
	{
		get { return GetService(ref s_TouchTracker); }
	}

	public static rcHttpUploader httpUploader
	{
		get { return GetService(ref s_HttpUploader); }
	}

	/// <summary>
	/// The surface-shadow controller. Modes switch it on and off with SetActive, so it sits on
	/// an object of its own below the hub rather than on the hub itself.
	/// </summary>
	public static rcShadowController shadowController
	{
		get
		{
			if (s_ShadowController == null)
			{
				s_ShadowController = FindObjectOfType<rcShadowController>();
				if (s_ShadowController == null)
				{
					GameObject shadowObject = new GameObject(c_ShadowControllerName);
					shadowObject.transform.parent = Hub.transform;
					s_ShadowController = shadowObject.AddComponent<rcShadowController>();
				}
			}
			return s_ShadowController;
		}
	}

	public static rcColourPicker colourPicker
	{
		get
		{
			if (s_ColourPicker == null)
			{
				s_ColourPicker = new rcColourPicker();
			}
			return s_ColourPicker;
		}
	}

	public static rcRTMEventHub eventHub
	{
		get
		{
			if (s_EventHub == null)
			{
				s_EventHub = new rcRTMEventHub();
			}
			return s_EventHub;
		}
	}

	public static rcApp42LeaderboardManager app42LeaderboardManager
	{
		get
		{
			if (s_App42LeaderboardManager == null)
			{
				s_App42LeaderboardManager = new rcApp42LeaderboardManager();
			}
			return s_App42LeaderboardManager;
		}
	}

	/// <summary>
	/// The generated protobuf model that reads the vehicle shader configurations.
	/// </summary>
	public static rcSerialiser rcSerialiser
	{
		get
		{
			if (s_Serialiser == null)
			{
				s_Serialiser = new rcSerialiser();
			}
			return s_Serialiser;
		}
	}

	#endregion

	#region Creation

	/// <summary>
	/// Makes the services now instead of on first use. The event hub is left to its first use:
	/// it reads the game controller's common screen UI when it is made, which rcGameController
	/// only builds after calling this from its Awake.
	/// </summary>
	public static void ForceCreate()
	{
		GetService(ref s_EventMgr);
		GetService(ref s_AudioManager);
		rcGoogleAnalyticsManager analytics = googleAnalyticsManager;
		GetService(ref s_EtceteraManager);
		GetService(ref s_FuseManager);
		GetService(ref s_FacebookManager);
		GetService(ref s_IAPManager);
		rcIAPOfferManager offers = IAPOfferManager;
		GetService(ref s_RandomAdviceManager);
		GetService(ref s_GameDaemon);
		GetService(ref s_CashPlayManager);
		GetService(ref s_PromoCodeManager);
		GetService(ref s_ParticleSystemMgr);
		GetService(ref s_TouchTracker);
		GetService(ref s_HttpUploader);
		rcShadowController shadows = shadowController;
		rcColourPicker colours = colourPicker;
		rcSerialiser serialiser = rcSerialiser;
	}

	public static void CreateAchievementManager()
	{
		GetService(ref s_GameServicesManager);
	}

	public static void CreateLeaderboardManager()
	{
		rcApp42LeaderboardManager leaderboards = app42LeaderboardManager;
	}

	public static void CreateNotificationsManager()
	{
		GetService(ref s_NotificationsManager);
	}

	#endregion

	#region Run-time objects

	/// <summary>
	/// Files an object made at run time (tracks, vehicles, render helpers) under one root of the
	/// current scene, so that they stay together and go with the scene they were made for.
	/// </summary>
	public static void SetDynamicGameObject(GameObject zObject)
	{
		if (zObject == null)
		{
			return;
		}

		if (s_DynamicRoot == null)
		{
			s_DynamicRoot = new GameObject(c_DynamicRootName);
		}
		zObject.transform.parent = s_DynamicRoot.transform;
	}

	/// <summary>
	/// A copy of zPrefab, or null (with a warning) when there is no prefab to copy.
	/// </summary>
	public static GameObject SafeInstantiate(GameObject zPrefab)
	{
		if (zPrefab == null)
		{
			Debug.LogWarning("rcObjectMgr.SafeInstantiate: no prefab given");
			return null;
		}
		return Instantiate(zPrefab);
	}

	public static GameObject SafeInstantiate(GameObject zPrefab, Vector3 zPosition, Quaternion zRotation)
	{
		if (zPrefab == null)
		{
			Debug.LogWarning("rcObjectMgr.SafeInstantiate: no prefab given");
			return null;
		}
		return (GameObject)Instantiate(zPrefab, zPosition, zRotation);
	}

	#endregion
}
