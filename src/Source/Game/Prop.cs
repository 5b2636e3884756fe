/// <summary>
/// Pool-allocated world object with a prototype, a transform, up to eight packed node handles, 64
/// upgrade flags and the data of every prop kind. getHandleToSelf rebuilds a handle from the slab
/// header. That handle matches the one the pool gave out only while the slot's generation is
/// unchanged. Adding a ninth node, or reading a node index outside 0..nodeCount-1, throws through
/// ReleaseAssert.
/// </summary>
public unsafe struct Prop
{
    public const int MAX_NODES = 8;

    public SlabHeader slabHeader;
    public PropPrototypeId prototypeId;
    public Vec3f position;
    public Vec3f eulerRotation;
    public int nodeCount;
    fixed long nodes[MAX_NODES];
    ulong upgraded;
    public PropData data;

    public PropHandle getHandleToSelf()
    {
        return new PropHandle { real = new RawHandle { v = slabHeader.index, generation = slabHeader.generation } };
    }

    public void addNode(NodeHandle node)
    {
        SUtil.ReleaseAssert(nodeCount < MAX_NODES, "too many nodes on a prop");
        nodes[nodeCount++] = SUtil.pack(node.real);
    }

    public NodeHandle getNode(int index = 0)
    {
        SUtil.ReleaseAssert(index >= 0 && index < nodeCount, "node index out of range");
        return new NodeHandle { real = SUtil.unpack(nodes[index]) };
    }

    public bool getUpgraded(int index) => SUtil.getBit(upgraded, index);
    public void setUpgraded(int index, bool value) => upgraded = SUtil.setBit(upgraded, index, value);
}
