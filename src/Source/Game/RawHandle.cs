using System;

// Slot number (1-based, 0 = Null) and the slot's generation when the handle was made.
public struct RawHandle : IEquatable<RawHandle>
{
    public int v;
    public uint generation;

    public bool Equals(RawHandle other) => v == other.v && generation == other.generation;
    public override bool Equals(object obj) => obj is RawHandle other && Equals(other);
    public override int GetHashCode() => HashCode.Combine(v, generation);
}
