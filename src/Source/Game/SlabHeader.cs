/// <summary>
/// Header each pooled struct starts with: in-use flag, 1-based slot, and a generation bumped on
/// each free.
/// </summary>
public struct SlabHeader
{
    public bool allocated;
    public int index;
    public uint generation;
}
