/*
 * Handle to a ConnectionPoint, resolved by p through the shared SystemHolder world.
 */
using System;

public unsafe struct ConnectionPointHandle : IEquatable<ConnectionPointHandle>
{
    public RawHandle real;

    public static ConnectionPointHandle Null => default;
    public ConnectionPoint* p => SystemHolder.instance.world.get(this);

    /// <summary>
    /// Comparing with null is true only for a handle whose slab index is 0, such as the default
    /// Null; any other comparison checks the whole RawHandle.
    /// </summary>
    public static bool operator ==(ConnectionPointHandle a, ConnectionPointHandle? b) => b.HasValue ? a.real.Equals(b.Value.real) : a.real.v == 0;
    public static bool operator !=(ConnectionPointHandle a, ConnectionPointHandle? b) => !(a == b);
    public bool Equals(ConnectionPointHandle other) => real.Equals(other.real);
    public override bool Equals(object obj) => obj is ConnectionPointHandle other && Equals(other);
    public override int GetHashCode() => real.GetHashCode();
}
