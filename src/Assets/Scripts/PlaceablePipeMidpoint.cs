/*
 * Pipe midpoint placeable that holds its two end connection points and returns the colliders
 * overlapping its sphere collider.
 */
using UnityEngine;

public class PlaceablePipeMidpoint : PlaceableNodeBody
{
    public ConnectionPointBody start;
    public ConnectionPointBody end;

    public Collider[] GetColliding()
    {
        SphereCollider collider = GetComponent<SphereCollider>();
        return Physics.OverlapSphere(collider.transform.TransformPoint(collider.center), collider.radius);
    }
}
