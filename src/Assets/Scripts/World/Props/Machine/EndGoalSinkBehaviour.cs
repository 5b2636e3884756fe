/*
 * Shows a sink machine's tooltip. The tooltip carries active status, fluid need and a line giving
 * the effort it adds. The effort comes from the item type on connection point 0 of node 0, looked
 * up in Constants.goalSinkNodeValues and divided by 1000. Each upgrade in slots 0 and 1 doubles
 * it.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UIElements;

public class EndGoalSinkBehaviour : PropBehaviour, IAmMovable, TooltipProvider
{
    /// <summary>
    /// FormerlySerializedAs lets data saved under the field name startingInput load into this
    /// field.
    /// </summary>
    [FormerlySerializedAs("startingInput")] 
    public FluidPrototypeId editorOnly_startingInput = FluidPrototypeId.Matter;
    public EndGoalSinkBehaviour() : base(PropPrototypeId.EndGoalSink) { }
    public PropHandle GetHandle() { return propHandle; }

    public override TooltipElement createTooltip()
    {
        TooltipElement tooltip = base.createTooltip();
        addActiveStatusTooltip(tooltip);
        addFluidOnlyNeedTooltip(tooltip);

        Label text = new Label { text = "Produces:" };
        text.AddToClassList("hudtext");
        text.AddToClassList("tooltipsection");
        tooltip.Add(text);

        Label text2 = new Label { name = "outputcount", text = "Contributing 0 effort" };
        text2.AddToClassList("hudtext");
        text2.style.marginLeft = 5;
        tooltip.Add(text2);

        return tooltip;
    }

    public override unsafe void updateTooltip(TooltipElement tooltip)
    {
        base.updateTooltip(tooltip);
        updateFluidOnlyNeedTooltip(tooltip);
        
        Prop* prop = propHandle.p;
        Node* finalNode = prop->getNode(0).p;

        tooltip.Q<StatusElement>("satisfied").status = finalNode->satisfied ? "Active" : "Inactive";
        tooltip.Q<StatusElement>("satisfied").SetCorrectness(finalNode->satisfied);
        
        ConnectionPoint* input = finalNode->getConnectionPoint(0).p;
        // For example, a table value of 3000 gives 3. One upgrade makes it 6, and both upgrades
        // make it 12.
        float mult = Constants.goalSinkNodeValues[input->staticItemType] / 1000;
        if (prop->getUpgraded(0)) { mult *= 2f; }
        if (prop->getUpgraded(1)) { mult *= 2f; }
        // The same number is shown either way. The wording changes with whether node 0 is
        // satisfied.
        tooltip.Q<Label>("outputcount").text = finalNode->satisfied ? "Contributing " + mult + " effort" : "Would contribute " + mult + " effort";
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
