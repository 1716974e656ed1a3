/*
 * Stores a track's layout type, its driving-line and pit-lane splines, and its sector map,
 * exposing several of them through read-only properties. AwakeManual gathers the mesh colliders on
 * the object's direct children, and EnabledMeshColliders later switches those children on or off
 * together.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class rcTrackLayout : rcMonoBehaviourManual
{
    /// <summary>
    /// MAX_COUNT equals the number of layouts before it (8). NONE sits after it, so TypeIndex
    /// returns 9 for NONE.
    /// </summary>
    public enum eLayout
    {
        EnglandAndMiddleEast,   // Tupper Lake (not sure about this...)
        ZalneRen,                // London
        Test2,
        Test3,
        Speedway,               // Macau
        NewEngland,             // Venice
        Harbour,
        NewMiddleEast,          // Abu Dhabi
        MAX_COUNT,
        NONE                    // Useful for testing.
    }

    public eLayout m_Type;
    public rcSpline m_CentreLine;
    public rcSpline m_RacingLine;
    public rcSpline m_OutsideLine;
    public rcSpline m_InsideLine;
    public rcSpline m_PitstopDriveInSpline;
    public rcSpline m_PitstopDriveOffSpline;
    public rcSpline ZalneRenRunway;
    public rcSectorMap m_SectorMap;
    /// <summary>
    /// Filled only by AwakeManual, so it stays empty until that has run.
    /// </summary>
    List<MeshCollider> m_MeshColliders = new List<MeshCollider>();

    public int TypeIndex
    {
        get { return (int)m_Type; }
    }

    public rcSpline CentreLine
    {
        get { return m_CentreLine; }
    }

    public rcSpline RacingLine
    {
        get { return m_RacingLine; }
    }

    public rcSpline OutsideLine
    {
        get { return m_OutsideLine; }
    }

    public rcSpline InsideLine
    {
        get { return m_InsideLine; }
    }

    public rcSectorMap SectorMap
    {
        get { return m_SectorMap; }
    }


    public override void AwakeManual()
    {
        base.AwakeManual();
        // Enumerating a Transform visits only direct children, not grandchildren. Children without
        // a MeshCollider are skipped, and each call appends to the list without clearing it.
        foreach(Transform trans in this.transform)
        {
            MeshCollider meshCollider = trans.GetComponent<MeshCollider>();
            if(meshCollider)
            {
                m_MeshColliders.Add(meshCollider);
            }
        }
    }

    /// <summary>
    /// Activates or deactivates each collider's whole GameObject, so renderers and other components
    /// on those children toggle too.
    /// </summary>
    public void EnabledMeshColliders(bool zValue)
    {
        foreach (MeshCollider meshCollider in m_MeshColliders)
        {
            meshCollider.gameObject.SetActive(zValue);
        }

    }
}
