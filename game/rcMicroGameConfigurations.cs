/*
 * Collects micro-game configs from the direct children of this object. Refresh puts the three
 * tutorials into fixed slots by name and the rest into a list sorted by name. AwakeManual then
 * activates and wakes each of them. The championship enum is a set of bit flags used to tag
 * configs.
 */
using System.Collections.Generic;
using UnityEngine;


public class rcMicroGameConfigurations : rcMonoBehaviourManual
{
    /// <summary>
    /// Each value is a single bit, so values combine with | and are tested with &amp;; ChampMax
    /// aliases the highest bit.
    /// </summary>
    public enum ChampionshipType
    {
        Tutorial =                1 << 0,   // 1
        Champ1_Compact =          1 << 1,   // 2
        Champ2_Touring =          1 << 2,   // 4
        Champ3_GT =               1 << 3,   // 8
        Champ4_Hyper =            1 << 4,   // 16
        Champ5_BMW =              1 << 5,   // 32
        Champ6_Mercedes =         1 << 6,   // 64
        Champ7_Ford =             1 << 7,   // 128
        Champ8_Lotus =            1 << 8,   // 256
        Champ9_DorroTor =          1 << 9,   // 512
        Champ10_ZalneRenCompact =  1 << 10,  // 1024
        Champ11_Oval_Stock_Trucks = 1 << 11,// 2048
        Champ12_Classic_ME =      1 << 12,  // 4096
        Champ13_Classic_Euro =    1 << 13,  // 8192
        Champ14_Classic_US =      1 << 14,  // 16384
        Champ15_Oval_Stock_Cars = 1 << 15,  // 32768
        Champ16_Oval_Stock_Classics = 1 << 16, // 65536
        Champ17_ZalneRenTouring =  1 << 17,  // 131072
        Champ18_ZalneRenGT =       1 << 18,  // 262144
        Champ19_ZalneRenHyper =    1 << 19,  // 524288
        Champ20_Chevrolet =       1 << 20,  // 1048576
        ChampMax = Champ20_Chevrolet,
    }

    /// <summary>
    /// Sets bits 0 to 30, which covers every flag above.
    /// </summary>
    public const int ALL_CHAMPS = int.MaxValue;

    private List<rcMicroGameConfig> lst = new List<rcMicroGameConfig>();
    /// <summary>
    /// ToArray builds a fresh copy on each access, so edits to the returned array do not reach the
    /// list.
    /// </summary>
    public rcMicroGameConfig[] Lst { get { return lst.ToArray(); } }

    public rcMicroGameConfig[] Tutorial { get; private set; }

    [HideInInspector]
    public int currentSelectedIndex = 0;                // notably for iOS to start with the value offered by the tutorial

    #region UNITY FUNCTIONS

    public override void AwakeManual()
    {
        Refresh();

        // A tutorial slot stays null when no child name matched it, hence the check.
        foreach (var item in Tutorial)
        {
            if (item)
            {
                item.gameObject.SetActive(true);
                item.AwakeManual();
            }
        }

        // Entries here are never null, because only found configs were added.
        foreach (var item in lst)
        {
            item.gameObject.SetActive(true);
            item.AwakeManual();
        }
    }

    #endregion

    public void Refresh()
    {
        lst.Clear();
        // A fresh array on each call; a later child matching the same tag overwrites an earlier
        // one.
        Tutorial = new rcMicroGameConfig[3];

        // Iterating a Transform visits only direct children, not deeper descendants.
        foreach (Transform child in transform)
        {
            rcMicroGameConfig config = child.GetComponent<rcMicroGameConfig>();
            if (config)
            {
                // Checked in A, B, C order, so a name containing more than one tag goes to the
                // first match.
                if (config.name.Contains("TUTORIAL_A"))
                {
                    Tutorial[0] = config;
                }
                else if (config.name.Contains("TUTORIAL_B"))
                {
                    Tutorial[1] = config;
                }
                else if (config.name.Contains("TUTORIAL_C"))
                {
                    Tutorial[2] = config;
                }
                else
                {
                    lst.Add(config);
                }
            }
        }

        // Name order is textual: "MG_02" sorts before "MG_10", but "MG_2" sorts after "MG_10".
        lst.Sort((a,b) => { return a.name.CompareTo(b.name); });
    }

    public rcTrackLayout.eLayout m_TrackLayout;
}
