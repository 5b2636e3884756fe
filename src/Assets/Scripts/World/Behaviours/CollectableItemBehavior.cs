/*
 * Prop behaviour for a pickup that grants an inventory item. The action label and tooltip are
 * built from the item stored in the prop's native data. Interacting does not collect directly; it
 * only queues a collect request with the input action manager.
 */
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Serialization;

public class CollectableItemBehavior : PropBehaviour, IInteractable, TooltipProvider
{   
    /// <summary>
    /// Editor-side values; the attribute lets data serialized under givenItem still load here. The
    /// runtime label and tooltip read the prop data instead.
    /// </summary>
    [FormerlySerializedAs("givenItem")] 
    public InventoryItemPrototypeId editorOnly_givenItem = InventoryItemPrototypeId.GreenSlate;
    [FormerlySerializedAs("amount")] 
    public int editorOnly_amount = 1;
    
    public CollectableItemBehavior(PropPrototypeId propPrototypeId) : base(propPrototypeId) { }

    public unsafe void GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage)
    {
        // With amount set to 3, the label still shows only the item name, for example "Take"
        // followed by that name.
        text = "Take " + InventoryItemPrototypes.instance[ propHandle.p->data.collectable.givenItem].name;

        actionEnabled = true;  
        errorMessage = "";
    }

    public void Interact(InteractionMode interactionMode)
    {
        // The request names this prop by its network identifier, so collection happens when the
        // queued action is processed.
        SystemHolder.instance.inputActionManager.add(new CollectCollectableData { prop = new PropNetworkIdentifier(this) });
    }
    public bool IsInteractable(InteractionMode interactionMode) { return true; }
    public GameObject GetGameObject() { return gameObject; }

    public override unsafe TooltipElement createTooltip()
    {
        TooltipElement tooltip = new TooltipElement();
        var prop = propHandle.p;
        
        InventoryItemPrototypes.instance.addItemTooltip(tooltip, prop->data.collectable.givenItem);
        return tooltip;
    }
}
