/// <summary>One removable part of a multi-part prop.</summary>
public class MultiPartCollectableData
{
    public string name;
    public ResearchId requiredResearchId;
    public InventoryItemPrototypeId neededItem;
    public InventoryItemPrototypeId obtainedItem;
    public int obtainedAmount;
}
