using UnityEngine;

// rc volume is used to control the level of different sounds played e.g. GUI clicks

public class rcVolume : MonoBehaviour
{
    /// <summary>
    /// Level set in the Inspector; nothing here clamps it.
    /// </summary>
    public float volume;
}
