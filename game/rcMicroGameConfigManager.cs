/*
 * Builds and serves the micro-game configuration sets that are found in the loaded scene.
 * Initialise must run first: it looks for one GameObject per MicroGameType, activates its
 * Placeables child for a moment to read the rcMicroGameConfigurations component, and drops any
 * config that needs more full AI vehicles than rcQualityController allows. The configs that remain
 * are wrapped in a per-type rcMicroGameConfigManager_Dictionary, and then every position list is
 * shuffled. After that, the lookup methods return configs by index, name or championship position.
 */
using System.Collections.Generic;

using UnityEngine;

public class rcMicroGameConfigManager
{
    #region external vars / property 
    public enum MicroGameType
    {
        //Ordinal value must match the buttons i all pause menus(they have the same names)
        Block,
        Slipstream,
        Overtake,
        PileUp,
        PitStop,
        StartingGrid,
        Gates,
        PitStopFuel,
        MAX
    }
    
    public Dictionary<MicroGameType, rcMicroGameConfig[]> TutorialConfigs { get; private set; }
    #endregion

    #region member data 
    /// <summary>
    /// Created lazily by Instance(). The private constructor keeps this the only instance, and
    /// nothing is filled in until Initialise runs.
    /// </summary>
    static rcMicroGameConfigManager m_instance = null;
    /// <summary>
    /// Holds keys only for micro-game types whose layer and configs were found, so a missing type
    /// makes GetMicrogameList return null.
    /// </summary>
    Dictionary<MicroGameType, rcMicroGameConfigManager_Dictionary> m_microgameConfigsDictionary = null;
    Dictionary<MicroGameType, rcMicroGameConfigurations> m_configurations;
    #endregion

    #region external members 
    private rcMicroGameConfigManager()
    {
    }

    public static rcMicroGameConfigManager Instance()
    {
        if(m_instance == null)
        {
            m_instance = new rcMicroGameConfigManager();
        }
        return m_instance;
    }
    
    /// <summary>
    /// The order matters, because shuffling needs the dictionaries that setupDictionary builds;
    /// calling this again rebuilds all three dictionaries from the scene.
    /// </summary>
    public void Initialise()
    {
        setupDictionary();
        ShuffleMicroGameDictionary();
    }

    public void ShuffleMicroGameDictionary()
    {
        for(int i = 0; i < (int)MicroGameType.MAX; i++)
        {
            if(m_microgameConfigsDictionary != null && m_microgameConfigsDictionary.ContainsKey((MicroGameType)i))
            {
                rcMicroGameConfigManager_Dictionary dict = m_microgameConfigsDictionary[(MicroGameType)i];
                dict.ShuffleDictionaries();
            }
        }
    }
    
    // Gets the manager for the specific range of influence
    public rcMicroGameConfigManager_Dictionary GetMicrogameList(MicroGameType zMicrogame)
    {
        if(m_microgameConfigsDictionary != null && m_microgameConfigsDictionary.ContainsKey(zMicrogame))
        {
            return m_microgameConfigsDictionary[zMicrogame];
        }
        return null;
    }
    
    /// <summary>
    /// The index is a position in AllConfigs, which keeps the filtered configs in scene order and
    /// is not reordered by shuffling.
    /// </summary>
    public rcMicroGameConfig GetConfigByIndex(MicroGameType zMicrogame, int index)
    {
        if(m_microgameConfigsDictionary.ContainsKey(zMicrogame))
        {
            return m_microgameConfigsDictionary[zMicrogame].AllConfigs[index];
        }
        return null;
    }
    
    /// <summary>
    /// zChampID indexes ChampionshipDictionaries, which has entries 0 to NUM_CHAMPIONSHIPS;
    /// repeated calls cycle through that position's list, as GetNextConfig does.
    /// </summary>
    public rcMicroGameConfig GetConfigForPosition(MicroGameType zMicrogame, int zChampID, rcMicroGameConfig.PositionClass zPosition, bool zNormalConfigs)
    {
        return m_microgameConfigsDictionary[zMicrogame].ChampionshipDictionaries[zChampID].GetNextConfig(zPosition);
    }
    
    public rcMicroGameConfig GetConfigByName(MicroGameType zMicrogame, string zName)
    {
        return m_microgameConfigsDictionary[zMicrogame].GetConfigByName(zName);
    }
    /// <summary>
    /// Both out arrays are null when no child starting with __Configs__ sits under a Placeables
    /// child; otherwise zConfigs holds only the configs that fit the full-AI limit. Each object is
    /// reactivated and then disabled again after reading, so the scene is left with Placeables and
    /// the configs hidden.
    /// </summary>
    void getConfigsForLayer(GameObject zGO, MicroGameType microgameType, out rcMicroGameConfig[] zConfigs, out rcMicroGameConfig[] zTutorialConfigs)
    {
        //Get the config data ascociated with each layer
        bool found = false;
        rcMicroGameConfigurations configs = null;
        foreach(Transform placeablesParent in zGO.transform)
        {
            if(placeablesParent.gameObject.name == "Placeables")
            {
                placeablesParent.gameObject.SetActive(true);
                foreach(Transform child in placeablesParent)
                {
                    if(child.gameObject.name.StartsWith("__Configs__"))
                    {
                        child.gameObject.SetActive(true);
                        configs = child.GetComponent<rcMicroGameConfigurations>();
                        configs.AwakeManual();
                        found = true;
                        child.gameObject.SetActive(false);
                        // Dictionary.Add throws on a repeated key, so each layer is expected to
                        // hold a single __Configs__ child for its type.
                        m_configurations.Add(microgameType, configs);
                    }
                }
                placeablesParent.gameObject.SetActive(false);
            }
        }
        if(!found)
        {
            zConfigs = null;   
            zTutorialConfigs = null;
        }
        else
        {
            List<rcMicroGameConfig> configsList = new List<rcMicroGameConfig>();
            foreach(rcMicroGameConfig c in configs.Lst)
            {
                int numFullAI = 0;
                // A vehicle counts as full AI if it is the player or is not far away. For example,
                // with a limit of 4 on a device under 1024 MB, the player plus four near cars
                // gives 5, and the config is dropped. rcQualityController.Init must run before
                // this; otherwise the limit is still 0.
                foreach(rcPlaceable_Vehicle veh in c.VehiclePlaceables())
                {
                    if(veh.isPlayer || !veh.IsFarAway)
                        numFullAI ++;
                }

                if(numFullAI <= rcQualityController.MaxNumFullAIVehicles)
                    configsList.Add(c);
            }
            zConfigs = configsList.ToArray();
            zTutorialConfigs = configs.Tutorial;
        }
    }
    
    public rcMicroGameConfigurations GetConfigurationsForMinigame(MicroGameType microgameType)
    {
        if(m_configurations.ContainsKey(microgameType))
            return m_configurations[microgameType];
        return null;
    }
    #endregion

    #region internal members 
    void setupDictionary()
    {
        List<GameObject> microgameLayers = new List<GameObject>();
        // Find all the layers
        microgameLayers.Add(GameObject.Find(rcMicroGame_Block.LayerName));
        microgameLayers.Add(GameObject.Find(rcMicroGame_SlipStream.LayerName));
        microgameLayers.Add(GameObject.Find(rcMicroGame_CornerOvertake.LayerName));
        microgameLayers.Add(GameObject.Find(rcMicroGame_PileUpAvoid.LayerName));
        microgameLayers.Add(GameObject.Find(rcMicroGame_PitStopTyres.LayerName));
        microgameLayers.Add(GameObject.Find(rcMicroGame_PitStopFuel.LayerName));
        microgameLayers.Add(GameObject.Find(rcMicroGame_StartingGrid.LayerName));
        
        // Create our influence range managers
        m_microgameConfigsDictionary = new Dictionary<MicroGameType, rcMicroGameConfigManager_Dictionary>();
		m_configurations = new Dictionary<MicroGameType, rcMicroGameConfigurations>();
        TutorialConfigs = new Dictionary<MicroGameType, rcMicroGameConfig[]>();
        {
            // Parse each layer in turn
            rcMicroGameConfig[] microgameConfigs;
            rcMicroGameConfig[] tutorialConfigs;
            for(int i = 0; i < (int)MicroGameType.MAX; i++)
            {
                // For example, MicroGameType.PitStop looks for a GameObject named
                // Layer_Configs_PitStop, and a layer that is not found is skipped.
                string layerConfigName = string.Format("Layer_Configs_{0}",((MicroGameType)i).ToString());
                GameObject layerConfigs = GameObject.Find(layerConfigName);
                if(layerConfigs != null)
                {
                    getConfigsForLayer(layerConfigs, (MicroGameType)i, out microgameConfigs, out tutorialConfigs);
                    
                    // Tutorial configs are stored only next to a non-null normal config array, so
                    // TutorialConfigs and m_microgameConfigsDictionary end up with the same keys.
                    if(microgameConfigs != null)
                    {
                        rcMicroGameConfigManager_Dictionary dict = new rcMicroGameConfigManager_Dictionary(microgameConfigs);
                        m_microgameConfigsDictionary.Add((MicroGameType)i, dict);
                        TutorialConfigs.Add((MicroGameType)i, tutorialConfigs);
                    }
                }
            }
        }
    }
    #endregion
}
