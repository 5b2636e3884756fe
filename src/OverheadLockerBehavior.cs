/*
 * Ties RefreshableLootBehavior to the OverheadLocker prototype id and adds no behaviour of its
 * own.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class OverheadLockerBehavior : RefreshableLootBehavior
{
    public OverheadLockerBehavior() : base(PropPrototypeId.OverheadLocker)
    {
    }
}
