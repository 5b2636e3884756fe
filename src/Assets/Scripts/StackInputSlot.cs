/*
 * Input slot part of a machine that shows a stored item count and lets the player insert Obtainium
 * into a vending machine prop. resetVisualization builds a map from child objects to step
 * indicators, keyed by each child's numeric name. SetSlotMaxSize then picks the largest indicator
 * that fits the slot's maximum and shows only that one, and SetAmount drives it with the clamped
 * count. Interaction reads the prop's raw data to label the action, and queues an insert request
 * on the input action manager instead of changing the prop directly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StackInputSlot : MachinePart, IInteractable
{
    public BaseIndicator hasItemIndicator;

    public BaseStepIndicator itemAmountIndicator;

    /// <summary>
    /// Keyed by the integer parsed from each child's name, filled in resetVisualization and read by
    /// SetSlotMaxSize.
    /// </summary>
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
            // Child names must parse as integers, or int.Parse throws; two children with the same
            // number make Add throw.
            int amount = int.Parse(child.gameObject.name);
            stackIndicators.Add(amount, child.GetComponent<BaseStepIndicator>());
        }
    }

    public void SetAmount(int newAmount) {
        // Clamps to the current maximum, e.g. maxAmount 5 with newAmount 8 stores 5.
        // itemAmountIndicator must already be assigned, in the inspector or through
        // SetSlotMaxSize.
        this.amount = System.Math.Min(newAmount, maxAmount);
        if (hasItemIndicator != null) {
            hasItemIndicator.SetState(amount > 0, false);
        }

        itemAmountIndicator.SetState(amount);
    }

    public void GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage) {
        unsafe {
            Prop* p = owner.GetComponent<PropBehaviour>().propHandle.p;

            int inputCapacity = 0;
            int inputCount = 0;
            // Only vending machine props supply capacity and count here; any other prototype
            // reaches ReleaseAssert(false).
            if (p->prototypeId == PropPrototypeId.VendingMachine) {
                inputCapacity = p->data.itemMaker.maxInput;
                inputCount = p->data.itemMaker.inputCount;
            }
            else {
                SUtil.ReleaseAssert(false, "");
            }

            int playerObtainiumCount = SystemHolder.instance.world.data.inventory.getCount(InventoryItemPrototypeId.Obtainium);
            // The offer is limited by both free space and what the player holds, e.g. capacity 10,
            // count 7 and 5 held gives min(3, 5) = 3, so "Insert <name> x3"; a full machine or an
            // empty inventory gives 0 and disables the action.
            int insertAmount = System.Math.Min(inputCapacity - inputCount, playerObtainiumCount);
            if (insertAmount == 0) {
                text = "Insert " + InventoryItemPrototypes.instance[InventoryItemPrototypeId.Obtainium].name;
                actionEnabled = false;
                errorMessage = "";
                return;
            }

            text = string.Format("Insert {0} x{1}", InventoryItemPrototypes.instance[InventoryItemPrototypeId.Obtainium].name, insertAmount);
            actionEnabled = true;
            errorMessage = "";
        }
    }

    public void Interact(InteractionMode interactionMode) {
        Debug.Log("Interacted with StackInput");

        SystemHolder.instance.inputActionManager.add(new InsertMakerInputData {
            prop = new PropNetworkIdentifier(owner.GetComponent<PropBehaviour>())
        });
    }

    public void SetSlotMaxSize(int newMax) {
        this.maxAmount = newMax;

        // remove all indicators
        foreach (KeyValuePair<int, BaseStepIndicator> kvp in stackIndicators) {
            kvp.Value.gameObject.SetActive(false);
        }

        // find max valid position
        BaseStepIndicator realIndicator = null;
        // Scans downward from newMax and keeps the first key found, so with indicators 1, 4 and 8
        // a max of 6 picks 4. resetVisualization must have run first, or stackIndicators is null.
        for (int i = newMax; i > 0; i--) {
            if (stackIndicators.ContainsKey(i) && realIndicator == null) {
                realIndicator = stackIndicators[i];
            }
        }

        // fallback in case of unusual sizing
        if (realIndicator == null) {
            // Used when no key lies between 1 and newMax, such as newMax 0; it takes the last
            // entry enumerated and throws if there are no indicator children.
            realIndicator = stackIndicators.Last().Value;
        }

        // put a new one in
        itemAmountIndicator = realIndicator;
        itemAmountIndicator.gameObject.SetActive(true);
        itemAmountIndicator.SetState(amount);
    }

    public bool IsInteractable(InteractionMode interactionMode) {
        // Always true, so whether insertion is possible shows only through actionEnabled in
        // GetPrimaryVerb.
        return true;
    }

    public GameObject GetGameObject() {
        return gameObject;
    }
}
