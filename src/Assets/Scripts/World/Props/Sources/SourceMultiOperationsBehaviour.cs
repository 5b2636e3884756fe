public class SourceMultiOperationsBehaviour : MultiSourceBehaviour
{
    public SourceMultiOperationsBehaviour() : base(PropPrototypeId.SourceMultiOperations) { }
}
