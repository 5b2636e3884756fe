/*
 * One connection point of a node, stored in a slab, with its fixed and current fluid, flow state
 * and the point it connects to. Its handle to itself is rebuilt from its slab index and
 * generation, setting the fixed fluid marks the world data dirty, and its position is that of the
 * prop owning its node.
 */
using UnityEngine;

public unsafe struct ConnectionPoint
{
    public SlabHeader slabHeader;
    public NodeHandle owner;
    public int indexInOwner;
    public PipeType pipeType;
    public ConnectionPointType connectionType;
    public FluidPrototypeId staticItemType;
    public FluidPrototypeId currentItemType;
    public bool satisfied;
    public bool consuming;
    public short distanceFromProducer;
    public ConnectionPointHandle connectedTo;

    public ConnectionPointHandle getHandleToSelf()
    {
        return new ConnectionPointHandle { real = new RawHandle { v = slabHeader.index, generation = slabHeader.generation } };
    }

    public void setStaticItemType(World world, FluidPrototypeId type)
    {
        staticItemType = type;
        world.data.dirty = true;
    }

    public Vector3 getPosition(World world)
    {
        return world.get(world.get(owner)->owner)->position;
    }
}
