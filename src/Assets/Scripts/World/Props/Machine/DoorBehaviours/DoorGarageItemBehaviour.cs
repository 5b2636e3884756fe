/// <summary>
/// Door bound to the DoorGarageItem prototype; all other behaviour comes from DoorBehaviour.
/// </summary>
public class DoorGarageItemBehaviour : DoorBehaviour
{
    public DoorGarageItemBehaviour() : base(PropPrototypeId.DoorGarageItem) { }
}
