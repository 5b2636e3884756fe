/*
 * Collectable item prop using the CollectableGreenSlate prototype id; everything else is
 * inherited.
 */
using UnityEngine;

public class CollectableGreenSlateBehavior : CollectableItemBehavior
{
    public CollectableGreenSlateBehavior() : base(PropPrototypeId.CollectableGreenSlate) { }
}
