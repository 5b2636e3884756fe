/*
 * Holds placement data for an object: its display name, the surface type it is placed on, and a
 * placed flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlaceableObject : MonoBehaviour
{
    public string placeableName = "default object";
    public PlacementTargetProvider.PlacementTypes placedOn;

    private List<PlaceableObject> currentlyCollidingWith;
    public bool isPlaced;
}
