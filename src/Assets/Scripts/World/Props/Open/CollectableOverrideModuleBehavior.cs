/*
 * Collectable item prop using the CollectableOverrideModule prototype id; everything else is
 * inherited.
 */
using UnityEngine;

public class CollectableOverrideModuleBehavior : CollectableItemBehavior
{
    public CollectableOverrideModuleBehavior() : base(PropPrototypeId.CollectableOverrideModule) { }
}
