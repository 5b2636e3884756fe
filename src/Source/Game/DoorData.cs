/// <summary>
/// Door fields of PropData: a ResearchId named accessLevel and an integer sector index.
/// </summary>
public struct DoorData
{
    public ResearchId accessLevel;
    public int sectorIndex;
}
