/// <summary>
/// Openable container fixed to the BoxCrate prototype; it adds no behaviour of its own.
/// </summary>
public class BoxCrateBehavior : OpenableBehavior
{
    public BoxCrateBehavior() : base(PropPrototypeId.BoxCrate) { }
}
