/*
 * Snaps a hit point to the nearest point on the segment from start to end.
 */
using UnityEngine;

public class PlacementOnLineProvider : PlacementTargetProvider
{
    public Transform start;
    public Transform end;

    public override Vector3 GetPlacementPosition(Vector3 hitPoint)
    {
        Vector3 line = end.position - start.position;
        float t = Vector3.Dot(hitPoint - start.position, line) / Vector3.Dot(line, line);
        // Clamping keeps the result between the endpoints. For example, t = 1.4 becomes 1 and
        // returns end.
        t = Mathf.Clamp01(t);
        return start.position + line * t;
    }
}
