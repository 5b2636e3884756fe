/// <summary>
/// Door bound to the DoorSingleItem prototype; all other behaviour comes from DoorBehaviour.
/// </summary>
public class DoorSingleItemBehaviour : DoorBehaviour
{
    public DoorSingleItemBehaviour() : base(PropPrototypeId.DoorSingleItem) { }
}
