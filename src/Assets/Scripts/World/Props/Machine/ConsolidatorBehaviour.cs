/*
 * Shows a machine that stores the items it makes. The output slot and the working indicator are
 * refreshed on a staggered schedule of one tick in twelve. The tooltip holds four labels named
 * count, stored, full and next, which updateTooltip fills from the prop's itemMaker data. The
 * estimated time until full assumes that every one of the items still needed takes a full make
 * interval, except the one already in progress, which finishes at nextMakeTick. Ticks are turned
 * into seconds by dividing by 60.
 */
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.UIElements.Experimental;

public class ConsolidatorBehaviour : PropBehaviour, IAmMovable, TooltipProvider
{
    public StackOutputSlotContinuous outputSlot;
    public BaseIndicator workingIndicator;

    public ConsolidatorBehaviour() : base(PropPrototypeId.Consolidator) { }

    public PropHandle GetHandle() { return propHandle; }
    
    public override unsafe void Update()
    {
        base.Update();
        const ulong framesDivisor = 12;
        // The instance id and the tick are compared modulo 12, so each consolidator refreshes on
        // its own tick in twelve.
        if ((ulong)gameObject.GetInstanceID() % framesDivisor != SystemHolder.instance.world.data.currentTick % framesDivisor) { return; }

        Prop* prop = SystemHolder.instance.world.tryGet(propHandle, PropPrototypeId.Consolidator);
        
        if (prop == null) { return; }

        // This counts the satisfied nodes. The indicator is on when at least one node is
        // satisfied.
        int waiting = 0;
        for (int i = 0; i < prop->nodeCount; i++)
        {
            if (SystemHolder.instance.world.get(prop->getNode(i))->satisfied) { waiting++; }
        }

        outputSlot.SetAmount(prop->data.itemMaker.storedCount);
        outputSlot.maxAmount = prop->data.itemMaker.maxStored;
        if (workingIndicator != null) { workingIndicator.SetState(waiting > 0); }
    }

    public override TooltipElement createTooltip()
    {
        TooltipElement tooltip = base.createTooltip();

        Label connectedCountLabel = new Label { name = "count" };
        connectedCountLabel.AddToClassList("hudtext");
        tooltip.Add(connectedCountLabel);
        Label storedCountLabel = new Label { name = "stored" };
        storedCountLabel.AddToClassList("hudtext");
        tooltip.Add(storedCountLabel);
        Label fullAtLabel = new Label { name = "full" };
        // The full and next labels are added after both have been made, which keeps the order
        // count, stored, full, next.
        fullAtLabel.AddToClassList("hudtext");
        Label nextCreateLabel = new Label { name = "next" };
        nextCreateLabel.AddToClassList("hudtext");
        tooltip.Add(fullAtLabel);
        tooltip.Add(nextCreateLabel);

        return tooltip;
    }

    public override unsafe void updateTooltip(TooltipElement tooltip)
    {
        base.updateTooltip(tooltip);
        World world = SystemHolder.instance.world;
        Prop* pp = propHandle.p;
        int engagedNodes = pp->data.itemMaker.connectionCount;
        tooltip.Q<Label>("count").text = "Connected: " + engagedNodes + " / " + pp->nodeCount;
        tooltip.Q<Label>("stored").text = "Stored: " + pp->data.itemMaker.storedCount + " / " + pp->data.itemMaker.maxStored;
        // Nothing is in progress when storage is full or no node is connected. The "next" label is
        // hidden in that case.
        bool moreToDo = pp->data.itemMaker.storedCount < pp->data.itemMaker.maxStored && engagedNodes > 0;
        
        string fullString = "Time until full: Never";

        if (engagedNodes > 0)
        {
            int itemsNeeded = pp->data.itemMaker.maxStored - pp->data.itemMaker.storedCount;
            int singleTicks = (int)(pp->data.itemMaker.nextMakeTick - SystemHolder.instance.world.data.currentTick);
            // The division by the whole number 1800 truncates before the 0.8 is applied. With 3
            // connected nodes this gives 600 * 0.8 = 480 ticks, and an upgrade in slot 0 lowers it
            // to 384.
            int ticksPerNode = (int)(1800 / engagedNodes * 0.8f);
            if (pp->getUpgraded(0)) { ticksPerNode = (int)(ticksPerNode * 0.8f); }
            // One item is already counted by singleTicks. For example, with 6 items needed, 384
            // ticks per item and 100 ticks until the next one, the total is 384 * 5 + 100 = 2020
            // ticks, which the division below turns into 33 seconds.
            int totalTicksUntilFull = (int)((ticksPerNode * (itemsNeeded - 1)) + singleTicks);

            if (pp->data.itemMaker.storedCount == pp->data.itemMaker.maxStored) 
            { 
                fullString = "Output Full"; 
            }
            else 
            { 
                fullString = "Time until full: " + Utils.formatSecondsAsTime((ulong)totalTicksUntilFull/60); 
            }
        }
        tooltip.Q<Label>("full").text = fullString;

        tooltip.Q<Label>("next").style.display = moreToDo ? DisplayStyle.Flex : DisplayStyle.None;
        if (!moreToDo) { return; }
        
        tooltip.Q<Label>("next").text = "Time until next: " + Utils.formatSecondsAsTime((pp->data.itemMaker.nextMakeTick - world.data.currentTick) / 60 );
    }

    public override void resetVisualisation(bool isNewlyCreated)
    {
        base.resetVisualisation(isNewlyCreated);
        // A reset starts the indicator as off. The next staggered Update sets its real state.
        if (workingIndicator != null) { workingIndicator.Init(false); }
    }
    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public TooltipVisibilityFlags getVisibilityFlags()
    {
        return TooltipVisibilityFlags.Normal | TooltipVisibilityFlags.PipeView;
    }
}
