/// <summary>
/// Fixed pipe type, direction and fluid of one connection point.
/// </summary>
public class ConnectionPointPrototype
{
    public PipeType pipeType;
    public ConnectionPointType connectionType;
    public FluidPrototypeId staticItemType;
}
