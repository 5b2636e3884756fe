/*
 * Machine maker prop whose tooltip reports a charge status: "Ready to Make" once the stored goal
 * juice equals the needed amount, otherwise the time left until the next machine. Update re-runs
 * updateVisualisation on one tick in twelve per object, in addition to the base FixedUpdate call.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class MachineMakerBehaviour : PropBehaviour, TooltipProvider
{
    InventoryItemPrototype lastRecipeSeen;
    public RecipeSelector[] recipeButtons;
    public MachineMakerBehaviour() : base(PropPrototypeId.MachineMaker)
    {
    }

    unsafe public override void Update()
    {
        // Offsets each object by its instance id: an id leaving remainder 1 when divided by 12
        // updates on ticks 1, 13, 25 and so on.
        if ((ulong)gameObject.GetInstanceID() % 12 != SystemHolder.instance.world.data.currentTick % 12) return;
        

        var proto = SystemHolder.instance.world.tryGet(propHandle, PropPrototypeId.MachineMaker);
        if (proto == null)
        {
            //Editor "none" prototype state, only configure at runtime
            return;
        }

        updateVisualisation();
    }

    public PropHandle GetHandle()
    {
        return propHandle;
    }

    public override TooltipElement createTooltip()
    {
        TooltipElement tooltip = base.createTooltip();

        // The name "charge" is the key updateTooltip uses with Q to find this element again.
        StatusElement status = new StatusElement
        {
            name = "charge",
            title = "Status:"
        };
        tooltip.Add(status);

        return tooltip;
    }

    unsafe public override void updateTooltip(TooltipElement tooltip)
    {
        base.updateTooltip(tooltip);
        var proto = SystemHolder.instance.world.tryGet(propHandle, PropPrototypeId.MachineMaker);
        if (proto == null)
        {
            //Editor "none" prototype state, only configure at runtime
            return;
        }
        
        var jcs = proto->data.machineMaker.storedGoalJuice;
        // Only exact equality counts as ready; any other amount shows the countdown.
        if (jcs == Constants.machineMakerGoalJuiceNeeded)
        {
            var s = tooltip.Q<StatusElement>("charge");
            s.status = "Ready to Make";
            s.AddToClassList("correct");
            return;
        }
        
        var charge = tooltip.Q<StatusElement>("charge");
        charge.status = "Ready in " + Utils.formatSecondsAsTime(PropLogic.getSecondsUntilNextMachine(SystemHolder.instance.world, proto));
        // Removing "correct" clears the highlight left from an earlier ready state.
        charge.RemoveFromClassList("correct");
    }
}
