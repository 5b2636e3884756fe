/*
 * Typed handle to a Prop in the World's pool; Equals and GetHashCode compare both slot and
 * generation, so it works as a dictionary key.
 */
using System;

public unsafe struct PropHandle : IEquatable<PropHandle>
{
    public RawHandle real;

    public static PropHandle Null => default;
    public Prop* p => SystemHolder.instance.world.get(this);

    /// <summary>
    /// Comparing with null only tests for slot 0, so a freed prop's stale handle is not == null.
    /// Null is default, slot 0.
    /// </summary>
    public static bool operator ==(PropHandle a, PropHandle? b) => b.HasValue ? a.real.Equals(b.Value.real) : a.real.v == 0;
    public static bool operator !=(PropHandle a, PropHandle? b) => !(a == b);
    public bool Equals(PropHandle other) => real.Equals(other.real);
    public override bool Equals(object obj) => obj is PropHandle other && Equals(other);
    public override int GetHashCode() => real.GetHashCode();
}
