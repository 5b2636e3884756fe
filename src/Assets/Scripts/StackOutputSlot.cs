/*
 * Output slot part of a machine that shows how many items are waiting and lets the player collect
 * them from a refreshable prop. resetVisualization maps numerically named child objects to step
 * indicators. SetSlotMaxSize activates the largest one that fits, and SetAmount updates it with a
 * count clamped to the maximum. The action label comes from the prop's refreshable data, while
 * IsInteractable and IsFull rely on the amount field set through SetAmount. Collecting queues a
 * request on the input action manager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StackOutputSlot : MachinePart, IInteractable
{
    public BaseIndicator hasItemIndicator;

    public BaseStepIndicator itemAmountIndicator;

    Dictionary<int, BaseStepIndicator> stackIndicators;

    // item amount is put in by the node container
    public int amount;

    // max amount is set by the node container, items
    public int maxAmount;

    public override void resetVisualization() {
        base.resetVisualization();

        stackIndicators = new Dictionary<int, BaseStepIndicator>();

        for (int i = 0; i < transform.childCount; i++) {
            Transform child = transform.GetChild(i);
            // Each child's name must be an integer; a non-numeric name throws and a repeated
            // number makes Add throw.
            int amount = int.Parse(child.gameObject.name);
            stackIndicators.Add(amount, child.GetComponent<BaseStepIndicator>());
        }
    }

    public void SetAmount(int newAmount) {
        // Since the count is clamped here, amount reaches maxAmount exactly when full, which is
        // what IsFull tests.
        this.amount = System.Math.Min(newAmount, maxAmount);
        if (hasItemIndicator != null) {
            hasItemIndicator.SetState(amount > 0, false);
        }

        if (itemAmountIndicator != null) {
            itemAmountIndicator.SetState(amount);
        }
    }

    public bool IsFull() {
        // Exact equality, so it is true for an empty slot whose maximum is 0.
        return amount == maxAmount;
    }

    public void ClearToInventory() {
    }

    public void GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage) {
        unsafe {
            var p = owner.GetComponent<PropBehaviour>().propHandle.p;
            string name = InventoryItemPrototypes.instance[p->data.refreshable.givenItem].name;
            if (p->data.refreshable.storedAmount > 0) {
                // The label shows the per-pull amount, not the stored total, e.g. 12 stored with 3
                // per pull reads "Take <name> x3".
                text = string.Format("Take {0} x{1}", name, p->data.refreshable.amountPerPull);
                actionEnabled = true;
                errorMessage = "";
            }
            else {
                text = "Take " + name +" x0";
                actionEnabled = false;
                errorMessage = "";
            }
        }
	}

	public void Interact(InteractionMode interactionMode) {
        unsafe {
            var p = owner.GetComponent<PropBehaviour>().propHandle.p;
            Debug.Log("Interacted with Slot");

            // The collect request names the prop by network identifier and is handled by the input
            // action manager, not by this method.
            SystemHolder.instance.inputActionManager.add(new CollectMakerOutputData {
                prop = new PropNetworkIdentifier(owner.GetComponent<PropBehaviour>())
            });
        }
    }

    public void SetSlotMaxSize(int newMax) {
        this.maxAmount = newMax;

        // remove all indicators
        foreach(KeyValuePair<int, BaseStepIndicator> kvp in stackIndicators) {
            kvp.Value.gameObject.SetActive(false);
        }

        // find max valid position
        BaseStepIndicator realIndicator = null;
        // Keeps the highest key at or below newMax, e.g. keys 1, 4, 8 with newMax 6 selects 4.
        for (int i = newMax; i > 0; i--) {
            if (stackIndicators.ContainsKey(i) && realIndicator == null) {
                realIndicator = stackIndicators[i];
            }
        }

        // fallback in case of unusual sizing
        if (realIndicator == null) {
            // Used when no key falls in 1 to newMax; takes the last enumerated entry and throws if
            // none exist.
            realIndicator = stackIndicators.Last().Value;
        }

        // put a new one in
        itemAmountIndicator = realIndicator;
        itemAmountIndicator.gameObject.SetActive(true);
        itemAmountIndicator.SetState(amount);
    }

    public bool IsInteractable(InteractionMode interactionMode) {
        // Uses the locally set amount, not the prop's storedAmount that GetPrimaryVerb reads.
        return amount > 0;
    }

    public GameObject GetGameObject() {
        return gameObject;
    }
}
