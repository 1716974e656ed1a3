/*
 * Moves a set of items around a ring of marker transforms, one marker per step. A subclass fills
 * m_markerPoints, m_spinnerObjects and the focus marker in SetUpMarkerPoints; Awake calls it first
 * and then counts dummies, which reads m_spinnerObjects. Stepping "up" lowers each item's
 * MarkerIndex and wraps 0 to the last marker; stepping down raises it and wraps the last marker to
 * 0. SetToPosition jumps instantly, while the Spin methods animate through doSpinToNextPosition
 * coroutines. A per-item IsSpinning flag makes those coroutines run one after another for the same
 * item, and a shared counter drives the public IsSpinning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class rcSpinner : MonoBehaviour
{
    // PUBLIC SERIALISED
    public float m_SpinDuration;

    protected List<Transform> m_markerPoints;
    protected List<SpinnerObject> m_spinnerObjects;

    protected int m_selectionMarkerIndex;
    protected int m_currentlySelectedObject;

    /// <summary>
    /// When set, the target's x (or y, for the vertical flag) is replaced by the item's current
    /// value, so the item does not move on that axis.
    /// </summary>
    protected bool m_constrainHorizontalMovement;
    protected bool m_constrainVerticalMovement;
    /// <summary>
    /// The marker that counts as the middle position; SetToPosition and SpinToPosition look for the
    /// item sitting on it.
    /// </summary>
    protected int m_focusMarkerIndex;
    protected int m_endMarkerIndex;

    /// <summary>
    /// Raised when a step coroutine starts moving an item and lowered when it lands.
    /// </summary>
    private int m_numberItemsSpinning = 0;
    private int m_numberDummySpinners;

    //******************************
    protected abstract void SetUpMarkerPoints();
    //******************************

    public bool IsSpinning
    {
        get
        {
            // True while any step coroutine is between starting and landing.
            return m_numberItemsSpinning > 0;
        }
    }


    public virtual void Awake()
    {
        SetUpMarkerPoints();
        getNumberOfDummySpinners();
    }


    public void Reset()
    {
        // Stopped items keep their old MarkerIndex, because MarkerIndex is only written when a
        // step completes.
        StopAllCoroutines();
        m_numberItemsSpinning = 0;
        if (m_spinnerObjects != null)
        {
            for (int i = 0; i < m_spinnerObjects.Count; i++)
                m_spinnerObjects[i].IsSpinning = false;
        }
    }


    private void getNumberOfDummySpinners()
    {
        m_numberDummySpinners = 0;

        for (int i = 0; i < m_spinnerObjects.Count; i++)
        {
            if (m_spinnerObjects[i].IsDummy)
                m_numberDummySpinners++;
        }
    }


    // Set a specific index to the middle position
    public void SetToPosition(bool zUpList, int zPos)
    {
        // Stays 0 if no item sits on the focus marker.
        int ind = 0;
        // First find out where we are now
        for (int j = 0; j < m_spinnerObjects.Count; j++)
        {
            if (m_spinnerObjects[j].MarkerIndex == m_focusMarkerIndex)
            {
                if (m_spinnerObjects[j].ItemID == zPos)
                    return;       // Nothing to do
                else
                {
                    ind = j;        //Remember the starting index
                    break;          // Quit the loop;
                }
            }
        }

        // Need to work out how many times to loop
        int n;
        // n counts steps around a ring of Count items. For up with Count 5, current ItemID 3 and
        // zPos 1, n = 5 − (3 − 1) = 3; with zPos 4, n = 1.
        if (zUpList)
        {
            if (zPos < m_spinnerObjects[ind].ItemID)
                n = m_spinnerObjects.Count - (m_spinnerObjects[ind].ItemID - zPos);
            else
                n = zPos - m_spinnerObjects[ind].ItemID;
        }
        else
        {
            // For down with Count 5, current ItemID 1 and zPos 3, n = 5 − (3 − 1) = 3.
            if (zPos > m_spinnerObjects[ind].ItemID)
                n = m_spinnerObjects.Count - (zPos - m_spinnerObjects[ind].ItemID);
            else
                n = m_spinnerObjects[ind].ItemID - zPos;
        }

        // Each pass moves every item one marker with no animation.
        for (int j = 0; j < n; j++)
        {
            for (int i = 0; i < m_spinnerObjects.Count; i++)
                setToNextPosition(zUpList, i);
        }
    }


    // Spin a specific index
    public void SpinToPosition(bool zUpList, int zPos, float zTimeToChange = -1)
    {
        int ind = 0;
        // First find out where we are now
        for (int j = 0; j < m_spinnerObjects.Count; j++)
        {
            if (m_spinnerObjects[j].MarkerIndex == m_focusMarkerIndex)
            {
                if (m_spinnerObjects[j].ItemID == zPos)
                    return;       // Nothing to do
                else
                {
                    ind = j;        //Remember the starting index
                    break;          // Quit the loop;
                }
            }
        }

        // Need to work out how many times to loop
        int n;
        if (zUpList)
        {
            if (zPos < m_spinnerObjects[ind].ItemID)
                n = m_spinnerObjects.Count - (m_spinnerObjects[ind].ItemID - zPos);
            else
                n = zPos - m_spinnerObjects[ind].ItemID;
        }
        else
        {
            if (zPos > m_spinnerObjects[ind].ItemID)
                n = m_spinnerObjects.Count - (zPos - m_spinnerObjects[ind].ItemID);
            else
                n = m_spinnerObjects[ind].ItemID - zPos;
        }

        //Now work out the speed, depending on the total loop duration
        float duration = zTimeToChange == -1 ? m_SpinDuration : zTimeToChange;
        // The total duration is split evenly across the steps; for example, 1.0 s with n = 4 gives
        // 0.25 s per step.
        float time = duration / n;

        // All n × Count coroutines start at once. The per-item IsSpinning flag makes each item
        // take its steps one at a time, and each step reads the MarkerIndex the previous one left.
        for (int j = 0; j < n; j++)
        {
            for (int i = 0; i < m_spinnerObjects.Count; i++)
                StartCoroutine(doSpinToNextPosition(zUpList, i, time));
        }
    }


    //Spin to the up or the down
    public void SpinToNextPosition(bool zUpList, float zTimeToChange = -1)
    {
        // Starts one animated step for every item.
        for (int i = 0; i < m_spinnerObjects.Count; i++)
            StartCoroutine(doSpinToNextPosition(zUpList, i, zTimeToChange == -1 ? m_SpinDuration : zTimeToChange));
    }


    // Not a coroutine, just immediately sets the position, without the effects and animations associated with it
    private void setToNextPosition(bool zUpList, int zSpinnerIndex)
    {
        // Instant version: it computes the same wrapped target as the animated step and places the
        // item directly on it.
        int targetMarkerIndex;

        if (zUpList)
        {
            if (m_spinnerObjects[zSpinnerIndex].MarkerIndex == 0)
                targetMarkerIndex = m_markerPoints.Count - 1;
            else
                targetMarkerIndex = m_spinnerObjects[zSpinnerIndex].MarkerIndex - 1;
        }
        else
        {
            if (m_spinnerObjects[zSpinnerIndex].MarkerIndex == m_markerPoints.Count - 1)
                targetMarkerIndex = 0;
            else
                targetMarkerIndex = m_spinnerObjects[zSpinnerIndex].MarkerIndex + 1;
        }

        Vector3 start = m_spinnerObjects[zSpinnerIndex].SpinnerGO.transform.position;
        Vector3 end = m_markerPoints[targetMarkerIndex].position;

        // Either constraint, or both, can hold the item's current coordinate.
        if (m_constrainHorizontalMovement)
            end.x = start.x;
        if (m_constrainVerticalMovement)
            end.y = start.y;

        m_spinnerObjects[zSpinnerIndex].SpinnerGO.transform.position = end;
        m_spinnerObjects[zSpinnerIndex].MarkerIndex = targetMarkerIndex;
    }


    protected IEnumerator doSpinToNextPosition(bool zUpList, int zSpinnerIndex, float zTimeToChange)
    {
        // Wait for any spin already running on this item
        while (m_spinnerObjects[zSpinnerIndex].IsSpinning)
        {
            yield return null;
        }

        // Claims the item; any other coroutine queued for it keeps waiting until this one clears
        // the flag.
        m_spinnerObjects[zSpinnerIndex].IsSpinning = true;

        m_numberItemsSpinning++;

        int targetMarkerIndex;
        Vector3 targetPos;

        // First Move the dummy positions before animating

        if (zUpList)
        {
            // A wrapping item does not cross the whole ring. It glides one marker spacing beyond
            // marker 0 and is snapped to the last marker at the end. With markers at y 0, 1, 2, 3,
            // it glides to y −1 and then lands at y 3. This needs at least two markers.
            if (m_spinnerObjects[zSpinnerIndex].MarkerIndex == 0)
            {
                targetMarkerIndex = m_markerPoints.Count - 1;

                Vector3 markerDiff = m_markerPoints[1].position - m_markerPoints[0].position;
                targetPos = m_spinnerObjects[zSpinnerIndex].SpinnerGO.transform.position - markerDiff;
            }
            else
            {
                targetMarkerIndex = m_spinnerObjects[zSpinnerIndex].MarkerIndex - 1;
                targetPos = m_markerPoints[targetMarkerIndex].position;
            }
        }
        else
        {
            if (m_spinnerObjects[zSpinnerIndex].MarkerIndex == m_markerPoints.Count - 1)
            {
                targetMarkerIndex = 0;

                // Mirror of the up case: the item glides one last-marker spacing past the end,
                // then snaps to marker 0.
                Vector3 markerDiff = m_markerPoints[m_markerPoints.Count - 1].position - m_markerPoints[m_markerPoints.Count - 2].position;
                targetPos = m_spinnerObjects[zSpinnerIndex].SpinnerGO.transform.position + markerDiff;
            }
            else
            {
                targetMarkerIndex = m_spinnerObjects[zSpinnerIndex].MarkerIndex + 1;
                targetPos = m_markerPoints[targetMarkerIndex].position;
            }
        }

        Vector3 startPos = m_spinnerObjects[zSpinnerIndex].SpinnerGO.transform.position;

        // During the glide only one constraint is applied, horizontal taking precedence.
        if (m_constrainHorizontalMovement)
            targetPos.x = startPos.x;
        else if (m_constrainVerticalMovement)
            targetPos.y = startPos.y;

        float startTime = Time.realtimeSinceStartup;
        // factor is real elapsed time over zTimeToChange, so the glide ignores Time.timeScale.
        for (float factor = 0; factor < 1; factor = (Time.realtimeSinceStartup - startTime) / zTimeToChange)
        {
            m_spinnerObjects[zSpinnerIndex].SpinnerGO.transform.position = Vector3.Lerp(startPos, targetPos, factor);
            yield return null;
        }

        // Finally make sure we end up on the right marker
        Vector3 finalPos = m_markerPoints[targetMarkerIndex].position;
        // The final snap applies each constraint that is set.
        if (m_constrainHorizontalMovement)
            finalPos.x = startPos.x;
        if (m_constrainVerticalMovement)
            finalPos.y = startPos.y;

        m_spinnerObjects[zSpinnerIndex].SpinnerGO.transform.position = finalPos;
        // The only place an animated step records the item's new marker.
        m_spinnerObjects[zSpinnerIndex].MarkerIndex = targetMarkerIndex;

        // Releases the item, so the next queued step for it can begin.
        m_spinnerObjects[zSpinnerIndex].IsSpinning = false;

        m_numberItemsSpinning--;
    }


    /// <summary>
    /// Per-item state kept by the spinner.
    /// </summary>
    protected class SpinnerObject
    {
        public GameObject SpinnerGO;
        /// <summary>
        /// Index into m_markerPoints of the marker the item sits on.
        /// </summary>
        public int MarkerIndex;
        /// <summary>
        /// Compared with zPos to find the requested item.
        /// </summary>
        public int ItemID;
        public bool IsSpinning;
        /// <summary>
        /// Counted in Awake into m_numberDummySpinners.
        /// </summary>
        public bool IsDummy;
    }
}
