/// <summary>
/// Queued action: PropLogic.tryCollectPart gets the resolved prop and this part index.
/// </summary>
public class CollectPartData
{
    public PropNetworkIdentifier prop;
    public int partIndex;
}
