/// <summary>
/// Item kinds; NONE and NULL are aliases of None, so all three are the same value, zero.
/// </summary>
public enum InventoryItemPrototypeId
{
    None = 0,
    NONE = None,
    NULL = None,
    Obtainium,
    DisintegratorCharge,
    HackSpike,
    Socket,
    LightUnit,
    GreenSlate,
    Component,
    OverrideModule,
    PlasmaCell,
    PowerCell,
    Struct,
    Reducer, Refinery, Loom, Cauldron, Congealer, FoamGen, BioVat, NanitePress, Fabricator, Consolidator, EndGoalSink,
}
