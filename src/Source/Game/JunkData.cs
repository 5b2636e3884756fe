/// <summary>
/// Junk prop fields: a needed item, a given item and a mesh index.
/// </summary>
public struct JunkData
{
    public InventoryItemPrototypeId neededItem;
    public InventoryItemPrototypeId givenItem;
    public int meshIndex;
}
