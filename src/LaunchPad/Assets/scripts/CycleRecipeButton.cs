/*
 * An interactable machine part whose primary action is always enabled. Using it queues a
 * cycle-goal-sink input for the owning prop instead of changing that prop directly.
 */
using UnityEngine;

public class CycleRecipeButton : MachinePart, IInteractable
{
    public void GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage) {
        actionEnabled = true;
        text = "Cycle input type";
        errorMessage = "";
    }

    public void Interact(InteractionMode interactionMode) {
        // The owning prop is identified through its PropBehaviour, so owner must carry that
        // component.
        SystemHolder.instance.inputActionManager.add(new CycleGoalSinkInputData() { goalSink = new PropNetworkIdentifier(owner.GetComponent<PropBehaviour>()) });
    }

    public bool IsInteractable(InteractionMode interactionMode) {
        return true;
    }

    public GameObject GetGameObject() {
        return this.gameObject;
    }
}
