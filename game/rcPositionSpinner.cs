/*
 * Builds a vertical column of numbered position labels, one per place, followed by empty dummy
 * places. Each label is moved onto its own marker under m_Markers while being parented to
 * m_Spinners. Update activates only the labels whose marker index falls in a window that starts
 * three markers before the focus marker and ends at the end marker.
 */
using UnityEngine;
using System.Collections.Generic;

public class rcPositionSpinner : rcSpinner
{
    public GameObject m_Spinners;
    public GameObject m_Markers;

    public int Dbg_NumberOfGridPlaces = 20;
    public int Dbg_NumberDummyPlaces = 5;

    private float m_labelOffset = 150.0f;

    public override void Awake()
    {
        base.Awake();

        // Markers differ only in y, so horizontal movement is the axis that is constrained.
        m_constrainHorizontalMovement = true;
    }

    void Update()
    {
        for (int i = 0; i < m_spinnerObjects.Count; i++)
        {
            // The window starts three before the focus. The initial 17 and 18 give marker indices
            // 14 to 18, which are labels 15 to 19.
            if (m_spinnerObjects[i].MarkerIndex < m_focusMarkerIndex-3)
            {
                m_spinnerObjects[i].SpinnerGO.SetActive(false);
            }

            else if (m_spinnerObjects[i].MarkerIndex > m_endMarkerIndex)
            {
                m_spinnerObjects[i].SpinnerGO.SetActive(false);
            }

            else
            {
                m_spinnerObjects[i].SpinnerGO.SetActive(true);
            }
        }
    }

    protected override void SetUpMarkerPoints()
    {
        // Initialise
        float yOffset = m_labelOffset * (Dbg_NumberOfGridPlaces-3);
        m_markerPoints = new List<Transform>();

        GameObject prefab = Resources.Load<GameObject>("PositionLabel");
        // Initialise
        m_spinnerObjects = new List<SpinnerObject>();

        // Create Marker Placementgrid
        for (int i = 1; i <= Dbg_NumberOfGridPlaces + Dbg_NumberDummyPlaces; i++)
        {
            int index = i - 1;

            // Set Marker Parent and position
            GameObject marker = new GameObject();
            marker.name = "Marker" + i;
            marker.transform.parent = m_Markers.transform;
            marker.transform.localPosition = new Vector3(0.0f, yOffset, 0.0f);
            marker.transform.localScale = Vector3.one;

            // Store spinner marker
            m_markerPoints.Add(marker.transform);

            // Create the prefab spinner item at the marker point
            SpinnerObject spinnerObject = new SpinnerObject();
            bool dummy = i > Dbg_NumberOfGridPlaces;
            spinnerObject.IsDummy = dummy;
            spinnerObject.SpinnerGO = dummy ? new GameObject() : UnityEngine.Object.Instantiate(prefab);
            spinnerObject.SpinnerGO.name = "Spinner" + i;

            // If not a dummy, assign text
            if (dummy)
            {
                spinnerObject.SpinnerGO.name += " (DUMMY)";
                spinnerObject.SpinnerGO.SetActive(false);
            }
            else
            {
                // The number is written to the prefab's own UILabel rather than to a child's.
                spinnerObject.SpinnerGO.GetComponent<UILabel>().text = i.ToString();
            }

            // Unique properties
            spinnerObject.SpinnerGO.transform.parent = m_Spinners.transform;
            spinnerObject.SpinnerGO.transform.localPosition = Vector3.zero;
            spinnerObject.SpinnerGO.transform.localScale = Vector3.one;
            spinnerObject.SpinnerGO.transform.position = marker.transform.position;
            spinnerObject.MarkerIndex = index;
            spinnerObject.ItemID = i;

            m_spinnerObjects.Add(spinnerObject);

            // Update Y position for next marker
            yOffset -= m_labelOffset;

        }

        // Index 17 is place 18, the marker at local y 0.
        m_focusMarkerIndex = 17;
        m_endMarkerIndex = 18;
    }
}
