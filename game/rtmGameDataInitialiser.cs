/*
 * A Unity component whose Awake callback runs no code when loaded.
 */
using UnityEngine;

public class rtmGameDataInitialiser : MonoBehaviour
{
    private void Awake()
    {
    }
}
