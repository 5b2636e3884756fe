/// <summary>
/// Item maker state in PropData; InputActionManager fills inputCount up to maxInput.
/// </summary>
public struct ItemMakerData
{
    public int storedCount;
    public int maxStored;
    public int connectionCount;
    public ulong nextMakeTick;
    public int inputCount;
    public int maxInput;
}
