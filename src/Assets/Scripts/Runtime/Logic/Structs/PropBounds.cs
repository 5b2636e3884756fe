/*
 * Accumulates an axis-aligned box around 3D points: take initial(), then call expand with each
 * vertex.
 */
using UnityEngine;

public struct PropBounds{
	public float yMin;
	public float yMax;
	public float xMin;
	public float xMax;
	public float zMin;
	public float zMax;

	/// <summary>
	/// Inverted extremes make the first expand set each min and max to that vertex; if nothing is
	/// expanded, every min stays above its max.
	/// </summary>
	public static PropBounds initial(){
		return new PropBounds{
			xMin = float.MaxValue,
			xMax = float.MinValue,
			yMin = float.MaxValue,
			yMax = float.MinValue,
			zMin = float.MaxValue,
			zMax = float.MinValue
		};
	}

	public void expand(Vector3 vertex){
		xMin = Mathf.Min(xMin, vertex.x);
		xMax = Mathf.Max(xMax, vertex.x);

		yMin = Mathf.Min(yMin, vertex.y);
		yMax = Mathf.Max(yMax, vertex.y);

		zMin = Mathf.Min(zMin, vertex.z);
		zMax = Mathf.Max(zMax, vertex.z);
	}
}
