/*
 * Stores a child GameObject and a Vector3 offset; defines no behaviour.
 */
using UnityEngine;

[ExecuteInEditMode]
public class rcSplinePlacedOffset : MonoBehaviour {
    public GameObject offsetChild;
    public Vector3 offset;
}
