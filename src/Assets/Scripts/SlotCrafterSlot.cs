/*
 * Lets the player use one input/output slot of a slot crafter, chosen by _editorOnlySlotIndex, and
 * reads the slot state from the owner's prop data. Holding Left Control turns both the prompt and
 * the action into the whole-machine SuperInteraction.
 */
using static InventoryItemPrototypes;
using UnityEngine;

public class SlotCrafterSlot : MachinePart, IInteractable
{
    public int _editorOnlySlotIndex;

    public void GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage) {
        unsafe {
            Prop * p = owner.GetComponent<SlotCrafterBehavior>().propHandle.p;
            bool hasInput = p->data.slotCrafter.getInput(_editorOnlySlotIndex);
            bool hasOutput = p->data.slotCrafter.getOutput(_editorOnlySlotIndex);
            SlotCrafterRecipe recipe = Constants.fabricatorRecipes[p->data.slotCrafter.recipe];
            // Prompt precedence: an output to take wins over the input, and Left Control wins over
            // both. With an input amount of 3 and an empty slot, it reads Put 3x followed by the
            // input id.
            text = (!hasInput) ? string.Format("Put {0}x {1}", recipe.inputAmount, recipe.inputId) : string.Format("Take {0}x {1}", recipe.inputAmount, recipe.inputId);
            if (hasOutput) {
                text = string.Format("Take {0}x {1}", recipe.outputAmount, recipe.outputId);
            }
            if (Input.GetKey(KeyCode.LeftControl)) {
                text = "Superfill";
            }
            actionEnabled = true;
            errorMessage = "";
        }
    }

    /// <summary>
    /// The key is checked again here, so the action follows the key state at the moment of use.
    /// </summary>
    public void Interact(InteractionMode interactionMode) {
        if (Input.GetKey(KeyCode.LeftControl)) {
            owner.GetComponent<SlotCrafterBehavior>().SuperInteraction();
        }
        else {
            owner.GetComponent<SlotCrafterBehavior>().InteractWithSlot(_editorOnlySlotIndex);
        }
    }

    public bool IsInteractable(InteractionMode interactionMode) {
        return true;
    }

    public GameObject GetGameObject() {
        return gameObject;
    }

    public override void updateVisualization() {
        base.updateVisualization();

        unsafe {
            Prop * p = owner.GetComponent<SlotCrafterBehavior>().propHandle.p;
            bool hasInput = p->data.slotCrafter.getInput(_editorOnlySlotIndex);
            bool hasOutput = p->data.slotCrafter.getOutput(_editorOnlySlotIndex);
            // Expects child objects named Output and Input; each is shown only while the slot
            // holds that item.
            transform.Find("Output").gameObject.SetActive(hasOutput);
            transform.Find("Input").gameObject.SetActive(hasInput);
        }
    }
}
