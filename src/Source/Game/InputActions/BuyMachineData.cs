/// <summary>
/// Queued action: the resolved maker prop and machineToBuy go to PropLogic.tryBuyMachine.
/// </summary>
public class BuyMachineData
{
    public PropNetworkIdentifier machineMaker;
    public PropPrototypeId machineToBuy;
}
