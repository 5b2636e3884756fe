public class SourceMultiBehaviour : MultiSourceBehaviour
{
    public SourceMultiBehaviour() : base(PropPrototypeId.SourceMulti) { }
}
