/// <summary>
/// Per-cell flags: visited, and open to the right and bottom.
/// </summary>
public struct Cell
{
    public bool visited;
    public bool openRight;
    public bool openBottom;
}
