/*
 * Ties the Locker prototype to the openable behaviour without changes.
 */
using UnityEngine;

public class LockerBehavior : OpenableBehavior
{
    public LockerBehavior() : base(PropPrototypeId.Locker)
    {
    }
}
