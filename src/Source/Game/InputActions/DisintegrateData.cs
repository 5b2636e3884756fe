/// <summary>
/// Queued action: if PropLogic.tryDisintegrateJunk succeeds, the prop and its nodes are freed.
/// </summary>
public class DisintegrateData
{
    public PropNetworkIdentifier prop;
}
