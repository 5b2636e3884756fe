/// <summary>
/// Queued action advancing the static item type of the goal sink's first connection point.
/// </summary>
public class CycleGoalSinkInputData
{
    public PropNetworkIdentifier goalSink;
}
