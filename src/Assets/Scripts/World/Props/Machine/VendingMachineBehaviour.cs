public class VendingMachineBehaviour : PropBehaviour
{
    public VendingMachineBehaviour() : base(PropPrototypeId.VendingMachine) { }
}
