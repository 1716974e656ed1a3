/*
 * A placeable whose chosen track spline is looked up by name under the shared micro-game layer.
 * Endline marks the object that configs pick up as their end line.
 */
using UnityEngine;

public class rcPlaceable_Object : rcRTMSplineObject
{
    public enum eTrackSpline
    {
        CentreLine,
        RacingLine,
        LeftEdge,
        RightEdge,
        NONE
    }

    public  enum eType
    {
        NotSet = 0,
        Endline = 1           //used in microgame
    }

    public eType type = eType.NotSet;

    public eTrackSpline trackSpline;

    protected override rcSpline GetSpline()
    {
        // NONE means no spline, so the caller receives null.
        if (trackSpline == eTrackSpline.NONE)
            return null;

        string thisSpline = string.Empty;
        switch (trackSpline)
        {
            case eTrackSpline.CentreLine:
                {
                    thisSpline = "CentreLine";
                    break;
                }
            case eTrackSpline.RacingLine:
                {
                    thisSpline = "RacingLine";
                    break;
                }
            case eTrackSpline.LeftEdge:
                {
                    thisSpline = "LeftEdge";
                    break;
                }
            case eTrackSpline.RightEdge:
                {
                    thisSpline = "RightEdge";
                    break;
                }
        }

        // GameObject.Find sees only active objects; if the layer is missing, reading .transform
        // throws.
        Transform child = GameObject.Find("Layer_MicroGame_COMMON").transform;

        // For example RacingLine resolves the path "TrackSplines/RacingLine".
        return child.Find("TrackSplines/" + thisSpline).GetComponent<rcSpline>();
    }
}
