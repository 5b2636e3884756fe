/// <summary>
/// Queued action moving Obtainium from the inventory into the resolved item maker's input.
/// </summary>
public class InsertMakerInputData
{
    public PropNetworkIdentifier prop;
}
