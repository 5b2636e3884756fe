using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The player's actions, queued where they happen and applied to the world at the start of the next tick.</summary>
public unsafe class InputActionManager
{
    readonly Queue<object> queue = new Queue<object>();

    public void add<T>(T action)
    {
        queue.Enqueue(action);
    }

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
            case DisintegrateData a when a.prop.resolve(world) != null:
                if (PropLogic.tryDisintegrateJunk(world, a.prop.resolve(world))) removeProp(world, a.prop.resolve(world));
                break;
            case CollectPartData a when a.prop.resolve(world) != null:
                PropLogic.tryCollectPart(world, a.prop.resolve(world), a.partIndex);
                break;
            case SetPropUpgradeSlotData a when a.prop.resolve(world) != null:
                PropLogic.trySetUpgradeSlot(world, a.prop.resolve(world), a.index, a.upgraded);
                break;
            case BuyMachineData a when a.machineMaker.resolve(world) != null:
                PropLogic.tryBuyMachine(world, a.machineToBuy, a.machineMaker.resolve(world));
                break;
            case BuyItemData a:
                PropLogic.tryBuyItem(world, a.itemToBuy);
                break;
            case InsertMakerInputData a when a.prop.resolve(world) != null:
                var maker = &a.prop.resolve(world)->data.itemMaker;
                int amount = Math.Min(maker->maxInput - maker->inputCount, world.data.inventory.getCount(InventoryItemPrototypeId.Obtainium));
                maker->inputCount += amount;
                world.data.inventory.adjustCount(InventoryItemPrototypeId.Obtainium, -amount);
                break;
            case CollectMakerOutputData a when a.prop.resolve(world) != null:
                PropLogic.tryCollectItems(world, a.prop.resolve(world));
                break;
            case CollectCollectableData a when a.prop.resolve(world) != null:
                PropLogic.CollectCollectable(world, a.prop.resolve(world));
                removeProp(world, a.prop.resolve(world));
                break;
            case CycleGoalSinkInputData a when a.goalSink.resolve(world) != null:
                var point = world.get(world.get(a.goalSink.resolve(world)->getNode(0))->getConnectionPoint(0));
                var fluids = Constants.goalSinkNodeValues.Keys.OrderBy(f => f).ToList();
                point->setStaticItemType(world, fluids[(fluids.IndexOf(point->staticItemType) + 1) % fluids.Count]);
                break;
            case SetSlotCrafterRecipeData a when a.prop.resolve(world) != null:
                PropLogic.trySetSlotCrafterRecipe(world, a.prop.resolve(world), a.recipe);
                break;
            case SetSlotCrafterInputData a when a.prop.resolve(world) != null:
                PropLogic.trySetSlotCrafterInput(world, a.prop.resolve(world), a.slotIndex, a.value);
                break;
            case CollectSlotCrafterOutputData a when a.prop.resolve(world) != null:
                PropLogic.tryCollectSlotCrafterOutput(world, a.prop.resolve(world), a.slotIndex);
                break;
            case PlacePropData a:
                int cost = PropPrototypes.instance[a.prototypeId].craftCost;
                if (world.data.inventory.getCount(InventoryItemPrototypeId.Obtainium) < cost) break;
                world.data.inventory.adjustCount(InventoryItemPrototypeId.Obtainium, -cost);
                var prop = world.get(world.props.allocate());
                prop->prototypeId = a.prototypeId;
                prop->position = a.position;
                prop->eulerRotation = a.eulerRotation;
                PropLogic.setupProp(world, prop);
                break;
        }
    }

    /// <summary>Takes a prop and its nodes out of the world.</summary>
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
