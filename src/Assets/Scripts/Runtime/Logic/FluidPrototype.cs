/*
 * Holds the colour of one fluid as a Vector3.
 */
using UnityEngine;

public class FluidPrototype
{
    public Vector3 color;
}
