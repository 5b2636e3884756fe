/*
 * Each frame, looks for a placement surface. When a prop is selected and the surface accepts the
 * needed type, it prompts with the prop's name and Obtainium cost; on a left click with enough
 * Obtainium it queues a PlacePropData with the surface's placement position and the player's yaw.
 * The placement itself is left to the input action manager; nothing is placed or paid for here.
 */
using UnityEngine;

public class ObjectPlacerInteraction : InteractionMode
{
    public PropPrototypeId currentlyPlacing;
    public bool cameFromSuperTool;

    public override ResearchId requiredResearch => ResearchId.Base;
    public override string GetUIID() { return "placer-mode"; }
    public override string GetEnglishName() { return "Placer"; }

    public override void ModeUpdate()
    {
        var target = FindLookedAt<PlacementTargetProvider>(interactDistance, out RaycastHit hit);
        // Only IntermediatePipeSphere needs a Pipes target; every other prop, for example
        // PlaceableLamp, needs Buildings, which the level's floor and rail allow.
        var needed = currentlyPlacing == PropPrototypeId.IntermediatePipeSphere ? PlacementTargetProvider.PlacementTypes.Pipes : PlacementTargetProvider.PlacementTypes.Buildings;
        if (currentlyPlacing == PropPrototypeId.None || target == null || !target.CanNeededBePlacedHere(needed))
        {
            gameHud.SetPrompt("", "");
            return;
        }
        var prototype = PropPrototypes.instance[currentlyPlacing];
        // Placing is affordable when the Obtainium count is at least the craft cost, so 10 of 10
        // is enough; the count is not lowered here.
        bool affordable = SystemHolder.instance.world.data.inventory.getCount(InventoryItemPrototypeId.Obtainium) >= prototype.craftCost;
        gameHud.SetPrompt("Place " + prototype.name + " (" + prototype.craftCost + " Obtainium)", affordable ? "" : "Not enough Obtainium");
        if (Input.GetMouseButtonDown(0) && affordable)
        {
            SystemHolder.instance.inputActionManager.add(new PlacePropData
            {
                prototypeId = currentlyPlacing,
                position = target.GetPlacementPosition(hit.point),
                eulerRotation = new Vector3(0, transform.eulerAngles.y, 0),
            });
        }
    }
}
