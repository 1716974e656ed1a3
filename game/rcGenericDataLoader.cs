/*
 * Loads a tab-separated text asset from the ExcelData resources folder into a list of records, one
 * for each data row. The first line gives the column headers, and each later line becomes a
 * DataCluster of header and cell pairs in column order. Callers read DataLoaded after Load and
 * query each record by key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class rcGenericDataLoader
{
    /// <summary>
    /// Ordered key and value record for one row; keys may repeat, and a lookup returns the first
    /// match.
    /// </summary>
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

        public int GetNbPairs()
        {
            return dataList.Count;
        }

        public KeyValuePair<string, string> GetPairAtIndex(int index)
        {
            return dataList[index];
        }

        /// <summary>
        /// Trims the stored key but not the key passed in, and returns the trimmed value or
        /// defaultValue when nothing matches; for example a pair (" speed ", " 5 ") looked up with
        /// "speed" gives "5".
        /// </summary>
        public string GetValueForKey(string key, string defaultValue = "0")
        {
            for (int i = 0; i < dataList.Count; ++i)
            {
                KeyValuePair<string, string> pair = dataList[i];
                if (pair.Key.Trim().Equals(key)) return pair.Value.Trim();
            }
            return defaultValue;
        }

        public List<string> GetKeys()
        {
            List<string> keysList = new List<string>();
            foreach (KeyValuePair<string, string> pair in dataList)
            {
                keysList.Add(pair.Key);
            }
            return keysList;
        }

        public void PrintAllKeys()
        {
            foreach (KeyValuePair<string, string> pair in dataList)
            {
            }
        }

        public void PrintAllValues()
        {
            foreach (KeyValuePair<string, string> pair in dataList)
            {
            }
        }

        public void PrintCluster()
        {
            foreach (KeyValuePair<string, string> pair in dataList)
            {
            }
        }
    }

    /// <summary>
    /// Null until Load finds its asset; a Load that finds no asset leaves the previous result in
    /// place.
    /// </summary>
    private List<DataCluster> dataLoaded;

    public rcGenericDataLoader()
    {
    }

    public List<DataCluster> DataLoaded
    {
        get { return dataLoaded; }
    }


    public void Load(string loadSource)
    {
        TextAsset textAsset = Resources.Load("ExcelData/" + loadSource, typeof(TextAsset)) as TextAsset;

        if (textAsset != null)
        {
            char[] tabDelimiter = {'\t'};
            char[] newLineDelimiter = {'\n'};

            // Empty entries, such as the one after a trailing newline, are dropped, so they never
            // become records.
            string[] allLines = textAsset.text.Split(newLineDelimiter, StringSplitOptions.RemoveEmptyEntries);
            dataLoaded = new List<DataCluster>();
            List<string> headers = new List<string>();
            int nbLines = 0;
            foreach (string line in allLines)
            {
                string[] cellValues = line.Split(tabDelimiter);
                // The post-increment makes only the first kept line the header row.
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
                        // Cells are matched to headers by position, so a row with more cells than
                        // the header row throws an out-of-range error, while a shorter row just
                        // yields fewer pairs.
                        cluster.AddPair(headers[i], cellValues[i]);
                    }

                    dataLoaded.Add(cluster);
                }
            }
        }
    }
}
