/*
 * Source prop that shows the graphics for each upgraded connection point. Its tooltip adds an
 * active status and one fluid need line per specified input, and updateTooltip refreshes those
 * elements in place, so it needs a tooltip built by createTooltip.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class MultiSourceBehaviour : PropBehaviour, TooltipProvider
{
    public bool editorOnly_firstSourceActive = false;
    public MultiSourceBehaviour(PropPrototypeId id) : base(id)
    {
    }
    
    unsafe public override void updateVisualisation()
    {
        base.updateVisualisation();
        
        var points = myNodeBodies[0].myConnectionPointBodies;
        for (var i = 0; i < points.Count; i++)
        {
            // Point bodies come in fixed order, so index i pairs body i with upgrade slot i; the
            // body's parent transform holds that point's graphics.
            var upgraded = propHandle.p->getUpgraded(i);
            var graphics = points[i].transform.parent;
            graphics.gameObject.SetActive(upgraded);
        }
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
        // "satisfied" is the name given by addActiveStatusTooltip in createTooltip.
        tooltip.Q<StatusElement>("satisfied").status = node->satisfied ? "Active" : "Inactive";
        tooltip.Q<StatusElement>("satisfied").SetCorrectness(node->satisfied);
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public TooltipVisibilityFlags getVisibilityFlags()
    {
        // The tooltip appears both in normal view and in pipe view.
        return TooltipVisibilityFlags.Normal | TooltipVisibilityFlags.PipeView;
    }
}
