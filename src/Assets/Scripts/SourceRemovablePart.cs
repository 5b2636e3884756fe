/*
 * Represents one removable part of a multi-part prop, keyed by partIndex into the collectable
 * table for the owner's prototype. ErrorMessage decides availability: an empty string enables the
 * Remove prompt and puts the highlight hologram into its ready state. Interact queues a
 * CollectPartData action. Both visualization hooks hide the part once the prop data marks it
 * collected. The tooltip lists the item required and the items given.
 */
using UnityEngine;

public class SourceRemovablePart : MachinePart, IInteractable, IGetHighlighted, TooltipProvider
{
    public int partIndex;

    public HologramObject highlightObject;

    public void GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage) {
        text = "Remove";
        errorMessage = ErrorMessage();
        actionEnabled = errorMessage == "";
    }

    /// <summary>
    /// Research is checked before the needed item, so an unresearched part reports only the
    /// research. A part whose neededItem is NULL needs nothing from the inventory.
    /// </summary>
    public string ErrorMessage() {
        unsafe {
            PropPrototypeId prototypeId = owner.GetComponent<PropBehaviour>().PropPrototypeId;
            var partData = Constants.multiPartCollectableMap[prototypeId][partIndex];
            if (!SystemHolder.instance.world.data.researchData.getUnlocked(partData.requiredResearchId)) {
                return string.Format("Requires research {0}", partData.requiredResearchId);
            }

            // Only a count of zero blocks; any positive count passes the item check.
            if (partData.neededItem != InventoryItemPrototypeId.NULL && SystemHolder.instance.world.data.inventory.getCount(partData.neededItem) == 0) {
                return string.Format("Need 1x {0}", partData.neededItem);
            }

            return "";
        }
    }

    public void Interact(InteractionMode interactionMode) {
        // try remove!
        SystemHolder.instance.inputActionManager.add(new CollectPartData { prop = new PropNetworkIdentifier(owner.GetComponent<PropBehaviour>()), partIndex = partIndex });
    }

    public override void resetVisualization() {
        base.resetVisualization();

        unsafe {
            // Hidden once collected, so a reset reflects parts that were already removed.
            gameObject.SetActive(!owner.GetComponent<PropBehaviour>().propHandle.p->data.multiPart.getCollected(partIndex));
        }
    }

    public override void updateVisualization() {
        base.updateVisualization();

        unsafe {
            gameObject.SetActive(!owner.GetComponent<PropBehaviour>().propHandle.p->data.multiPart.getCollected(partIndex));
        }
    }

    public bool IsInteractable(InteractionMode interactionMode) {
        return true;
    }

    public void HighlightOn() {
        // The hologram is optional; without one, highlighting does nothing.
        if (highlightObject != null) {
            highlightObject.HologramVisibility(true);
            highlightObject.SetState(ErrorMessage() == "");
        }
    }

    public void HighlightOff() {
        if (highlightObject != null) {
            highlightObject.HologramVisibility(false);
        }
    }

    public GameObject GetGameObject() {
        return gameObject;
    }

    public TooltipElement createTooltip() {
        TooltipElement tooltip = new TooltipElement();

        unsafe {
            PropPrototypeId prototypeId = owner.GetComponent<PropBehaviour>().PropPrototypeId;
            var partData = Constants.multiPartCollectableMap[prototypeId][partIndex];
            // Each label is added only when its item is not NULL, so a part with neither item gets
            // an empty tooltip.
            if (partData.neededItem != InventoryItemPrototypeId.NULL) {
                var neededItemLabel = new UnityEngine.UIElements.Label();
                neededItemLabel.text = string.Format("Requires 1x {0} to remove", partData.neededItem);
                neededItemLabel.AddToClassList("hudtext");
                tooltip.Add(neededItemLabel);
            }

            if (partData.obtainedItem != InventoryItemPrototypeId.NULL) {
                var givenItemLabel = new UnityEngine.UIElements.Label();
                givenItemLabel.text = string.Format("Gives {0}x {1} when removed", partData.obtainedAmount, partData.obtainedItem);
                givenItemLabel.AddToClassList("hudtext");
                tooltip.Add(givenItemLabel);
            }
        }

        return tooltip;
    }

    public void updateTooltip(TooltipElement tooltip) {
    }
}
