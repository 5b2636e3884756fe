/*
 * Binds the OxyRack prototype to the refreshable loot behaviour unchanged.
 */
using UnityEngine;

public class OxyRackBehavior : RefreshableLootBehavior
{
    public OxyRackBehavior() : base(PropPrototypeId.OxyRack)
    {
    }
}
