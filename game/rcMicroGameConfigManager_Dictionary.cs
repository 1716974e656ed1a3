/*
 * Sorts one micro-game type's configs by championship and preferred position. The constructor
 * decodes each config's ChampionshipType bitmask into championship IDs and adds the config to
 * every matching ChampDictionary, as well as once to AllConfigs. Each ChampDictionary keeps one
 * list and one cursor per PositionClass, so GetNextConfig hands out configs in rotation;
 * ShuffleDictionaries reorders the lists but leaves the cursors where they are.
 */
using System.Collections.Generic;

using UnityEngine;

public class rcMicroGameConfigManager_Dictionary
{
    #region external members 
    public class ChampDictionary
    {
        public Dictionary<rcMicroGameConfig.PositionClass, List<rcMicroGameConfig>> m_positionConfigsDict;
        /// <summary>
        /// Holds one cursor per position into the matching list; each starts at 0 and is not reset
        /// by ShuffleMicrogames.
        /// </summary>
        Dictionary<rcMicroGameConfig.PositionClass, int> m_nextIndicesToSelect;
        
        public ChampDictionary()
        {
            m_positionConfigsDict = new Dictionary<rcMicroGameConfig.PositionClass, List<rcMicroGameConfig>>();
            m_nextIndicesToSelect = new Dictionary<rcMicroGameConfig.PositionClass, int>();
            
            for(int i = 0; i < (int)rcMicroGameConfig.PositionClass.MAX; i++)
            {
                m_positionConfigsDict.Add((rcMicroGameConfig.PositionClass)i, new List<rcMicroGameConfig>());
                m_nextIndicesToSelect.Add((rcMicroGameConfig.PositionClass)i, 0);
            }
        }
        
        public Dictionary<rcMicroGameConfig.PositionClass, List<rcMicroGameConfig>> GetChampDictionary()
        {
            return m_positionConfigsDict;
        }
        
        public void AddConfig(rcMicroGameConfig zConfig)
        {
            m_positionConfigsDict[zConfig.PreferedPosition].Add(zConfig);
        }
        
        /// <summary>
        /// Works as a round robin: with 3 configs and a cursor of 2, it returns item 2 and the
        /// cursor wraps to 0. The position's list must not be empty, or the index lookup throws.
        /// </summary>
        public rcMicroGameConfig GetNextConfig(rcMicroGameConfig.PositionClass zPosition)
        {
            int index = m_nextIndicesToSelect[zPosition];
            rcMicroGameConfig ret = m_positionConfigsDict[zPosition][index++];
            if(index >= m_positionConfigsDict[zPosition].Count)
                index = 0;
            m_nextIndicesToSelect[zPosition] = index;
            return ret;
        }
        
        public void ShuffleMicrogames()
        {
            //Shuffle the lists around
            for(int i = 0; i < (int)rcMicroGameConfig.PositionClass.MAX; i++)
                m_positionConfigsDict[(rcMicroGameConfig.PositionClass)i].Shuffle();
        }
    }
    public List<ChampDictionary> ChampionshipDictionaries { get; private set; }
    public List<rcMicroGameConfig> AllConfigs = new List<rcMicroGameConfig>();
    #endregion

    #region external members 
    /// <summary>
    /// Creates NUM_CHAMPIONSHIPS + 1 buckets, so every bit index that GetChampIDsForConfig can
    /// return is a valid index.
    /// </summary>
    public rcMicroGameConfigManager_Dictionary(rcMicroGameConfig[] zConfigs)
    {
        //Setup the championship dictionaries
        ChampionshipDictionaries = new List<ChampDictionary>();
        for(int i = 0; i < rtmChampionships.NUM_CHAMPIONSHIPS + 1; i++)
        {
            ChampDictionary champDict = new ChampDictionary();
            ChampionshipDictionaries.Add(champDict);  
        }
        
        //Fill the dictionaries
        for(int i = 0; i < zConfigs.Length; i++)
        {
            int[] champIds;
            GetChampIDsForConfig(out champIds, zConfigs[i]);
            for(int j = 0; j < champIds.Length; j ++ )
            {
                ChampionshipDictionaries[champIds[j]].AddConfig(zConfigs[i]);
            }
            AllConfigs.Add(zConfigs[i]);
        }
    }
    
    public void ShuffleDictionaries()
    {
      for (int i = 0; i < ChampionshipDictionaries.Count; i++)
      {
        ChampionshipDictionaries[i].ShuffleMicrogames();
      }
    }
    
    /// <summary>
    /// Returns the config whose name matches, or else the first config in AllConfigs as a fallback;
    /// it returns null only when AllConfigs is empty.
    /// </summary>
    public rcMicroGameConfig GetConfigByName(string zName)
    {
        rcMicroGameConfig ret = null;
        foreach(rcMicroGameConfig c in AllConfigs)
        {
            if(c.name == zName)
            {
                return c;
            }
            else if(ret == null)
            {
                ret = c;
            }
        }
        return ret;
    }
    
    /// <summary>
    /// Tests bits 0 to NUM_CHAMPIONSHIPS of the championship mask. For example, a mask value of 5
    /// (binary 101) gives IDs 0 and 2, and bits above that range are ignored.
    /// </summary>
    public static void GetChampIDsForConfig(out int[] zChampIDs, rcMicroGameConfig zConfig)
    {
        List<int> champIds = new List<int>();
        rcMicroGameConfigurations.ChampionshipType champ = zConfig.ChampionshipType;
        for(int i = 0; i < rtmChampionships.NUM_CHAMPIONSHIPS + 1; i ++)
        {
            int specificBit = (int)Mathf.Pow(2, i);
            if(((int)champ & specificBit) == specificBit)
            {
                champIds.Add(i);
            }
        }
        zChampIDs = champIds.ToArray();
    }
    #endregion
}
