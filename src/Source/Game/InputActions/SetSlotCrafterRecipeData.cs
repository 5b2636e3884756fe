/// <summary>
/// Queued action: PropLogic.trySetSlotCrafterRecipe gets the resolved prop and the chosen recipe.
/// </summary>
public class SetSlotCrafterRecipeData
{
    public PropNetworkIdentifier prop;
    public InventoryItemPrototypeId recipe;
}
