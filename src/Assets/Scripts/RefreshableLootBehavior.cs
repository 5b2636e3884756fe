/// <summary>
/// Base for props that hold a refreshable stock. On reset it sets the output slot's maximum from
/// the prop's refreshable maxAmount, and on each visual update it shows the storedAmount. Without
/// an output slot, only the base behaviour runs.
/// </summary>
public abstract class RefreshableLootBehavior : PropBehaviour
{
    public InventoryItemPrototypeId editorOnly_givenItem = InventoryItemPrototypeId.Obtainium;
    public int editorOnly_maxAmount = 3;
    public int editorOnly_amountPerPull = 1;
    public StackOutputSlot outputSlot;

    protected RefreshableLootBehavior(PropPrototypeId id) : base(id)
    {
    }

    public override unsafe void resetVisualisation(bool isNewlyCreated)
    {
        base.resetVisualisation(isNewlyCreated);
        if (outputSlot != null)
        {
            outputSlot.SetSlotMaxSize(propHandle.p->data.refreshable.maxAmount);
        }
    }

    public override unsafe void updateVisualisation()
    {
        base.updateVisualisation();
        if (outputSlot != null)
        {
            outputSlot.SetAmount(propHandle.p->data.refreshable.storedAmount);
        }
    }
}
