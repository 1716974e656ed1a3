/*
 * Loads numbered tab-separated resources, one per spreadsheet tab, into a list of record lists.
 * Load tries ExcelData/source1, then source2 and so on, parses each one as a header row followed
 * by one DataCluster per data row, and stops at the first number with no asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class rcMultiTabDataLoader
{
    public class DataCluster
    {
        private List<KeyValuePair<string, string>> dataList = new List<KeyValuePair<string, string>>();

        public DataCluster()
        {
        }

        public void AddPair(string key, string value)
        {
            dataList.Add(new KeyValuePair<string, string>(key, value));
        }

        /// <summary>
        /// Compares keys exactly as stored, with no trimming, and returns the value untrimmed, or
        /// defaultValue when no key matches.
        /// </summary>
        public string GetValueForKey(string key, string defaultValue = "0")
        {
            foreach (KeyValuePair<string, string> pair in dataList)
            {
                if (pair.Key.CompareTo(key) == 0) return pair.Value;
            }
            return defaultValue;
        }

        public void PrintCluster()
        {
            foreach (KeyValuePair<string, string> pair in dataList)
            {
            }
        }
    }

    /// <summary>
    /// One inner list per tab found, in tab order; Load replaces it with a new empty list each time
    /// it runs.
    /// </summary>
    private List<List<DataCluster>> dataLoaded;

    public rcMultiTabDataLoader()
    {
    }

    public List<List<DataCluster>> DataLoaded
    {
        get { return dataLoaded; }
    }


    /// <summary>
    /// Returns the number of loaded tabs plus two: with tabs 1 and 2 present, tab 3 fails, the
    /// counter is then raised to 4, and 4 is returned; with no tabs it returns 2.
    /// </summary>
    public int Load(string loadSource)
    {
        bool keepGoing = true;
        int tabCount = 1;

        dataLoaded = new List<List<DataCluster>>();

        while (keepGoing)
        {
            // Numbering starts at 1, and the first missing number ends the search even if higher
            // numbers exist.
            TextAsset textAsset = Resources.Load("ExcelData/" + loadSource + tabCount.ToString(),
                typeof(TextAsset)) as TextAsset;

            if (textAsset != null)
            {
                List<DataCluster> newDataCluster = new List<DataCluster>();

                char[] tabDelimiter = {'\t'};
                char[] newLineDelimiter = {'\n'};

                string[] allLines = textAsset.text.Split(newLineDelimiter, StringSplitOptions.RemoveEmptyEntries);
                List<string> headers = new List<string>();
                int nbLines = 0;
                foreach (string line in allLines)
                {
                    string[] cellValues = line.Split(tabDelimiter);
                    if (nbLines++ == 0)
                    {
                        //	1st line is the header one
                        for (int i = 0; i < cellValues.Length; ++i)
                        {
                            headers.Add(cellValues[i]);
                        }
                    }
                    else
                    {
                        DataCluster cluster = new DataCluster();
                        for (int i = 0; i < cellValues.Length; ++i)
                        {
                            // Headers are matched by position, so no row may have more cells than
                            // the header row.
                            cluster.AddPair(headers[i], cellValues[i]);
                        }

                        newDataCluster.Add(cluster);
                    }
                }

                dataLoaded.Add(newDataCluster);
            }
            else
            {
                keepGoing = false;
            }

            ++tabCount;
        }

        return tabCount;
    }
}
