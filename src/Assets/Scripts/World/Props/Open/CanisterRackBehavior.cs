/// <summary>
/// Refreshable loot container fixed to the CanisterRack prototype; it adds no behaviour of its own.
/// </summary>
public class CanisterRackBehavior : RefreshableLootBehavior
{
    public CanisterRackBehavior() : base(PropPrototypeId.CanisterRack) { }
}
