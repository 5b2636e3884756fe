/// <summary>
/// Multi-source behaviour bound to the Small Source prototype.
/// </summary>
public class SourceSmallBehaviour : MultiSourceBehaviour
{
    public SourceSmallBehaviour() : base(PropPrototypeId.SourceSmall) { }
}
