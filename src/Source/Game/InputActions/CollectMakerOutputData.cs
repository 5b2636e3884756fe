/// <summary>
/// Queued action: InputActionManager resolves the prop and calls PropLogic.tryCollectItems on it.
/// </summary>
public class CollectMakerOutputData
{
    public PropNetworkIdentifier prop;
}
