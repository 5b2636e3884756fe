/// <summary>
/// An item's Obtainium cost and the research it requires.
/// </summary>
public class InventoryItemRecipe
{
    public int cost;
    public ResearchId requiredResearch;
}
