/*
 * Collectable item prop using the CollectableHackSpike prototype id; everything else is inherited.
 */
using UnityEngine;

public class CollectableHackSpikeBehavior : CollectableItemBehavior
{
    public CollectableHackSpikeBehavior() : base(PropPrototypeId.CollectableHackSpike) { }
}
