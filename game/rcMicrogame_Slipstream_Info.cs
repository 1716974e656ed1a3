/*
 * Keeps per-config arrays of optimum slipstream distances in a static list, saves them to a text
 * resource, and reads them back to pick one value by vehicle upgrade level. AddNewDistance fills
 * or updates the list. WriteDataToDisk or AppendDataToDisk store it as records made of a "CONFIG:"
 * header line followed by one value per line. GetConfigData loads that resource in five-line
 * steps, and GetConfigDataForDifficulty picks one of its four values from s_VehUpgradeMod.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public static class rcMicrogame_Slipstream_Info
{

    /// <summary>
    /// The readers take four distances per entry, ordered from the highest upgrade band to the
    /// lowest.
    /// </summary>
    public class SlipstreamInfo
    {
        public string ConfigID;
        public float [] OptimumDistances;
    }

    /// <summary>
    /// Stays null until the first AddNewDistance call, so the print and write methods need at least
    /// one call before them.
    /// </summary>
    public static List<SlipstreamInfo> s_OptimumDistances;

    /// <summary>
    /// Keeps one entry per ID: on a match the stored array reference is replaced by the new one,
    /// otherwise the info is added, including on the very first call.
    /// </summary>
    public static void AddNewDistance(SlipstreamInfo zInfo)
    {
        if (s_OptimumDistances == null)
        {
            s_OptimumDistances = new List<SlipstreamInfo>();
        }
        else
        {
            foreach (SlipstreamInfo si in s_OptimumDistances)
            {
                if (si.ConfigID == zInfo.ConfigID)
                {
                    si.OptimumDistances = zInfo.OptimumDistances;
                    return;
                }
            }
        }

        s_OptimumDistances.Add(zInfo);


    }

    public static void Dbg_PrintContents()
    {
        foreach (SlipstreamInfo si in s_OptimumDistances)
        {
            foreach (float f in si.OptimumDistances)
            {

            }
        }
    }


    public static void WriteDataToDisk()
    {
        string path = string.Empty;

        // This relative path lies under Assets/Resources, so GetConfigData can load the same file
        // as "Misc/SLIPSTREAM_HUD_DATA".
        path = "Assets\\Resources\\Misc\\SLIPSTREAM_HUD_DATA.txt";

        // Opening a StreamWriter on a path truncates the file, so it ends up holding only the
        // current list.
        using (StreamWriter writer = new StreamWriter(path))
        {
            foreach (SlipstreamInfo si in s_OptimumDistances)
            {
                writer.WriteLine("CONFIG: " + si.ConfigID);

                foreach (float f in si.OptimumDistances)
                {
                    writer.WriteLine(f.ToString());
                }
            }
        }
    }

    public static void AppendDataToDisk()
    {
        string path = string.Empty;

        path = "Assets\\Resources\\Misc\\SLIPSTREAM_HUD_DATA.txt";

        // The whole file is read into memory first so matching records can be edited in place and
        // then written back.
        string [] allLines = File.ReadAllLines(path);

        List<SlipstreamInfo> allInfosNotAdded = new List<SlipstreamInfo>();


        using (StreamReader reader = new StreamReader(path))
        {
            foreach (SlipstreamInfo si in s_OptimumDistances)
            {
                bool found = false;

                // The stride of 5 assumes each record is a header plus four values, and Contains
                // means the first header holding the ID as a substring is the one updated.
                for (int i = 0; i < allLines.Length; i += 5)
                {
                    if (allLines [i].Contains(si.ConfigID))
                    {
                        allLines [i] = "CONFIG: " + si.ConfigID.ToString();

                        for (int dataLinems = 1; dataLinems < 5; dataLinems++)
                        {
                            allLines [i + dataLinems] = si.OptimumDistances [dataLinems - 1].ToString();
                        }
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    allInfosNotAdded.Add(si);
                }
            }
        }
        // The edited lines are rewritten before the append, so new records follow the existing
        // ones.
        using (StreamWriter writer = new StreamWriter(path))
        {
            foreach (string s in allLines)
            {
                writer.WriteLine(s);
            }
        }
        using (StreamWriter oStreamWriter = File.AppendText(path))
        {
            foreach (SlipstreamInfo si in allInfosNotAdded)
            {
                oStreamWriter.WriteLine("CONFIG: " + si.ConfigID);
                foreach (float f in si.OptimumDistances)
                {
                    oStreamWriter.WriteLine(f.ToString());
                }

            }
        }
    }

    /// <summary>
    /// Example: s_VehUpgradeMod 0.5 fails the 0.6 test and passes the 0.4 test, returning
    /// optDist[1]; anything below 0.35 gives optDist[3]. Returns -999999 when no record is found.
    /// </summary>
    public static float GetConfigDataForDifficulty(string zConfig)
    {
        float [] optDist = GetConfigData(zConfig);

        if (optDist != null)
        {
            if (rcPlaceable_Vehicle.s_VehUpgradeMod >= 0.6)
            {
                return optDist [0];
            }
            else if (rcPlaceable_Vehicle.s_VehUpgradeMod >= 0.4)
            {
                return optDist [1];
            }
            else if (rcPlaceable_Vehicle.s_VehUpgradeMod >= 0.35)
            {
                return optDist [2];
            }
            else
            {
                return optDist [3];
            }
        }


        return -999999;
    }

    public static float [] GetConfigData(string zConfig)
    {
        TextAsset textAsset;

        textAsset = Resources.Load<TextAsset>("Misc/SLIPSTREAM_HUD_DATA");

        if (textAsset)
        {
            string [] lines = textAsset.text.Split('\n');

            for (int i = 0; i < lines.Length; i += 5)
            {
                if (lines [i].Contains(zConfig))
                {
                    float [] optDist = new float[4];
                    for (int optDistCount = i + 1; optDistCount < i + 5; optDistCount++)
                    {
                        // Values are parsed with the invariant culture, so a dot is always read as
                        // the decimal separator.
                        optDist [optDistCount - i - 1] = System.Convert.ToSingle(lines [optDistCount], System.Globalization.CultureInfo.InvariantCulture);
                    }

                    // The asset is unloaded on both the found and the not-found paths before
                    // returning.
                    Resources.UnloadAsset(textAsset);
                    return optDist;
                }
            }

            Resources.UnloadAsset(textAsset);
        }
        return null;
    }
}
