/*
 * A movable Refinery prop whose tooltip, shown in normal and pipe views, lists its fluid needs and
 * an active or inactive status. createTooltip adds those elements, and each updateTooltip call
 * rereads them from the prop's node.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class RefineryBehavior : PropBehaviour, IAmMovable, TooltipProvider
{
    
    public RefineryBehavior() : base(PropPrototypeId.Refinery)
    {
    }
    
    public PropHandle GetHandle()
    {
        return propHandle;
    }

    public override TooltipElement createTooltip()
    {
        var tooltip = base.createTooltip();

        addActiveStatusTooltip(tooltip);
        addFluidOnlyNeedTooltip(tooltip);
        
        return tooltip;
    }

    unsafe public override void updateTooltip(TooltipElement tooltip)
    {
        base.updateTooltip(tooltip);
        updateFluidOnlyNeedTooltip(tooltip);
        
        // Status
        var node = propHandle.p->getNode().p;
        // The satisfied flag is read through unsafe pointers. The query relies on createTooltip
        // having added a StatusElement named satisfied.
        tooltip.Q<StatusElement>("satisfied").status = node->satisfied ? "Active" : "Inactive";
        tooltip.Q<StatusElement>("satisfied").SetCorrectness(node->satisfied);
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
