/*
 * Queues player actions and applies them to a World in one batch, first in, first out. add can be
 * called at any time, and applyQueued drains the queue. Each action therefore runs once, against
 * the world state left by the actions before it. Buying an item and placing a prop need no target.
 * Every other action names a prop by handle and is dropped quietly when that handle no longer
 * resolves. Removing a prop frees its nodes through NodeLogic before the prop itself is freed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public unsafe class InputActionManager
{
    /// <summary>
    /// Holds instances of any of the action data classes; an object of a type that apply does not
    /// match is dequeued and ignored.
    /// </summary>
    readonly Queue<object> queue = new Queue<object>();

    public void add<T>(T action)
    {
        queue.Enqueue(action);
    }

    /// <summary>
    /// The loop checks Count on every pass, so an action enqueued while draining also runs in this
    /// same call.
    /// </summary>
    public void applyQueued(World world)
    {
        while (queue.Count > 0)
        {
            apply(world, queue.Dequeue());
        }
    }

    static void apply(World world, object action)
    {
        switch (action)
        {
            case BuyItemData a:
                PropLogic.tryBuyItem(world, a.itemToBuy);
                return;
            case PlacePropData a:
                // Placement costs the prototype's craftCost in Obtainium, and with too little
                // nothing is spent or placed. For example, with cost 5 and 3 held it returns at
                // once; with 7 held it places the prop and 2 remain.
                int cost = PropPrototypes.instance[a.prototypeId].craftCost;
                if (world.data.inventory.getCount(InventoryItemPrototypeId.Obtainium) < cost) return;
                world.data.inventory.adjustCount(InventoryItemPrototypeId.Obtainium, -cost);
                // The prototype, position and rotation are written before PropLogic.setupProp
                // runs, so setup receives a prop that already has them.
                var placed = world.get(world.props.allocate());
                placed->prototypeId = a.prototypeId;
                placed->position = a.position;
                placed->eulerRotation = a.eulerRotation;
                PropLogic.setupProp(world, placed);
                return;
        }

        // Every other action is aimed at a prop; it does nothing once the prop has left the world.
        Prop* prop = action switch
        {
            DisintegrateData a => a.prop.resolve(world),
            CollectPartData a => a.prop.resolve(world),
            SetPropUpgradeSlotData a => a.prop.resolve(world),
            BuyMachineData a => a.machineMaker.resolve(world),
            InsertMakerInputData a => a.prop.resolve(world),
            CollectMakerOutputData a => a.prop.resolve(world),
            CollectCollectableData a => a.prop.resolve(world),
            CycleGoalSinkInputData a => a.goalSink.resolve(world),
            SetSlotCrafterRecipeData a => a.prop.resolve(world),
            SetSlotCrafterInputData a => a.prop.resolve(world),
            CollectSlotCrafterOutputData a => a.prop.resolve(world),
            _ => null,
        };
        if (prop == null)
        {
            return;
        }
        switch (action)
        {
            case DisintegrateData:
                // Only a successful disintegration removes the prop; on failure it stays in the
                // world untouched.
                if (PropLogic.tryDisintegrateJunk(world, prop)) removeProp(world, prop);
                break;
            case CollectPartData a:
                PropLogic.tryCollectPart(world, prop, a.partIndex);
                break;
            case SetPropUpgradeSlotData a:
                PropLogic.trySetUpgradeSlot(world, prop, a.index, a.upgraded);
                break;
            case BuyMachineData a:
                PropLogic.tryBuyMachine(world, a.machineToBuy, prop);
                break;
            case InsertMakerInputData:
                // Fills the maker toward maxInput from the Obtainium held, taking no more than
                // either allows. For example, with maxInput 10, inputCount 4 and 3 held, amount is
                // min(6, 3) = 3, leaving inputCount 7 and 0 held.
                int amount = Math.Min(prop->data.itemMaker.maxInput - prop->data.itemMaker.inputCount, world.data.inventory.getCount(InventoryItemPrototypeId.Obtainium));
                prop->data.itemMaker.inputCount += amount;
                world.data.inventory.adjustCount(InventoryItemPrototypeId.Obtainium, -amount);
                break;
            case CollectMakerOutputData:
                PropLogic.tryCollectItems(world, prop);
                break;
            case CollectCollectableData:
                // Unlike the try calls above, the prop is removed whatever CollectCollectable
                // does.
                PropLogic.CollectCollectable(world, prop);
                removeProp(world, prop);
                break;
            case CycleGoalSinkInputData:
                // Uses the first connection point of the sink's first node; getNode and world.get
                // throw if either is missing or stale.
                var point = world.get(world.get(prop->getNode(0))->getConnectionPoint(0));
                // Sorting the keys gives a fixed cycle order. For example, with sorted keys [A, B,
                // C] and current C, IndexOf gives 2 and (2 + 1) % 3 = 0, so the next is A. A type
                // not in the list has IndexOf -1 and moves to the first key.
                var fluids = Constants.goalSinkNodeValues.Keys.OrderBy(f => f).ToList();
                point->setStaticItemType(world, fluids[(fluids.IndexOf(point->staticItemType) + 1) % fluids.Count]);
                break;
            case SetSlotCrafterRecipeData a:
                PropLogic.trySetSlotCrafterRecipe(world, prop, a.recipe);
                break;
            case SetSlotCrafterInputData a:
                PropLogic.trySetSlotCrafterInput(world, prop, a.slotIndex, a.value);
                break;
            case CollectSlotCrafterOutputData a:
                PropLogic.tryCollectSlotCrafterOutput(world, prop, a.slotIndex);
                break;
        }
    }

    /// <summary>
    /// Nodes are removed while the prop still holds their handles. Freeing the prop then zeroes the
    /// whole struct, node list included.
    /// </summary>
    static void removeProp(World world, Prop* prop)
    {
        var handle = prop->getHandleToSelf();
        for (int i = 0; i < prop->nodeCount; i++)
        {
            NodeLogic.removeNode(world, prop->getNode(i));
        }
        world.free(handle);
    }
}
