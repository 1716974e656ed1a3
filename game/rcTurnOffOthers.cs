/*
 * Disables its own GameObject at Start when rcQualityController turns in-game particles off.
 */
using UnityEngine;

public class rcTurnOffOthers : MonoBehaviour
{
    public rcTurnOffOthers()
    {
    }

    private void Start()
    {
        if(!rcQualityController.UseInGameParticles)
        {
            gameObject.SetActive(false);
        }
    }
}
