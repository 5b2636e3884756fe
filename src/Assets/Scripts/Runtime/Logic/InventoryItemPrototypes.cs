/*
 * Registers every inventory item once, in the constructor of a single shared instance, and looks
 * items up by id. Each add call builds the item and its recipe from a cost plus an optional
 * research, stack modifier and building. The tooltip method reads an item back to fill a
 * TooltipElement, naming Obtainium as the currency.
 */
using System.Collections.Generic;
using static InventoryItemPrototypeId;

public class InventoryItemPrototypes
{
    public static readonly InventoryItemPrototypes instance = new InventoryItemPrototypes();

    readonly Dictionary<InventoryItemPrototypeId, InventoryItemPrototype> items = new Dictionary<InventoryItemPrototypeId, InventoryItemPrototype>();

    /// <summary>
    /// A positional argument after the cost fills research, so Socket requires ResearchId.Pipes;
    /// the others use named arguments or take defaults.
    /// </summary>
    InventoryItemPrototypes()
    {
        add(Obtainium, "Obtainium", 1, stackMod: 10);
        add(DisintegratorCharge, "Disintegrator Charge", 10);
        add(HackSpike, "Hack Spike", 20);
        add(Socket, "Socket", 15, ResearchId.Pipes);
        add(LightUnit, "Light Unit", 5);
        add(GreenSlate, "Green Slate", 10);
        add(Component, "Component", 5);
        add(OverrideModule, "Override Module", 30);
        add(PlasmaCell, "Plasma Cell", 10);
        add(PowerCell, "Power Cell", 10);
        add(Struct, "Struct", 5);
        add(Reducer, "Reducer", 40, building: PropPrototypeId.Reducer);
        add(Refinery, "Refinery", 40, building: PropPrototypeId.Refinery);
        add(Loom, "Loom", 60, ResearchId.Pipes, building: PropPrototypeId.Loom);
        add(Cauldron, "Cauldron", 60, ResearchId.Pipes, building: PropPrototypeId.Cauldron);
        add(Congealer, "Congealer", 60, ResearchId.Pipes, building: PropPrototypeId.Congealer);
        add(FoamGen, "Foam Generator", 80, ResearchId.FixFoamHarvesting, building: PropPrototypeId.FoamGen);
        add(BioVat, "Bio Vat", 80, ResearchId.Pipes, building: PropPrototypeId.BioVat);
        add(NanitePress, "Nanite Press", 80, ResearchId.Pipes, building: PropPrototypeId.NanitePress);
        add(Fabricator, "Fabricator", 50, building: PropPrototypeId.Fabricator);
        add(Consolidator, "Consolidator", 50, building: PropPrototypeId.Consolidator);
        add(EndGoalSink, "End Goal Sink", 30, building: PropPrototypeId.EndGoalSink);
    }

    /// <summary>
    /// Defaults give ResearchId.Base, a stack modifier of 1 and no building; a repeated id
    /// overwrites the earlier entry.
    /// </summary>
    void add(InventoryItemPrototypeId id, string name, int cost, ResearchId research = ResearchId.Base, int stackMod = 1, PropPrototypeId building = PropPrototypeId.None)
    {
        items[id] = new InventoryItemPrototype { name = name, recipe = new InventoryItemRecipe { cost = cost, requiredResearch = research }, stackMod = stackMod, placedBuildingId = building };
    }

    /// <summary>
    /// Unlike FluidPrototypes, an unknown id gives null instead of throwing.
    /// </summary>
    public InventoryItemPrototype this[InventoryItemPrototypeId id] => items.TryGetValue(id, out InventoryItemPrototype item) ? item : null;

    /// <summary>
    /// Adds a large heading, then only the lines whose flag is set; the building line also needs
    /// the item to place a building, so Struct shows none.
    /// </summary>
    public void addItemTooltip(TooltipElement root, InventoryItemPrototypeId id, bool showCost = false, bool showResearch = false, bool showBuilding = false)
    {
        var item = this[id];
        root.addText("heading", item.name, "hudtext-large");
        // The currency name comes from Obtainium's own item entry.
        if (showCost) root.addText("cost", "Cost: " + item.recipe.cost + " " + this[Obtainium].name);
        if (showResearch) root.addText("research", "Requires research " + item.recipe.requiredResearch);
        if (showBuilding && item.placedBuildingId != PropPrototypeId.None) root.addText("building", "Builds " + PropPrototypes.instance[item.placedBuildingId].name);
    }
}
