/*
 * Collectable item prop using the CollectableStruct prototype id; everything else is inherited.
 */
using UnityEngine;

public class CollectableStructBehavior : CollectableItemBehavior
{
    public CollectableStructBehavior() : base(PropPrototypeId.CollectableStruct) { }
}
