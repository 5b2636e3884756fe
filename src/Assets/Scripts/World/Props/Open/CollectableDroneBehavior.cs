/// <summary>
/// Multi-part collectable fixed to the CollectableDrone prototype; everything else is inherited.
/// </summary>
public class CollectableDroneBehavior : MultiPartCollectable
{
    public CollectableDroneBehavior() : base(PropPrototypeId.CollectableDrone) { }
}
