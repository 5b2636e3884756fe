/// <summary>
/// World-wide values held in World.data; inventory is a class, so copies of WorldData share one
/// Inventory.
/// </summary>
public struct WorldData
{
    public bool dirty;
    public ulong currentTick;
    public ResearchData researchData;
    public GoalData goalData;
    public Inventory inventory;
}
