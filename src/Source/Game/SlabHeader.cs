/// <summary>First field of every slab element: whether the slot is in use, its 1-based index (0 is the Null handle) and its generation.</summary>
public struct SlabHeader
{
    public bool allocated;
    public int index;
    public uint generation;
}
