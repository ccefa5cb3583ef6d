/*
 * Evaluates a Catmull-Rom spline through 2D control points laid on the world XZ plane with height
 * 0. A global parameter t selects segment floor(t) and a local position t minus floor(t). Each
 * segment blends four consecutive points and runs between the middle two. In the editor,
 * OnDrawGizmos rebuilds controlPoints from the go_controlPoints transforms when there are at least
 * four, then draws the curve and the points.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatmullRomSpline : MonoBehaviour
{
    public List<GameObject> go_controlPoints;
    public List<Vector2> controlPoints;

    /// <summary>
    /// n control points give n - 3 segments, so t runs from 0 to n - 3; six points give a maximum t
    /// of 3.
    /// </summary>
    public float GetMaxT()
    {
        return controlPoints.Count - 3;
    }

    public Vector3 GetPoint(float t)
    {
        int floorVal = Mathf.FloorToInt(t);

        // A whole-number t above 0 is evaluated as local 1.0 of the previous segment, so t equal
        // to GetMaxT() stays in range. With six points, t = 3 uses segment 2 at local 1 instead of
        // segment 3, which would need index 6.
        if (t - floorVal == 0 && floorVal > 0)
        {
            return GetPoint(1.0f, floorVal - 1);
        }
        
        return GetPoint(t - floorVal, floorVal);
    }

    public Vector3 GetPoint(float t, int segment)
    {
        // Cubic Catmull-Rom blend of points segment to segment + 3. Local t 0 gives point segment
        // + 1, and t 1 gives point segment + 2, because the coefficients of the other points
        // cancel.
        float x = 0.5f * ((2.0f * controlPoints[segment + 1].x) +
                     (-controlPoints[segment].x + controlPoints[segment + 2].x) * t +
                     (2.0f * controlPoints[segment].x - 5.0f * controlPoints[segment + 1].x + 4.0f * controlPoints[segment + 2].x - controlPoints[segment + 3].x) * (t * t) +
                      (-controlPoints[segment].x + 3.0f * controlPoints[segment + 1].x - 3.0f * controlPoints[segment + 2].x + controlPoints[segment + 3].x) * (t * t * t));

        // The control point's y component becomes world z.
        float z = 0.5f * ((2.0f * controlPoints[segment + 1].y) +
                     (-controlPoints[segment].y + controlPoints[segment + 2].y) * t +
                     (2.0f * controlPoints[segment].y - 5.0f * controlPoints[segment + 1].y + 4.0f * controlPoints[segment + 2].y - controlPoints[segment + 3].y) * (t * t) +
                      (-controlPoints[segment].y + 3.0f * controlPoints[segment + 1].y - 3.0f * controlPoints[segment + 2].y + controlPoints[segment + 3].y) * (t * t * t));

        return new Vector3(x, 0, z);
    }

    private void OnDrawGizmos()
    {
        if (go_controlPoints.Count >= 4)
        {
            controlPoints = new List<Vector2>();

            for (int i = 0; i < go_controlPoints.Count; i++)
            {
                // Only world x and z are kept; object height is dropped.
                controlPoints.Add(new Vector2(go_controlPoints[i].transform.position.x, go_controlPoints[i].transform.position.z));
            }
        }

        if (controlPoints.Count < 4)
        {
            return;
        }

        Gizmos.color = Color.green;
        Vector3 pStart, pEnd;
        int splineQuality = 50;

        // Each segment is drawn as 50 straight lines across local t from 0 to 1.
        for (int j = 0; j < controlPoints.Count - 3; j++)
        {
            for (float i = 0.0f; i < splineQuality; i++)
            {
                pStart = GetPoint(i / splineQuality, j);
                pEnd = GetPoint((i + 1.0f) / splineQuality, j);
                Gizmos.DrawLine(pStart, pEnd);
            }
        }

        for (int i = 0; i < controlPoints.Count; i++)
        {
            Gizmos.DrawSphere(controlPoints[i], 0.05f);
        }
    }
}
