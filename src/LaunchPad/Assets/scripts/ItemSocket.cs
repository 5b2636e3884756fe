/*
 * A socket that shows and toggles one upgrade slot of its owning prop, chosen by upgradeIndex; the
 * slot's item type comes from the prop's prototype. Interact queues a SetPropUpgradeSlotData that
 * flips the slot's upgraded flag. GetPrimaryVerb builds the put or take prompt and disables it
 * when the item is missing from the inventory or research is locked. UpdateVisuals and
 * resetVisualization copy the slot state into hasItem, and when latching is set, hasItem blocks
 * further interaction once the slot is filled. Highlighting lights child indicators according to
 * whether the inventory holds the item.
 */
using System;
using UnityEngine;
using Unity.VisualScripting;

public class ItemSocket : MachinePart, IInteractable, IGetHighlighted{
    public BaseIndicator lockedOnIndicator;
    public BaseIndicator lockedOffIndicator;
    public BaseIndicator filledIndicator;
    public int upgradeIndex;
    public GameObject highlightGO;
    public bool latching;
    /// <summary>
    /// A cached copy of the slot's upgraded flag, refreshed only by UpdateVisuals and
    /// resetVisualization.
    /// </summary>
    private bool hasItem = false;

    public BaseIndicator couldPutIndicator;
    public string customInsertText = "";
    public ResearchId requiredResearch = ResearchId.Base;

    public unsafe void GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage)
    {
        actionEnabled = true;
        text = "";
        errorMessage = "";
        
        World world = SystemHolder.instance.world;
        Prop* prop = world.get(owner.GetComponent<PropBehaviour>().propHandle);

        var item = PropPrototypes.instance[prop->prototypeId].upgradeSlots[this.upgradeIndex].itemType;
        
        string itemName = "";
        if(item != InventoryItemPrototypeId.NONE)
            itemName = InventoryItemPrototypes.instance[item].name;
        
        var hasUpgrade = prop->getUpgraded(this.upgradeIndex);
        // For example, an unfilled slot shows "Put " plus the item name, and a filled one shows
        // "Take " plus the item name.
        text = hasUpgrade ? "Take " + itemName : "Put " + itemName;
        
        // {itemName} is a placeholder, so "Install {itemName}" becomes "Install " followed by the
        // item's name.
        if(customInsertText != "")
            text = customInsertText.Replace("{itemName}", itemName);
        
        // A slot with no item type shows the custom text verbatim, which may be empty.
        if(item == InventoryItemPrototypeId.NONE)
            text = customInsertText;

        // A filled latching slot offers no prompt text at all.
        if(hasItem && latching)
        {
            text = "";
            errorMessage = "";
        }

        // Only putting needs at least one item in the inventory; taking is always allowed.
        if(!hasUpgrade && item != InventoryItemPrototypeId.NONE)
        {
            if(SystemHolder.instance.world.data.inventory.getCount(item) == 0)
            {
                actionEnabled = false;
                errorMessage = "Not enough " + itemName;
            }
        }

        // This runs last, so the research message replaces any inventory message.
        if(!world.data.researchData.getUnlocked(requiredResearch))
        {
            actionEnabled = false;
            errorMessage = $"Requires research {requiredResearch}";
        }
    }

    public unsafe void Interact(InteractionMode interactionMode)
    {
        // This check matches IsInteractable, so a latched, filled slot ignores the call.
        if(hasItem && latching)
            return;
        
        World world = SystemHolder.instance.world;
        if(!world.data.researchData.getUnlocked(requiredResearch))
            return;
        
        Prop* prop = world.get(owner.GetComponent<PropBehaviour>().propHandle);

        var hasUpgrade = prop->getUpgraded(this.upgradeIndex);
        // Sends the inverse of the current flag, so the same action both inserts and removes.
        SystemHolder.instance.inputActionManager.add(new SetPropUpgradeSlotData(){
            prop = new PropNetworkIdentifier(owner.GetComponent<PropBehaviour>()),
            index = upgradeIndex,
            upgraded = !hasUpgrade
        });
    }

    public bool IsInteractable(InteractionMode interactionMode){
        if(hasItem && latching)
            return false;
        
        return true;
    }

    public unsafe void HighlightOn()
    {
        if(highlightGO != null)
        {
            highlightGO.SetActive(true);

            Prop* prop = SystemHolder.instance.world.get(owner.GetComponent<PropBehaviour>().propHandle);
            if(prop == null)
                return;
            
            // The indicators are lit when the inventory holds at least one of the slot's item
            // type.
            bool hasInventory = SystemHolder.instance.world.data.inventory.getCount(PropPrototypes.instance[prop->prototypeId].upgradeSlots[upgradeIndex].itemType) > 0;
            // Passing true includes inactive child indicators.
            foreach(var lightGo in highlightGO.GetComponentsInChildren<BaseIndicator>(true))
                lightGo.SetState(hasInventory);
        }
    }

    public void HighlightOff()
    {
        if(highlightGO != null)
        {
            highlightGO.SetActive(false);
        }
    }

    public GameObject GetGameObject(){
        return this.gameObject;
    }

    public unsafe void UpdateVisuals()
    {
        World world = SystemHolder.instance.world;
        Prop* prop = world.get(owner.GetComponent<PropBehaviour>().propHandle);
        
        var item = PropPrototypes.instance[prop->prototypeId].upgradeSlots[this.upgradeIndex].itemType;
        hasItem = prop->getUpgraded(this.upgradeIndex);
        filledIndicator.SetState(hasItem);
        if(couldPutIndicator != null && item != InventoryItemPrototypeId.NONE)
            couldPutIndicator.SetState(hasItem || SystemHolder.instance.world.data.inventory.getCount(item) > 0);

    }

    public override unsafe void resetVisualization()
    {
        base.resetVisualization();
        if(couldPutIndicator != null)
        {
            // Starts off and is only turned on by UpdateVisuals.
            couldPutIndicator.Init(false);
        }

        // Without filledIndicator, hasItem is not refreshed here and the highlight indicators are
        // not reset.
        if(filledIndicator == null)
            return;
        
        World world = SystemHolder.instance.world;
        Prop* prop = world.get(owner.GetComponent<PropBehaviour>().propHandle);
        
        hasItem = prop->getUpgraded(this.upgradeIndex);
        filledIndicator.Init(hasItem);

        if(highlightGO != null)
        {
            foreach(var lightGo in highlightGO.GetComponentsInChildren<BaseIndicator>())
                lightGo.Init(false);
        }

    }
}
