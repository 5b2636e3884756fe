/// <summary>
/// Queued action: the resolved prop is collected through PropLogic, then removed with its nodes.
/// </summary>
public class CollectCollectableData
{
    public PropNetworkIdentifier prop;
}
