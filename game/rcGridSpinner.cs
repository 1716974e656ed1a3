/*
 * Builds a two-row, staggered grid of numbered places, then lets one car texture sit on a place
 * and slide to another. SetUpMarkerPoints creates a marker per place under the odd or even row and
 * puts a spinner item on each one. Trailing dummy places get empty, inactive objects. LoadCar has
 * to run before any call that places, blurs, moves or destroys the car. Update keeps the car
 * texture at a fixed size and activates only the spinners whose marker index lies inside the
 * focus-to-end window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class rcGridSpinner : rcSpinner
{
    public GameObject m_Spinners;

    public bool GridCarMoving
    {
        get;
        private set;
    }

    /// <summary>
    /// Parent objects for the even-numbered and odd-numbered markers; splitting places between
    /// these two rows gives the staggered grid.
    /// </summary>
    private GameObject m_evenMarkerStartPos;
    private GameObject m_oddMarkerStartPos;
    private UITexture m_gridCarTexture;
    /// <summary>
    /// Spacing between two markers in the same row; even markers are also shifted by half of it.
    /// </summary>
    private float m_markerOffset = 220.0f;
    private List<rcRTMQualifyBlurController> m_blurControllers;

    public int Dbg_NumberOfGridPlaces = 20;
    public int Dbg_NumberDummyPlaces = 5;
    public float Dbg_GridCarMoveDuration = 0.05f;

    /// <summary>
    /// ItemID (the 1-based grid place) the car currently sits on.
    /// </summary>
    private int m_GridCarPos;
    private rcVehicleFactory.eCarType m_carType;

    public override void Awake()
    {
        // Cache black marker points
        m_evenMarkerStartPos = base.gameObject.transform.Find("Markers/Evens").gameObject;
        // SetUpMarkerPoints parents every marker under these two objects, so they must be found
        // before it runs.
        m_oddMarkerStartPos = base.gameObject.transform.Find("Markers/Odds").gameObject;

        base.Awake();

        m_constrainVerticalMovement = true;
    }

    public void SetGridMarkerBlur(rcRTMQualifyBlurController.BlurType zBlur)
    {
        // The list holds only non-dummy spinners and is created in SetUpMarkerPoints, so that
        // method must have run first.
        foreach (rcRTMQualifyBlurController controller in m_blurControllers)
        {
            controller.SelectBlur(zBlur);
        }
    }

    public void SetGridCarBlur(rcRTMQualifyBlurController.BlurType zBlur)
    {
        m_gridCarTexture.GetComponent<rcRTMQualifyBlurController>().SelectBlur(zBlur);
    }

    /// <summary>
    /// LoadCar must come before the other car methods, which all use m_gridCarTexture. The stored
    /// car type is what DestroyCar later releases textures for.
    /// </summary>
    public void LoadCar(rcVehicleFactory.eCarType zCarType)
    {
        m_carType = zCarType;
        GameObject prefab = Resources.Load<GameObject>("GridCar");
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        m_gridCarTexture = go.GetComponent<UITexture>();
        m_gridCarTexture.mainTexture = rcRTMCarTextureManager.Instance.AcquireTextureForView(m_carType, rcRTMCarTextureManager.CarView.Top);
        m_gridCarTexture.flip = UIBasicSprite.Flip.Horizontally;
        m_gridCarTexture.gameObject.transform.localScale = new Vector3(0.48f, 0.44f, 1.0f);
        m_gridCarTexture.GetComponent<rcRTMQualifyBlurController>().Initialise();
    }

    public void DestroyCar()
    {
        m_gridCarTexture.mainTexture = null;
        rcRTMCarTextureManager.Instance.ReleaseTextures(m_carType);
        Destroy(m_gridCarTexture.gameObject);
    }

    public void PlaceCarOnGrid(int zPos)
    {
        // zPos is a 1-based place, so it indexes m_spinnerObjects at zPos - 1; valid values run
        // from 1 to the number of spinners.
        m_gridCarTexture.gameObject.transform.parent = m_spinnerObjects[zPos - 1].SpinnerGO.transform;
        // This replaces the 0.48 x 0.44 scale set in LoadCar, and the -1 y scale flips the texture
        // vertically under its spinner.
        m_gridCarTexture.gameObject.transform.localScale = new Vector3(1.0f, -1.0f, 1.0f);
        m_gridCarTexture.gameObject.transform.localPosition = Vector3.zero;
        m_GridCarPos = zPos;
    }

    public void MoveGridCarToNewPos(int zPos)
    {
        // A move to the current place does nothing; any other place starts the timed slide.
        if (zPos != m_GridCarPos)
        {
            StartCoroutine(moveGridCarToPos(zPos));
        }
    }

    private SpinnerObject getSpinnerObjectForPos(int zPos)
    {
        // Linear search by ItemID that returns null on no match. moveGridCarToPos dereferences the
        // result, so zPos must be an existing ID, which is 1 to 25 with the defaults.
        for (int i = 0; i < m_spinnerObjects.Count; i++)
        {
            if (m_spinnerObjects[i].ItemID == zPos)
            {
                return m_spinnerObjects[i];
            }
        }
        return null;
    }

    private IEnumerator moveGridCarToPos(int zPos)
    {
        GridCarMoving = true;

        Vector3 startPos = m_gridCarTexture.transform.position;
        Vector3 targetPos = getSpinnerObjectForPos(zPos).SpinnerGO.transform.position;
        // Real time makes the slide ignore Time.timeScale. With a duration of 0.05 s, 0.025 s in
        // gives a factor of 0.5, so the car is halfway.
        float startTime = Time.realtimeSinceStartup;
        float factor = 0.0f;

        while (factor < 1.0f)
        {
            m_gridCarTexture.transform.position = Vector3.Lerp(startPos, targetPos, factor);
            yield return null;
            // factor is recomputed after the yield, so at least one interpolated position is
            // always set, and the loop ends once elapsed time reaches the duration.
            factor = (Time.realtimeSinceStartup - startTime) / Dbg_GridCarMoveDuration;
        }

        // The last Lerp used a factor below 1, so the car snaps to the exact target first. It is
        // then reparented so it moves with that spinner afterwards.
        m_gridCarTexture.transform.position = targetPos;
        m_gridCarTexture.transform.parent = getSpinnerObjectForPos(zPos).SpinnerGO.transform;
        m_gridCarTexture.transform.localPosition = Vector3.zero;
        GridCarMoving = false;
        m_GridCarPos = zPos;
    }

    void Update()
    {
        // Resets the texture to 160 x 70 whenever its width differs. The check on m_gridCarTexture
        // covers frames before LoadCar and after DestroyCar.
        if (m_gridCarTexture && m_gridCarTexture.width != 160)
        {
            m_gridCarTexture.width = 160;
            m_gridCarTexture.height = 70;
        }

        for (int i = 0; i < m_spinnerObjects.Count; i++)
        {
            // Only spinners whose MarkerIndex lies from m_focusMarkerIndex to m_endMarkerIndex,
            // inclusive, stay active; the initial 3 and 11 give places 4 to 12.
            if (m_spinnerObjects[i].MarkerIndex < m_focusMarkerIndex)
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
        float xOffset = 0.0f;
        m_markerPoints = new List<Transform>();

        GameObject prefab = Resources.Load<GameObject>("Marker");
        // Initialise
        m_spinnerObjects = new List<SpinnerObject>();
        m_blurControllers = new List<rcRTMQualifyBlurController>();

        // Create Marker Placementgrid
        for (int i = 1; i <= Dbg_NumberOfGridPlaces + Dbg_NumberDummyPlaces; i++)
        {
            int index = i - 1;
            bool even = (i % 2) == 0;

            // Set Marker Parent and position
            GameObject marker = new GameObject();
            marker.name = "Marker" + i;
            marker.transform.parent = even ? m_evenMarkerStartPos.transform : m_oddMarkerStartPos.transform;
            marker.transform.localPosition = new Vector3(xOffset, 0.0f, 0.0f);
            marker.transform.localScale = Vector3.one;

            // Update X position for next marker
            if (even)
            {
                marker.transform.localPosition += new Vector3(m_markerOffset / 2, 0.0f, 0.0f);
                xOffset += m_markerOffset;
            }

            // Store spinner marker
            m_markerPoints.Add(marker.transform);

            // Create the prefab spinner item at the marker point
            SpinnerObject spinnerObject = new SpinnerObject();
            bool dummy = i > Dbg_NumberOfGridPlaces;
            spinnerObject.IsDummy = dummy;
            spinnerObject.SpinnerGO = dummy ? new GameObject() : (GameObject)UnityEngine.Object.Instantiate(prefab);
            spinnerObject.SpinnerGO.name = "Spinner" + i;

            // If not a dummy, assign text
            if (dummy)
            {
                spinnerObject.SpinnerGO.name += " (DUMMY)";
                spinnerObject.SpinnerGO.SetActive(false);
            }
            else
            {
                spinnerObject.SpinnerGO.GetComponentInChildren<UILabel>().text = i.ToString();
            }

            // Unique properties
            spinnerObject.SpinnerGO.transform.parent = m_Spinners.transform;
            spinnerObject.SpinnerGO.transform.localPosition = Vector3.zero;
            spinnerObject.SpinnerGO.transform.localScale = Vector3.one;
            // The world position is copied from the marker after reparenting, so the spinner lands
            // on its marker while staying a child of m_Spinners.
            spinnerObject.SpinnerGO.transform.position = marker.transform.position;
            spinnerObject.MarkerIndex = index;
            // ItemID is the 1-based place used by PlaceCarOnGrid and the car slide; MarkerIndex is
            // the 0-based index that Update compares with the window.
            spinnerObject.ItemID = i;

            if (!dummy)
            {
                // Dummies are plain GameObjects with no blur controller, so only real places are
                // added to the list.
                rcRTMQualifyBlurController controller = spinnerObject.SpinnerGO.GetComponent<rcRTMQualifyBlurController>();
                controller.Initialise();
                m_blurControllers.Add(controller);
            }

            m_spinnerObjects.Add(spinnerObject);

        }

        // Starting visible window for Update, covering marker indices 3 to 11.
        m_focusMarkerIndex = 3;
        m_endMarkerIndex = 11;
    }
}
