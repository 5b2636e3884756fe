/*
 * Holds a list of Vector3 edges, which starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComplexPolygonMesh
{
    public List<Vector3> edges = new List<Vector3>();
}
