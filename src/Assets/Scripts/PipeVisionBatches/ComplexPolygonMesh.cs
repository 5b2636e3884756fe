using System.Collections.Generic;
using UnityEngine;

/// <summary>A prop's outline for pipe vision: its edges as pairs of points.</summary>
public class ComplexPolygonMesh
{
    public List<Vector3> edges = new List<Vector3>();
}
