/*
 * Each frame, finds the disintegrable object looked at and prompts "Disintegrate" when its cost is
 * None, otherwise "Disintegrate (1x <item>)", with "Need 1x <item>" as the error when
 * CanBeDisintegrated is false. A left click disintegrates the object only when it is possible.
 */
using UnityEngine;

public class DisintegrateInteractionMode : InteractionMode
{
    public override ResearchId requiredResearch => ResearchId.Base;
    public override string GetUIID() { return "disintegrate-mode"; }
    public override string GetEnglishName() { return "Disintegrator"; }

    public override void ModeUpdate()
    {
        var target = FindLookedAt<IDisintegrate>(interactDistance, out _);
        if (target == null)
        {
            gameHud.SetPrompt("", "");
            return;
        }
        var cost = target.GetCost(this);
        string costName = cost == InventoryItemPrototypeId.None ? "" : InventoryItemPrototypes.instance[cost].name;
        bool possible = target.CanBeDisintegrated(this);
        gameHud.SetPrompt(cost == InventoryItemPrototypeId.None ? "Disintegrate" : "Disintegrate (1x " + costName + ")", possible ? "" : "Need 1x " + costName);
        if (Input.GetMouseButtonDown(0) && possible)
        {
            target.Disintegrate(this);
        }
    }
}
