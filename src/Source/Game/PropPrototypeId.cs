/// <summary>
/// Every kind of prop; None is zero, the default. Several names also appear in
/// InventoryItemPrototypeId, but the two enums number them differently: Reducer is 6 here and 12
/// there. A cast between them therefore does not keep the name.
/// </summary>
public enum PropPrototypeId
{
    None,
    SourceFlux, SourceSmall, SourceSpark, SourceMulti, SourceMultiOperations,
    Reducer, Refinery, Loom, Cauldron, Congealer, FoamGen, BioVat, NanitePress,
    Fabricator, Consolidator, EndGoalSink, ResearchNode, PipePuzzle,
    IntermediatePipeSphere, PipePassThrough,
    LifeSupport, MachineMaker, SubstrateMaker, VendingMachine, Platform,
    ToolRack, OverheadLocker, OxyRack, LootablePanel, CanisterRack,
    Locker, BoxCrate, JunkObject, BrokenPipe, PlaceableLamp,
    DoorGarageItem, DoorHatch, DoorMaint, DoorSingleGlass, DoorSingleItem,
    CollectableGeneric, CollectableComponent, CollectableGreenSlate, CollectableHackSpike, CollectableOverrideModule,
    CollectablePlasmaCell, CollectablePowerCell, CollectableStruct, CollectableRifle, CollectableCarbine, CollectableDrone,
}
