/*
 * Inspector data only: a flag array and cChampInfo entries holding AI reaction and start-offset
 * ranges, a false-start place penalty and an auto-start time.
 */
using UnityEngine;

public class rcMicroGame_StartingGrid_ChampsInfo : MonoBehaviour
{
    [System.Serializable]
    public class cChampInfo
    {
        public float m_MinAiReactionTime;
        public float m_MaxAIReactionTime;
        public float m_MinAITimeBeforeStartOffset;
        public float m_MaxAITimeBeforeStartOffset;
        public int m_PlacesLostForFalseStarts;

        public float m_TimeBeforeAutoStart;
    };


    public bool[] m_ChampsDisplayed;

    public cChampInfo[] m_ChampsInfo;
}
