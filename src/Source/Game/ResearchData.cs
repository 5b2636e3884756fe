/// <summary>
/// Unlocked research flags, one bit per ResearchId value; each id must stay below 64.
/// </summary>
public struct ResearchData
{
    ulong unlocked;

    public bool getUnlocked(ResearchId id) => SUtil.getBit(unlocked, (int)id);
    public void setUnlocked(ResearchId id, bool value) => unlocked = SUtil.setBit(unlocked, (int)id, value);
}
