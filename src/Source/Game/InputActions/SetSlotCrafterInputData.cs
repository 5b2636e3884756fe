/// <summary>
/// Queued action: PropLogic.trySetSlotCrafterInput gets the resolved prop, slot index and value.
/// </summary>
public class SetSlotCrafterInputData
{
    public PropNetworkIdentifier prop;
    public int slotIndex;
    public bool value;
}
