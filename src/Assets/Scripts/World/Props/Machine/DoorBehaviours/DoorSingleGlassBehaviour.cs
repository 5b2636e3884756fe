/// <summary>
/// Door bound to the DoorSingleGlass prototype; all other behaviour comes from DoorBehaviour.
/// </summary>
public class DoorSingleGlassBehaviour : DoorBehaviour
{
    public DoorSingleGlassBehaviour() : base(PropPrototypeId.DoorSingleGlass) { }
}
