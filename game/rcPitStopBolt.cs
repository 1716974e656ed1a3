/*
 * Animates one wheel bolt for the pit-stop tyre minigame. While the bolt counts as attached,
 * Update pins it either seated at the origin or backed out 0.1 units along local x. RemoveBolt and
 * AttachBolt start coroutines that spin and slide it between those spots and then call
 * HasBoltAnimEnded on the minigame, with false after removal and true after refitting. Start
 * caches the nut renderer, so HeadPosition works only after Start has run.
 */
using UnityEngine;
using System.Collections;

public class rcPitStopBolt : MonoBehaviour
{
    public enum BoltEnumeration
    {
        boltA,
        boltB,
        boltC,
        boltD,
        boltE,
    }



    public BoltEnumeration boltEnumeration;

    public GameObject bolt;
    public bool attachedToCar = true;
    public bool screwedTight = true;

    public bool showHighlight = true;

    private Vector3 m_halfSize;
    private MeshRenderer m_boltRenderer;

    /// <summary>
    /// World point offset 0.02 units along -transform.right from the nut's bounds centre. Update
    /// refreshes this offset.
    /// </summary>
    public Vector3 HeadPosition
    {
        get
        {
            return m_boltRenderer.bounds.center + m_halfSize;
        }
    }

    void Start()
    {
        m_boltRenderer = bolt.transform.Find("WheelNut").GetComponent<MeshRenderer>();
    }

    /// <summary>
    /// True leaves the bolt seated and visible, ready to unscrew. False leaves it backed out and
    /// hidden until screwInBolt shows it again.
    /// </summary>
    public void Reset(bool forUnscrewing)
    {
        attachedToCar = true;
        screwedTight = forUnscrewing;

        if (forUnscrewing)
        {
            bolt.transform.localPosition = Vector3.zero;
            SetRenderers(true);
        }
        else
        {
            bolt.transform.localPosition = new Vector3(-0.1f, 0, 0);
            SetRenderers(false);
        }

        bolt.transform.localRotation = Quaternion.identity;
    }

    public void Update()
    {
        if (attachedToCar)
        {
            if (screwedTight)
            {
                bolt.transform.localPosition = Vector3.zero;
            }
            else
            {
                bolt.transform.localPosition = new Vector3(-0.1f, 0, 0);
            }
        }

        //Calculate the head position of the bolt like this since the miniGame 
        //needs access to it when we're no longer tracking it
        float boltSize = 0.02f;
        m_halfSize = -transform.right * boltSize;
    }

    //Unscrew and remove the bolt
    public void RemoveBolt(rcMicroGame_PitStopTyres miniGame)
    {
        StartCoroutine(unscrewBolt(miniGame));
    }

    //Screw the bolt back in
    public void AttachBolt(rcMicroGame_PitStopTyres miniGame)
    {
        StartCoroutine(screwInBolt(miniGame));
    }

    public void SetRenderers(bool visible)
    {
        Renderer[] rendererArray = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rendererArray)
        {
            r.enabled = visible;
        }
    }

    IEnumerator unscrewBolt(rcMicroGame_PitStopTyres miniGame)
    {
        float time = 0;
        // Clearing this stops Update from overriding the positions this loop sets.
        attachedToCar = false;
        showHighlight = false;

        // Time grows at 1.5 per second, so the loop lasts about 0.67 s. Over that time, 1440
        // degrees gives four full turns while x slides from 0 to -0.1.
        while (time < 1)
        {
            bolt.transform.localRotation = Quaternion.Euler(new Vector3(time * 1440, 0, 0));
            bolt.transform.localPosition = new Vector3(-time * 0.1f, 0, 0);
            time += Time.deltaTime * 1.5f;
            yield return null;
        }

        screwedTight = false;
        // Hands the bolt to physics, with a push of 90 on x plus random y and z, so it falls away.
        bolt.GetComponent<Rigidbody>().isKinematic = false;
        bolt.GetComponent<Rigidbody>().useGravity = true;
        bolt.GetComponent<Rigidbody>().AddForce(new Vector3(90, UnityEngine.Random.Range(20f, 80f), UnityEngine.Random.Range(-50f, 50f)));

        bolt.GetComponent<Collider>().enabled = true;

        miniGame.HasBoltAnimEnded(boltEnumeration, false);

        //Drop the nuts for a bit, then disable them
        yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(0.6f));
        // After 0.6 s the bolt is frozen where it landed.
        bolt.GetComponent<Rigidbody>().isKinematic = true;
        bolt.GetComponent<Rigidbody>().useGravity = false;
        bolt.transform.localRotation = Quaternion.identity;
    }

    IEnumerator screwInBolt(rcMicroGame_PitStopTyres miniGame)
    {
        SetRenderers(true);

        showHighlight = false;

        float time = 0;
        while (time < 1)
        {
            // Runs the unscrew motion in reverse: spin the other way, x from -0.1 back to 0.
            bolt.transform.localRotation = Quaternion.Euler(new Vector3(-time * 1440, 0, 0));
            bolt.transform.localPosition = new Vector3(time * 0.1f - 0.1f, 0, 0);
            time += Time.deltaTime * 1.5f;
            yield return null;
        }

        bolt.GetComponent<Collider>().enabled = false;

        bolt.transform.localPosition = Vector2.zero;
        bolt.GetComponent<Rigidbody>().isKinematic = true;
        bolt.GetComponent<Rigidbody>().useGravity = false;
        bolt.transform.localRotation = Quaternion.identity;
        // These flags are set only after the snap back to the origin, so Update then holds the
        // bolt seated.
        screwedTight = true;
        attachedToCar = true;

        //Signal back to the minigame to finish
        miniGame.HasBoltAnimEnded(boltEnumeration, true);
    }
}
