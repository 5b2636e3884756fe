// Upgrade slot 0 of the prop is its "opened" flag.
public struct RefreshableData
{
    public int storedAmount;
    public int maxAmount;
    public int amountPerPull;
    public InventoryItemPrototypeId givenItem;
    public ulong nextRefreshTick;
    public ulong lastOpened;
}
