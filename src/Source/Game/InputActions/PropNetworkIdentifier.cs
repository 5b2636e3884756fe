/// <summary>A reference to a prop that an input action carries to the tick that applies it.</summary>
public unsafe struct PropNetworkIdentifier
{
    public PropHandle handle;

    public PropNetworkIdentifier(Prop* prop)
    {
        handle = prop->getHandleToSelf();
    }

    public PropNetworkIdentifier(PropBehaviour behaviour)
    {
        handle = behaviour.propHandle;
    }

    /// <summary>The prop, or null once it has left the world.</summary>
    public Prop* resolve(World world) => world.tryGet(handle);
}
