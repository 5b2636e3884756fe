/*
 * Collectable item prop using the CollectableComponent prototype id; everything else is inherited.
 */
using UnityEngine;

public class CollectableComponentBehavior : CollectableItemBehavior
{
    public CollectableComponentBehavior() : base(PropPrototypeId.CollectableComponent) { }
}
