/// <summary>
/// Queued action that InputActionManager passes straight to PropLogic.tryBuyItem with this item.
/// </summary>
public class BuyItemData
{
    public InventoryItemPrototypeId itemToBuy;
}
