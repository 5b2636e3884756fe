/*
 * Marks an object as a place where pipes, buildings or both may be put, with overridable position
 * and normal lookups.
 */
using System;
using UnityEngine;

public class PlacementTargetProvider : MonoBehaviour
{
    [Flags]
    public enum PlacementTypes { None = 0, Pipes = 1, Buildings = 2 }
    public PlacementTypes AllowedPlacementTypes;

    void Awake()
    {

    }

    public virtual Vector3 GetPlacementPosition(Vector3 hitPoint)
    {
        return hitPoint;
    }

    public virtual Vector3 GetPlacementNormal(Vector3 hitPoint)
    {
        return hitPoint;
    }

    /// <summary>
    /// Pipes | Buildings with Pipes needed gives true; None on either side gives false.
    /// </summary>
    public bool CanNeededBePlacedHere(PlacementTypes needed)
    {
        return (AllowedPlacementTypes & needed) != 0;
    }
}
