/*
 * Holds a per-object material list, returned by reference so callers fill it directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class rcVehicleFactoryAssetTracker : MonoBehaviour
{
    List<Material> m_ClonedMaterials = new List<Material>();
    public List<Material> ClonedMaterials { get { return m_ClonedMaterials; } }
}
