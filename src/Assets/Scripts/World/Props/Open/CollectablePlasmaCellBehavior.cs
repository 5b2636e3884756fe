/*
 * A collectable tied to the CollectablePlasmaCell prototype, with all of its behaviour inherited
 * from CollectableItemBehavior.
 */
using UnityEngine;

public class CollectablePlasmaCellBehavior : CollectableItemBehavior
{
    public CollectablePlasmaCellBehavior() : base(PropPrototypeId.CollectablePlasmaCell) { }
}
