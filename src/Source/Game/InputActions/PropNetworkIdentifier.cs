/// <summary>
/// Names a prop by its generation-checked handle; resolve gives null once that prop is freed or its
/// slot is reused.
/// </summary>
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

    public Prop* resolve(World world) => world.tryGet(handle);
}
