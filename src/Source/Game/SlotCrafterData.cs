/// <summary>
/// Slot crafter state: a recipe, a slot count, the next make tick, and per-slot input and output
/// flags packed into 64 bits each, so slot indices must be 0..63.
/// </summary>
public struct SlotCrafterData
{
    public InventoryItemPrototypeId recipe;
    public int slotCount;
    public ulong nextMakeTick;
    ulong inputs;
    ulong outputs;

    public bool getInput(int slot) => SUtil.getBit(inputs, slot);
    public void setInput(int slot, bool value) => inputs = SUtil.setBit(inputs, slot, value);
    public bool getOutput(int slot) => SUtil.getBit(outputs, slot);
    public void setOutput(int slot, bool value) => outputs = SUtil.setBit(outputs, slot, value);
}
