/// <summary>
/// Queued action: PropLogic.tryCollectSlotCrafterOutput gets the resolved prop and this slot index.
/// </summary>
public class CollectSlotCrafterOutputData
{
    public PropNetworkIdentifier prop;
    public int slotIndex;
}
