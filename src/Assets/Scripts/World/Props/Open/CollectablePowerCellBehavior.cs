/*
 * Collectable item prop using the CollectablePowerCell prototype id; everything else is inherited.
 */
using UnityEngine;

public class CollectablePowerCellBehavior : CollectableItemBehavior
{
    public CollectablePowerCellBehavior() : base(PropPrototypeId.CollectablePowerCell) { }
}
