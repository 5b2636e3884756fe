/// <summary>
/// Queued action: becomes a new prop if held Obtainium covers its craft cost.
/// </summary>
public class PlacePropData
{
    public PropPrototypeId prototypeId;
    public Vec3f position;
    public Vec3f eulerRotation;
}
