/// <summary>
/// Multi-source behaviour bound to the Spark Source prototype.
/// </summary>
public class SourceSparkBehaviour : MultiSourceBehaviour
{
    public SourceSparkBehaviour() : base(PropPrototypeId.SourceSpark) { }
}
