/*
 * Acts as a button for placing one prop prototype. Update derives a state each frame: 0 when its
 * research is locked, 1 when unlocked but the inventory holds less obtainium than the craft cost,
 * and 2 when placeable. It then shows the matching one of three optional objects. Interacting
 * hands the prototype to ObjectPlacerInteraction and switches the interaction mode to it.
 */
using UnityEngine;

public class PlacementModeTrigger : MonoBehaviour, IInteractable, TooltipProvider
{
    public PropPrototypeId whatToPlace;
    public GameObject availableObject;
    public GameObject lockedObject;
    public GameObject cantAffordGameObject;


    public int lastState = 0;
    public ResearchId enablingResearch = ResearchId.Base;

    void OnEnable()
    {
        // -1 matches no state, so all three objects start hidden until the first Update.
        SetState(-1, true);
    }

    public void GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage)
    {
        text = "Start Placing";
        WorldData worldData = SystemHolder.instance.world.data;
        actionEnabled = worldData.researchData.getUnlocked(enablingResearch);
        errorMessage = "";
    }


    public void Interact(InteractionMode interactionMode)
    {
        ObjectPlacerInteraction placer = Object.FindObjectOfType<ObjectPlacerInteraction>();
        // Both fields are set before SkipToMode hands control to the placer.
        placer.cameFromSuperTool = true;
        placer.currentlyPlacing = whatToPlace;
        Object.FindObjectOfType<InteractionModeSelector>().SkipToMode(placer);
    }

    public bool IsInteractable(InteractionMode interactionMode)
    {
        WorldData worldData = SystemHolder.instance.world.data;
        return worldData.researchData.getUnlocked(enablingResearch);
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    void Update()
    {
        World world = SystemHolder.instance.world;
        InventoryItemPrototypeId obtainiumId = InventoryItemPrototypeId.Obtainium;
        int obtainiumCost = PropPrototypes.instance[whatToPlace].craftCost;
        // Example: unlocked with cost 10 and 7 obtainium held gives 1; with 10 held it gives 2.
        int state = world.data.researchData.getUnlocked(enablingResearch) ? (world.data.inventory.getCount(obtainiumId) >= obtainiumCost ? 2 : 1) : 0;
        SetState(state);
    }

    void SetState(int newState, bool force = false)
    {
        // The visibility updates below run on every call, not only when the state changes.
        if (newState != lastState || force)
        {
            lastState = newState;
        }
        if (availableObject != null)
        {
            availableObject.SetActive(newState == 2);
        }
        if (cantAffordGameObject != null)
        {
            cantAffordGameObject.SetActive(newState == 1);
        }
        if (lockedObject != null)
        {
            lockedObject.SetActive(newState == 0);
        }
    }

    public TooltipElement createTooltip()
    {
        TooltipElement cardRoot = new TooltipElement();
        PropPrototypes.AddPropTooltipWithCostAndTech(cardRoot, whatToPlace, enablingResearch, PropPrototypes.instance[whatToPlace].craftCost);
        return cardRoot;
    }

    /// <summary>
    /// Left empty, so the tooltip built in createTooltip is never refreshed.
    /// </summary>
    public void updateTooltip(TooltipElement tooltip)
    {
    }
}
