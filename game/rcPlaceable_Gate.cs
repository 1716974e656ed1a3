/*
 * Records whether the player passed a gate and whether any of its cones were hit. Init clears both
 * flags and links every cone back to this gate. Cones report through ConeHit, and the gate's own
 * box sets the entered flag. Whether the box is a trigger decides which Unity message fires.
 */
using UnityEngine;

public class rcPlaceable_Gate : MonoBehaviour
{
    public int GateID { get; private set; }

    public bool HasPlayerEnteredGate { get; private set; }
    public bool HasPlayerHitCone { get; private set; }

    public rcPlaceable_Cone[] cones;


    public void SetIsTrigger(bool zIsTrigger)
    {
        BoxCollider boxCollider = GetComponent<BoxCollider>();
        boxCollider.isTrigger = zIsTrigger;
    }

    public void ConeHit()
    {
        HasPlayerHitCone = true;
    }

    public void Init()
    {
        HasPlayerEnteredGate = false;
        HasPlayerHitCone = false;

        // Throws if the cones array is unassigned; every entry must be set.
        for (int i = 0; i < cones.Length; i++)
        {
            cones[i].Init(this);
        }
    }

    void OnTriggerEnter(Collider zCollider)
    {
        // Any collider counts; the other object is not checked.
        HasPlayerEnteredGate = true;
    }

    void OnCollisionEnter(Collision zCollision)
    {
        HasPlayerEnteredGate = true;
    }
}
