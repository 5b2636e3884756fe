/// <summary>
/// Pool handle for a Node; p resolves it through SystemHolder's world.
/// </summary>
public unsafe struct NodeHandle
{
    public RawHandle real;

    public Node* p => SystemHolder.instance.world.get(this);
}
