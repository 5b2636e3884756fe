/*
 * Button part of a slot crafter machine that cycles the owner's SlotCrafterBehavior to its next
 * recipe when used, and is offered for interaction only while that behavior reports some recipe
 * available.
 */
using static InventoryItemPrototypes;
using UnityEngine;
using UnityEngine.UIElements;

public class SlotCrafterRecipeButton : MachinePart, IInteractable, IGetHighlighted
{
    public void GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage) {
        text = "Change Recipe";
        actionEnabled = true;
        errorMessage = "";
    }

    public void Interact(InteractionMode interactionMode) {
        owner.GetComponent<SlotCrafterBehavior>().NextRecipe();
    }

    public bool IsInteractable(InteractionMode interactionMode) {
        return owner.GetComponent<SlotCrafterBehavior>().AnyRecipeAvailable();
    }

    /// <summary>
    /// Highlighting toggles the first child object, so the prefab's first child must be the
    /// highlight visual.
    /// </summary>
    public void HighlightOn() {
        transform.GetChild(0).gameObject.SetActive(true);
    }

    public void HighlightOff() {
        transform.GetChild(0).gameObject.SetActive(false);
    }

    public GameObject GetGameObject() {
        return gameObject;
    }
}
