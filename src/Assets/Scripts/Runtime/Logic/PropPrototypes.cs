/*
 * Builds the table of every prop prototype once, in the constructor of a single shared instance.
 * Each add call takes a name, optional description, craft cost, the prop's nodes and its upgrade
 * slots, while the nodes, node, input, output and pipe helpers assemble nodes from connection
 * point prototypes. The indexer loads each prop's prefab from Resources on first use, and the
 * tooltip method reads a prototype back to fill a TooltipElement.
 */
using System.Collections.Generic;
using UnityEngine;
using static FluidPrototypeId;
using static InventoryItemPrototypeId;
using P = PropPrototypeId;

public class PropPrototypes
{
    /// <summary>
    /// Declared before instance because static initializers run in text order; the constructor
    /// reads noNodes, which would still be null otherwise.
    /// </summary>
    static readonly NodePrototype[] noNodes = new NodePrototype[0];
    public static readonly PropPrototypes instance = new PropPrototypes();

    readonly Dictionary<PropPrototypeId, PropPrototype> prototypes = new Dictionary<PropPrototypeId, PropPrototype>();

    PropPrototypes()
    {
        // None is registered too, so indexing with PropPrototypeId.None works.
        add(P.None, "None", null, 0, noNodes);

        // Sources have only outputs; one node can hold several points, as in Spark Source with two
        // Spark outputs.
        add(P.SourceFlux, "Flux Source", "Draws matter out of the flux.", 0, nodes(node(output(Matter))));
        add(P.SourceSmall, "Small Source", "A trickle of matter.", 0, nodes(node(output(Matter))));
        add(P.SourceSpark, "Spark Source", "Each output needs a socket.", 0, nodes(node(output(Spark), output(Spark))));
        add(P.SourceMulti, "Multi Source", "The first output runs; sockets open the others.", 0, nodes(node(output(Matter), output(Spark), output(Matter))), Socket, Socket);
        add(P.SourceMultiOperations, "Operations Source", "Each output needs a socket.", 0, nodes(node(output(Matter), output(Spark))));

        // Machines list inputs before outputs within one node; for each machine here the craft
        // cost matches its item cost in InventoryItemPrototypes, such as 40 for the Reducer.
        add(P.Reducer, "Reducer", "Reduces matter to spark.", 40, nodes(node(input(Matter), output(Spark))));
        add(P.Refinery, "Refinery", "Refines spark into matter.", 40, nodes(node(input(Spark), output(Matter))));
        add(P.Loom, "Loom", "Weaves matter with spark.", 60, nodes(node(input(Matter), input(Spark), output(Matter))));
        add(P.Cauldron, "Cauldron", "Boils matter into spark.", 60, nodes(node(input(Matter), output(Spark))));
        add(P.Congealer, "Congealer", "Sets spark into matter.", 60, nodes(node(input(Spark), output(Matter))));
        add(P.FoamGen, "Foam Generator", "Foams matter.", 80, nodes(node(input(Matter), output(Matter))));
        add(P.BioVat, "Bio Vat", "Grows matter; passes a spark on.", 80, nodes(node(input(Matter), input(Spark), output(Matter), output(Spark))));
        add(P.NanitePress, "Nanite Press", "Presses spark; passes a spark on.", 80, nodes(node(input(Spark), input(Spark), output(Matter), output(Spark))));
        // The Fabricator's one input is typed None rather than a fluid; the fluid a recipe needs
        // is in Constants.fabricatorRecipes.
        add(P.Fabricator, "Fabricator", "Crafts items in its slots while its fluid flows.", 50, nodes(node(input(FluidPrototypeId.None))));
        // Four separate nodes with one Matter input each, rather than one node with four points.
        add(P.Consolidator, "Consolidator", "Each fed port speeds up making Obtainium.", 50, nodes(node(input(Matter)), node(input(Matter)), node(input(Matter)), node(input(Matter))), Socket);
        add(P.EndGoalSink, "End Goal Sink", "Feeds the nearest goal.", 30, nodes(node(input(Matter))), Socket, Socket);
        add(P.ResearchNode, "Research Node", "Unlocks its research while slotted and fed.", 0, nodes(node(input(Matter), output(Spark))), GreenSlate);
        add(P.PipePuzzle, "Pipe Puzzle", null, 0, nodes(node(input(Matter))));
        // Pipe props have a single node of two intermediate points with no staticItemType given.
        add(P.IntermediatePipeSphere, "Pipe Joint", null, 2, nodes(node(pipe(), pipe())));
        add(P.PipePassThrough, "Pipe Pass-Through", null, 0, nodes(node(pipe(), pipe())));

        // Props from here on have no nodes and share the noNodes array.
        add(P.LifeSupport, "Life Support", "Keeps the crew alive.", 0, noNodes);
        add(P.MachineMaker, "Machine Maker", "Builds machines when charged.", 0, noNodes);
        add(P.SubstrateMaker, "Substrate Maker", "Turns effort into research.", 0, noNodes);
        add(P.VendingMachine, "Vending Machine", "Sells items for Obtainium.", 0, noNodes);
        add(P.Platform, "Platform", null, 0, noNodes);

        // These props get one upgrade slot whose item type is None.
        add(P.ToolRack, "Tool Rack", null, 0, noNodes, InventoryItemPrototypeId.None);
        add(P.OverheadLocker, "Overhead Locker", null, 0, noNodes, InventoryItemPrototypeId.None);
        add(P.OxyRack, "Oxygen Rack", null, 0, noNodes, InventoryItemPrototypeId.None);
        add(P.LootablePanel, "Panel", null, 0, noNodes, InventoryItemPrototypeId.None);
        add(P.CanisterRack, "Canister Rack", null, 0, noNodes, InventoryItemPrototypeId.None);
        add(P.Locker, "Locker", null, 0, noNodes, InventoryItemPrototypeId.None);
        add(P.BoxCrate, "Crate", null, 0, noNodes, InventoryItemPrototypeId.None);
        add(P.JunkObject, "Junk", null, 0, noNodes);
        add(P.BrokenPipe, "Broken Pipe", null, 0, noNodes);
        add(P.PlaceableLamp, "Lamp", null, 5, noNodes);

        // The item doors get a HackSpike slot; the other doors get a slot typed None.
        add(P.DoorGarageItem, "Garage Door", null, 0, noNodes, HackSpike);
        add(P.DoorHatch, "Hatch", null, 0, noNodes, InventoryItemPrototypeId.None);
        add(P.DoorMaint, "Maintenance Door", null, 0, noNodes, InventoryItemPrototypeId.None);
        add(P.DoorSingleGlass, "Glass Door", null, 0, noNodes, InventoryItemPrototypeId.None);
        add(P.DoorSingleItem, "Secure Door", null, 0, noNodes, HackSpike);

        add(P.CollectableGeneric, "Item", null, 0, noNodes);
        add(P.CollectableComponent, "Component", null, 0, noNodes);
        add(P.CollectableGreenSlate, "Green Slate", null, 0, noNodes);
        add(P.CollectableHackSpike, "Hack Spike", null, 0, noNodes);
        add(P.CollectableOverrideModule, "Override Module", null, 0, noNodes);
        add(P.CollectablePlasmaCell, "Plasma Cell", null, 0, noNodes);
        add(P.CollectablePowerCell, "Power Cell", null, 0, noNodes);
        add(P.CollectableStruct, "Struct", null, 0, noNodes);
        add(P.CollectableRifle, "Rifle", null, 0, noNodes);
        add(P.CollectableCarbine, "Carbine", null, 0, noNodes);
        add(P.CollectableDrone, "Drone", null, 0, noNodes);
    }

    /// <summary>
    /// Returns its params array as is, so a call reads as a list of nodes.
    /// </summary>
    static NodePrototype[] nodes(params NodePrototype[] n) => n;
    /// <summary>
    /// Copies the points into a new list for each node.
    /// </summary>
    static NodePrototype node(params ConnectionPointPrototype[] points) => new NodePrototype { connections = new List<ConnectionPointPrototype>(points) };
    static ConnectionPointPrototype input(FluidPrototypeId fluid) => new ConnectionPointPrototype { connectionType = ConnectionPointType.Input, staticItemType = fluid };
    static ConnectionPointPrototype output(FluidPrototypeId fluid) => new ConnectionPointPrototype { connectionType = ConnectionPointType.Output, staticItemType = fluid };
    /// <summary>
    /// Intermediate points leave staticItemType at its default.
    /// </summary>
    static ConnectionPointPrototype pipe() => new ConnectionPointPrototype { connectionType = ConnectionPointType.IntermediateConnection };

    /// <summary>
    /// Every prototype gets the same bounds, starting from PropBounds.initial() and expanded by the
    /// corners (-1, 0, -1) and (1, 2, 1); one upgrade slot is added per item passed, and a repeated
    /// id overwrites the earlier prototype.
    /// </summary>
    void add(PropPrototypeId id, string name, string description, int craftCost, NodePrototype[] nodes, params InventoryItemPrototypeId[] upgradeSlots)
    {
        var bounds = PropBounds.initial();
        bounds.expand(new Vector3(-1, 0, -1));
        bounds.expand(new Vector3(1, 2, 1));
        var prototype = new PropPrototype { id = id, name = name, description = description, craftCost = craftCost, bounds = bounds };
        prototype.nodes.AddRange(nodes);
        foreach (var item in upgradeSlots)
        {
            prototype.upgradeSlots.Add(new UpgradeSlotPrototype { itemType = item });
        }
        prototypes[id] = prototype;
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unregistered id. The prefab is loaded from Resources at
    /// "Props/" plus the id's enum name on first access and cached on the prototype; Resources.Load
    /// gives null when no asset exists there, so that path is tried again on every later access.
    /// </summary>
    public PropPrototype this[PropPrototypeId id]
    {
        get
        {
            var prototype = prototypes[id];
            if (prototype.prefab == null)
            {
                prototype.prefab = Resources.Load<PropBehaviour>("Props/" + id);
            }
            return prototype;
        }
    }

    /// <summary>
    /// Uses the cost and research passed in, not the prototype's craftCost; the description line
    /// appears only when a description is set.
    /// </summary>
    public static void AddPropTooltipWithCostAndTech(TooltipElement root, PropPrototypeId id, ResearchId research, int cost)
    {
        var prototype = instance[id];
        root.addText("heading", prototype.name, "hudtext-large");
        if (prototype.description != null) root.addText("description", prototype.description);
        root.addText("cost", "Cost: " + cost + " " + InventoryItemPrototypes.instance[Obtainium].name);
        root.addText("research", "Requires research " + research);
    }
}
