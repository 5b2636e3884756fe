/*
 * Tooltip support for a machine that only needs fluid. It builds the tooltip with an active-status
 * section and a fluid-need section, then refreshes the fluid need on each update and marks the
 * machine active or inactive from whether node 0 is satisfied.
 */
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.UIElements.Experimental;

public class CongealerBehaviour : PropBehaviour, IAmMovable, TooltipProvider
{
    public CongealerBehaviour() : base(PropPrototypeId.Congealer) { }

    public PropHandle GetHandle() { return propHandle; }

    public override TooltipElement createTooltip()
    {
        TooltipElement tooltip = base.createTooltip();
        addActiveStatusTooltip(tooltip);
        addFluidOnlyNeedTooltip(tooltip);
        return tooltip;
    }

    public override unsafe void updateTooltip(TooltipElement tooltip)
    {
        base.updateTooltip(tooltip);
        updateFluidOnlyNeedTooltip(tooltip);
        Node* finalNode = propHandle.p->getNode(0).p;

        // The element is queried by name, so the tooltip built in createTooltip must contain an
        // element named satisfied.
        var statusBarElement = tooltip.Q<StatusElement>("satisfied");
        {
            statusBarElement.status = finalNode->satisfied ? "Active" : "Inactive";
            statusBarElement.SetCorrectness(finalNode->satisfied);
        }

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
