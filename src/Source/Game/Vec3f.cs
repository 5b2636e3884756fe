/*
 * A three-float vector that converts implicitly both ways with Unity's Vector3. Equality compares
 * each component exactly, so values that differ only by rounding are unequal. Subtracting with a
 * Vector3 on either side gives a Vector3.
 */
using System;
using UnityEngine;

public struct Vec3f : IEquatable<Vec3f>
{
    public float x, y, z;

    public Vec3f(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static implicit operator Vec3f(Vector3 v) => new Vec3f(v.x, v.y, v.z);
    public static implicit operator Vector3(Vec3f v) => new Vector3(v.x, v.y, v.z);

    public static Vec3f operator -(Vec3f a, Vec3f b) => new Vec3f(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vec3f a, Vector3 b) => (Vector3)a - b;
    public static Vector3 operator -(Vector3 a, Vec3f b) => a - (Vector3)b;

    public static bool operator ==(Vec3f a, Vec3f b) => a.x == b.x && a.y == b.y && a.z == b.z;
    public static bool operator !=(Vec3f a, Vec3f b) => !(a == b);
    public bool Equals(Vec3f other) => this == other;
    public override bool Equals(object obj) => obj is Vec3f other && this == other;
    public override int GetHashCode() => HashCode.Combine(x, y, z);
}
