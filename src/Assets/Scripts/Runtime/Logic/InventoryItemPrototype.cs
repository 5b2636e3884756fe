/// <summary>
/// One inventory item: name, recipe, stack modifier and placed building.
/// </summary>
public class InventoryItemPrototype
{
    public string name;
    public InventoryItemRecipe recipe;
    public int stackMod = 1;
    public PropPrototypeId placedBuildingId;
}
