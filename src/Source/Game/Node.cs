/// <summary>
/// Pool-allocated graph node owned by a prop. It holds up to eight connection-point handles, packed
/// into longs by SUtil.pack, because a fixed buffer only takes primitive types. Points are added in
/// order and read back by index, and an add past eight or a read out of range throws through
/// ReleaseAssert. A node counts as intermediate when its first point has the IntermediateConnection
/// type.
/// </summary>
public unsafe struct Node
{
    public const int MAX_CONNECTION_POINTS = 8;

    public SlabHeader slabHeader;
    public PropHandle owner;
    public int indexInOwner;
    public bool satisfied;
    public int connectionPointCount;
    fixed long connectionPoints[MAX_CONNECTION_POINTS];

    public void addConnectionPoint(ConnectionPointHandle handle)
    {
        SUtil.ReleaseAssert(connectionPointCount < MAX_CONNECTION_POINTS, "too many connection points on a node");
        connectionPoints[connectionPointCount++] = SUtil.pack(handle.real);
    }

    public ConnectionPointHandle getConnectionPoint(int index)
    {
        SUtil.ReleaseAssert(index >= 0 && index < connectionPointCount, "connection point index out of range");
        return new ConnectionPointHandle { real = SUtil.unpack(connectionPoints[index]) };
    }

    public bool isIntermediateNode(World world)
    {
        return connectionPointCount > 0 && world.get(getConnectionPoint(0))->connectionType == ConnectionPointType.IntermediateConnection;
    }
}
