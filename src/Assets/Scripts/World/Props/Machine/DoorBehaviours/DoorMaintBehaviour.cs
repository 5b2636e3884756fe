/// <summary>
/// Door bound to the DoorMaint prototype; all other behaviour comes from DoorBehaviour.
/// </summary>
public class DoorMaintBehaviour : DoorBehaviour
{
    public DoorMaintBehaviour() : base(PropPrototypeId.DoorMaint) { }
}
