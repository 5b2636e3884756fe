/// <summary>
/// Goal progress counters in WorldData; World starts life support points at 2,592,000.
/// </summary>
public struct GoalData
{
    public int substratesClaimed;
    public long researchPointsProduced;
    public double lifeSupportPointsRemaining;
    public int machinesMade;
    public bool debugTechCheat;
    public bool hasEverUnlockedPipes;
}
