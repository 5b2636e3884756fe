/*
 * A collectable tied to the CollectableCarbine prototype, with all of its behaviour inherited from
 * MultiPartCollectable.
 */
using Unity.VisualScripting;
using UnityEngine;

public class CollectableCarbineBehaviour : MultiPartCollectable
{
    public CollectableCarbineBehaviour() : base(PropPrototypeId.CollectableCarbine) { }
}
