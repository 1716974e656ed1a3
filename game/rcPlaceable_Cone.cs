/*
 * A cone that reports its first real contact to its gate and knocks itself away. Init must link
 * the gate before any collision arrives. After one counted hit, later contacts are ignored.
 */
using System.Text;

using UnityEngine;

public class rcPlaceable_Cone : MonoBehaviour
{
    rcPlaceable_Gate parentGate;
    bool doneCollision = false;

    private StringBuilder builder = new StringBuilder();


    public void Init(rcPlaceable_Gate zParentGate)
    {
        parentGate = zParentGate;
    }

    private void OnCollisionEnter(Collision zCollision)
    {
                    if(!doneCollision)
                    {
                                // Contacts from the object named "CollisionPlane" return early
                                // without setting doneCollision, so the cone stays armed.
                                builder.Length = 0;
                                builder.Append(zCollision.collider.name);
                               if(builder.ToString() == "CollisionPlane")
                                    return;

                                // Throws if Init was never called, because parentGate is still
                                // null.
                                parentGate.ConeHit();

                                var pos = transform.position;
                                var posC = zCollision.transform.position;
                                var carToCone = pos - posC;
                                // Vector3.Angle is already 0 to 180; above 90 means the cone lies
                                // on the other object's left side.
                                float angleFromRight = Mathf.Abs(Vector3.Angle(zCollision.transform.right, carToCone));

                                if (angleFromRight > 90.0f)
                                {
                                    // An impulse of 20 along the other object's right axis, signed
                                    // to push the cone away from that object.
                                    GetComponent<Rigidbody>().AddForce(-zCollision.transform.right * 20.0f, ForceMode.Impulse);
                                }
                                else
                                {
                                    GetComponent<Rigidbody>().AddForce(zCollision.transform.right * 20.0f, ForceMode.Impulse);
                                }

                                // Adds a push along the car-to-cone offset, so a cone 3 units away
                                // gets an impulse of 6 units along that line.
                                GetComponent<Rigidbody>().AddForce(carToCone * 2.0f, ForceMode.Impulse);
                                // Set last, so the gate is notified once per cone.
                                doneCollision = true;
                    }

    }
}
