/// <summary>
/// Refreshable loot prop bound to the ToolRack prototype id.
/// </summary>
public class ToolRackBehavior : RefreshableLootBehavior
{
    public ToolRackBehavior() : base(PropPrototypeId.ToolRack) { }
}
