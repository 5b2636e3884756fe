/*
 * Shows and collects the output stack of a maker. A container pushes the item count in through
 * SetAmount, which drives the indicators and the collider. Interact queues a
 * CollectMakerOutputData for the owner prop and zeroes the local count at once.
 */
using System.Linq;
using UnityEngine;

public class StackOutputSlotContinuous : MachinePart, IInteractable
{
    public BaseIndicator hasItemIndicator;

    public BaseContinuousIndicator itemAmountContinuousIndicator;

    public InventoryItemPrototypeId containedItem;

    // item amount is put in by the node container
    public int amount;

    // max amount is set by the node container, items
    public int maxAmount;

    public void SetAmount(int newAmount) {
        // Counts above maxAmount are clamped: 15 with a max of 10 stores 10 and sets the
        // continuous indicator to 1.0.
        this.amount = System.Math.Min(newAmount, maxAmount);
        if (hasItemIndicator != null) {
            hasItemIndicator.SetState(amount > 0, false);
        }

        if (itemAmountContinuousIndicator != null) {
            itemAmountContinuousIndicator.SetState((float)amount / (float)maxAmount);
        }

        // With no items, the collider is switched off.
        GetComponent<Collider>().enabled = amount > 0;
    }

    public bool IsFull() {
        return amount == maxAmount;
    }

    public void ClearToInventory() {
    }

    public void GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage) {
        InventoryItemPrototype itemPrototype = InventoryItemPrototypes.instance[containedItem];

        text = string.Format("Take {0} x{1}", itemPrototype.name, amount);
        actionEnabled = true;
        errorMessage = "";
    }

    public void Interact(InteractionMode interactionMode) {
        SystemHolder.instance.inputActionManager.add(new CollectMakerOutputData {
            prop = new PropNetworkIdentifier(owner.GetComponent<PropBehaviour>())
        });
        FindAnyObjectByType<GameHud>().ClearTooltip();
        // Zeroing here makes IsInteractable false right away, before the container next calls
        // SetAmount.
        amount = 0;
    }

    public bool IsInteractable(InteractionMode interactionMode) {
        return amount > 0;
    }

    public GameObject GetGameObject() {
        return gameObject;
    }

    public override void resetVisualization() {
        base.resetVisualization();

    }
}
