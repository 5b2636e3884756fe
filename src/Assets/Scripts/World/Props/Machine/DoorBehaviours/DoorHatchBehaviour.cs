/// <summary>
/// Door bound to the DoorHatch prototype; all other behaviour comes from DoorBehaviour.
/// </summary>
public class DoorHatchBehaviour : DoorBehaviour
{
    public DoorHatchBehaviour() : base(PropPrototypeId.DoorHatch) { }
}
