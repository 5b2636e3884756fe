/// <summary>A maze cell of LevelGeneratorSystem: the walls to its right and below.</summary>
public struct Cell
{
    public bool visited;
    public bool openRight;
    public bool openBottom;
}
