/*
 * Holds fixed tuning values and lookup tables read by the game logic: goal and research costs,
 * per-fluid goal values, pipe radii, fabricator recipes and the parts of multi-part collectables.
 */
using System.Collections.Generic;
using static InventoryItemPrototypeId;

public static class Constants
{
    public const long machineMakerGoalJuiceNeeded = 6000;

    // Research points needed for each substrate, ascending.
    public static long[] substrateCosts = { 100, 500, 2000, 8000, 30000 };

    // Goal juice per second of a satisfied goal sink node, by its fluid.
    public static Dictionary<FluidPrototypeId, int> goalSinkNodeValues = new Dictionary<FluidPrototypeId, int>
    {
        { FluidPrototypeId.Matter, 1000 },
        { FluidPrototypeId.Spark, 2000 },
    };

    /// <summary>
    /// Only PipeType.Standard has a radius; indexing with any other type throws
    /// KeyNotFoundException.
    /// </summary>
    public static Dictionary<PipeType, float> pipeTypeRadii = new Dictionary<PipeType, float>
    {
        { PipeType.Standard, 0.25f },
    };

    /// <summary>
    /// Keyed by the item each recipe outputs, so a lookup finds the recipe that makes a given item.
    /// </summary>
    public static LookupTable<InventoryItemPrototypeId, SlotCrafterRecipe> fabricatorRecipes = new LookupTable<InventoryItemPrototypeId, SlotCrafterRecipe>
    {
        { HackSpike, new SlotCrafterRecipe { inputId = Component, inputAmount = 2, outputId = HackSpike, outputAmount = 1, requiredFluid = FluidPrototypeId.Spark, slotsAvailable = 3, craftTime = 600 } },
        { Socket, new SlotCrafterRecipe { inputId = Struct, inputAmount = 2, outputId = Socket, outputAmount = 1, requiredFluid = FluidPrototypeId.Matter, slotsAvailable = 3, craftTime = 900 } },
    };

    /// <summary>
    /// Builds one part entry; most parts below pass None as the needed item, while the drone core
    /// needs a HackSpike and the small-source casing a DisintegratorCharge.
    /// </summary>
    static MultiPartCollectableData part(string name, ResearchId research, InventoryItemPrototypeId needed, InventoryItemPrototypeId obtained, int amount) =>
        new MultiPartCollectableData { name = name, requiredResearchId = research, neededItem = needed, obtainedItem = obtained, obtainedAmount = amount };

    // The removable parts of each multi-part prop, by part index.
    public static Dictionary<PropPrototypeId, MultiPartCollectableData[]> multiPartCollectableMap = new Dictionary<PropPrototypeId, MultiPartCollectableData[]>
    {
        { PropPrototypeId.CollectableRifle, new[] { part("stock", ResearchId.Base, None, Struct, 2), part("scope", ResearchId.Base, None, Component, 2), part("power cell", ResearchId.Base, None, PowerCell, 1) } },
        { PropPrototypeId.CollectableCarbine, new[] { part("frame", ResearchId.Base, None, Struct, 2), part("magazine", ResearchId.Base, None, Component, 1) } },
        { PropPrototypeId.CollectableDrone, new[] { part("chassis", ResearchId.Base, None, Struct, 3), part("core", ResearchId.Pipes, HackSpike, OverrideModule, 1) } },
        { PropPrototypeId.SourceSmall, new[] { part("casing", ResearchId.Base, DisintegratorCharge, Obtainium, 20) } },
    };
}
