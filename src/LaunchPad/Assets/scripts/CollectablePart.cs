/*
 * A removable piece of a multi-part collectable prop, whose name, research requirement and item
 * data come from Constants.multiPartCollectableMap keyed by the owner's prototype id and this
 * part's partIndex. Init must run first, because it fills childParts, which the collection checks
 * walk. A part can be collected only when its research is unlocked and every part nested below it
 * can be collected. ErrorMessage repeats that check to produce the prompt text. Interaction hands
 * the part to the owner's MultiPartCollectable, and the tooltip lists the item needed and the
 * items gained.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;
using Unity.VisualScripting;

public class CollectablePart : MachinePart, IInteractable, IGetHighlighted, TooltipProvider
{
    /// <summary>
    /// Every CollectablePart below this one in the hierarchy, not only direct children; it stays
    /// null until Init runs.
    /// </summary>
    private CollectablePart[] childParts;
    public int partIndex;
    private GameObject highlight;

    public string verb = "Disassemble";

    public void Init()
    {
        // GetComponentsInChildren also returns the component on this object itself, so it is
        // filtered out to avoid infinite recursion in CanBeCollected.
        childParts = GetComponentsInChildren<CollectablePart>().Where(c => c != this).ToArray();
        this.highlight = GameObject.Find("Highlight");
    }

    public string GetPartName()
    {
        var prop = owner.GetComponent<MultiPartCollectable>().PropPrototypeId;
        return Constants.multiPartCollectableMap[prop][partIndex].name;
    }

    public bool CanBeCollected()
    {
        var prop = owner.GetComponent<MultiPartCollectable>().PropPrototypeId;
        var data = Constants.multiPartCollectableMap[prop][partIndex];

        // The research lock is checked before nested parts, so a locked part fails even when it
        // has no children.
        var reseachACtive = SystemHolder.instance.world.data.researchData.getUnlocked(data.requiredResearchId);
        if (!reseachACtive)
            return false;

        if (childParts.Length == 0)
            return true;

        foreach (var childPart in childParts)
        {
            if (!childPart.CanBeCollected())
                return false;
        }
        return true;
    }

    public string ErrorMessage()
    {
        var prop = owner.GetComponent<MultiPartCollectable>().PropPrototypeId;
        var data = Constants.multiPartCollectableMap[prop][partIndex];

        var reseachActive = SystemHolder.instance.world.data.researchData.getUnlocked(data.requiredResearchId);
        if (!reseachActive)
            return $"Requires research {data.requiredResearchId}";

        foreach (var childPart in childParts)
        {
            // Reports only the first blocking child, capitalised, for example "Cover must be
            // removed first", rather than that child's own reason.
            if (childPart.ErrorMessage() != "")
                return childPart.GetPartName().FirstCharacterToUpper() + " must be removed first";
        }

        return "";
    }

    public unsafe List<int> GetCollectedIndexes()
    {
        var prop = owner.GetComponent<MultiPartCollectable>().propHandle.p;

        List<int> rType = new List<int>();
        // An already collected part contributes nothing, not even its nested parts.
        if(prop->data.multiPart.getCollected(partIndex))
            return rType;
         
        // For example, uncollected part 0 with one collectable uncollected child at index 2 yields
        // [0, 2].
        rType.Add(partIndex);

        foreach(var childPart in childParts)
        {
            if(childPart.CanBeCollected())
            {
                var z = childPart.GetCollectedIndexes();
                rType = rType.Concat(z).ToList();
            }
        }

        return rType;
    }
    
    public void GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage){
        var prop = owner.GetComponent<MultiPartCollectable>().PropPrototypeId;
        var data = Constants.multiPartCollectableMap[prop][partIndex];

        // For example, "Disassemble" + prop name + capitalised part name.
        text = verb + " " + PropPrototypes.instance[prop].name + " " + data.name.FirstCharacterToUpper();
        errorMessage = ErrorMessage();
        // The action is enabled exactly when ErrorMessage returns an empty string.
        actionEnabled = errorMessage == "";
    }

    public void Interact(InteractionMode interactionMode){
        owner.GetComponent<MultiPartCollectable>().CollectPart(this);
    }

    public bool IsInteractable(InteractionMode interactionMode){
        return true;
    }

    public void HighlightOn()
    {
    }

    public void HighlightOff()
    {
    }

    public GameObject GetGameObject(){
        return this.gameObject;
    }

    public TooltipElement createTooltip()
    {
        TooltipElement root = new TooltipElement();
        
        var prop = owner.GetComponent<MultiPartCollectable>().PropPrototypeId;
        var data = Constants.multiPartCollectableMap[prop][partIndex];

        // NONE means no item is needed, so no requirement line is added.
        if (data.neededItem != InventoryItemPrototypeId.NONE)
        {
            var text = new Label() { text = $"Requires 1x {data.neededItem} to remove" };
            text.AddToClassList("hudtext");
            root.Add(text);
        }
        
        if (data.obtainedItem != InventoryItemPrototypeId.NONE)
        {
            var text = new Label() { text = $"Gives {data.obtainedAmount}x {data.obtainedItem} when removed" };
            text.AddToClassList("hudtext");
            root.Add(text);
        }

        return root;
    }

    public void updateTooltip(TooltipElement tooltip)
    {
        
    }
}
