/*
 * Offers to fit a socket into the owner prop's upgrade slot at outputIndex, which needs at least
 * one Socket in the inventory. Once the prop reports that slot as upgraded, the part stops being
 * interactable and no longer shows its highlight.
 */
using UnityEngine;

public class SourceSocketPart : MachinePart, IInteractable, IGetHighlighted
{
    public int outputIndex;
    public HologramObject highlight;

    public void GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage) {
        text = "Add Socket";
        errorMessage = ErrorMessage();
        actionEnabled = errorMessage == "";
    }

    public string ErrorMessage() {
        if (SystemHolder.instance.world.data.inventory.getCount(InventoryItemPrototypeId.Socket) == 0) {
            return string.Format("Need 1x {0}", InventoryItemPrototypeId.Socket);
        }

        return "";
    }

    /// <summary>
    /// Queues a SetPropUpgradeSlotData with upgraded set to true; the inventory check lives in
    /// ErrorMessage, which gates the prompt.
    /// </summary>
    public void Interact(InteractionMode interactionMode) {
        // place socket
        SystemHolder.instance.inputActionManager.add(new SetPropUpgradeSlotData { prop = new PropNetworkIdentifier(owner.GetComponent<PropBehaviour>()), index = outputIndex, upgraded = true });
    }

    public bool IsInteractable(InteractionMode interactionMode) {
        unsafe {
            return !owner.GetComponent<PropBehaviour>().propHandle.p->getUpgraded(outputIndex);
        }
    }

    public void HighlightOn() {
        unsafe {
            if (!owner.GetComponent<PropBehaviour>().propHandle.p->getUpgraded(outputIndex)) {
                highlight.HologramVisibility(true);
                // The hologram state shows whether a Socket is available.
                highlight.SetState(ErrorMessage() == "");
            }
        }
    }

    public void HighlightOff() {
        highlight.HologramVisibility(false);
    }

    public GameObject GetGameObject() {
        return gameObject;
    }
}
