/*
 * Ties the PipePassThrough prototype to PropBehaviour and exposes its prop handle.
 */
using UnityEngine;

public class PipePassThroughBehaviour : PropBehaviour
{
    public PipePassThroughBehaviour() : base(PropPrototypeId.PipePassThrough)
    {
    }

    public PropHandle GetHandle()
    {
        return propHandle;
    }
}
