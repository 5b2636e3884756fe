/*
 * A collectable tied to the CollectableRifle prototype, with all of its behaviour inherited from
 * MultiPartCollectable.
 */
using Unity.VisualScripting;
using UnityEngine;

public class CollectableRifleBehaviour : MultiPartCollectable
{
    public CollectableRifleBehaviour() : base(PropPrototypeId.CollectableRifle) { }
}
