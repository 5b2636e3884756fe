/// <summary>
/// Vending machine prop whose input slot shows its world data: after the base work, a reset sets
/// the slot's maximum from itemMaker.maxInput and each update sets the shown amount from
/// inputCount.
/// </summary>
public class VendingMachineBehaviour : PropBehaviour
{
    public StackInputSlot inputSlot;

    public VendingMachineBehaviour() : base(PropPrototypeId.VendingMachine) { }

    public override unsafe void resetVisualisation(bool isNewlyCreated)
    {
        base.resetVisualisation(isNewlyCreated);
        inputSlot.SetSlotMaxSize(propHandle.p->data.itemMaker.maxInput);
    }

    public override unsafe void updateVisualisation()
    {
        base.updateVisualisation();
        inputSlot.SetAmount(propHandle.p->data.itemMaker.inputCount);
    }
}
