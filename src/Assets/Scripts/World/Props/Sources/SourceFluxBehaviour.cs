/// <summary>
/// Multi-source behaviour bound to the Flux Source prototype.
/// </summary>
public class SourceFluxBehaviour : MultiSourceBehaviour
{
    public SourceFluxBehaviour() : base(PropPrototypeId.SourceFlux) { }
}
