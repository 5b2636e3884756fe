/// <summary>
/// One removable part: research and item needed, item and amount obtained.
/// </summary>
public class MultiPartCollectableData
{
    public string name;
    public ResearchId requiredResearchId;
    public InventoryItemPrototypeId neededItem;
    public InventoryItemPrototypeId obtainedItem;
    public int obtainedAmount;
}
