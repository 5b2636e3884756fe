/*
 * Ties the LifeSupport prototype to PropBehaviour with no added behaviour.
 */
using DG.Tweening;
using UnityEngine;

public class LifeSupportBehaviour : PropBehaviour
{
    public LifeSupportBehaviour() : base(PropPrototypeId.LifeSupport)
    {
        
    }
}
