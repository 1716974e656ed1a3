using UnityEngine;

/// <summary>
/// Marks a camera whose AudioListener the audio manager has switched off and taken charge of.
/// The audio manager adds it once to each camera listener it finds, so a camera carrying it is
/// one the manager may later pick as the single enabled listener.
/// </summary>
public class rcAudioListener : MonoBehaviour
{
}
