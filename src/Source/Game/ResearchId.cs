/// <summary>
/// Research topics; each value is its bit index in ResearchData.
/// </summary>
public enum ResearchId
{
    Base,
    Pipes,
    FixFoamHarvesting,
}
