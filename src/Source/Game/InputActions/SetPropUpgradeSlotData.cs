/// <summary>
/// Queued action: PropLogic.trySetUpgradeSlot gets the resolved prop, slot index and upgraded flag.
/// </summary>
public class SetPropUpgradeSlotData
{
    public PropNetworkIdentifier prop;
    public int index;
    public bool upgraded;
}
