/// <summary>
/// One slot crafter recipe: item in and out with amounts, fluid needed, slot count and craft time.
/// </summary>
public class SlotCrafterRecipe
{
    public InventoryItemPrototypeId inputId;
    public int inputAmount;
    public InventoryItemPrototypeId outputId;
    public int outputAmount;
    public FluidPrototypeId requiredFluid;
    public int slotsAvailable;
    public int craftTime;
}
