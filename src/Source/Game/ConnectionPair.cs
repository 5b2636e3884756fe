using System;

// Both ends of a pipe give the same pair, upstream end first (lower distanceFromProducer, then lower slot index).
public unsafe struct ConnectionPair : IEquatable<ConnectionPair>
{
    public ConnectionPointHandle a;
    public ConnectionPointHandle b;

    public ConnectionPair(World world, ConnectionPointHandle a, ConnectionPointHandle b)
    {
        var pa = world.get(a);
        var pb = world.get(b);
        bool swap = pa->distanceFromProducer != pb->distanceFromProducer
            ? pa->distanceFromProducer > pb->distanceFromProducer
            : a.real.v > b.real.v;
        this.a = swap ? b : a;
        this.b = swap ? a : b;
    }

    public bool Equals(ConnectionPair other) => a.Equals(other.a) && b.Equals(other.b);
    public override bool Equals(object obj) => obj is ConnectionPair other && Equals(other);
    public override int GetHashCode() => HashCode.Combine(a, b);
}
