/// <summary>
/// Platform fields: next and previous prop handles, which are Null by default.
/// </summary>
public struct PlatformData
{
    public PropHandle next;
    public PropHandle previous;
}
