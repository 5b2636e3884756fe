/*
 * Turns slot-crafter interactions into queued input actions rather than changing the prop
 * directly. The actions are: choose the next unlocked recipe, collect a slot's output, toggle a
 * slot's input, or switch on every empty slot. A recipe counts as unlocked when the research
 * required by its output item's recipe is unlocked.
 */
using System.Collections.Generic;
using System.Linq;

public abstract class SlotCrafterBehavior : PropBehaviour, TooltipProvider
{
    protected SlotCrafterBehavior(PropPrototypeId id) : base(id)
    {
    }

    private unsafe SlotCrafterData data => propHandle.p->data.slotCrafter;

    private List<InventoryItemPrototypeId> unlockedRecipes()
    {
        var world = SystemHolder.instance.world;
        return Constants.fabricatorRecipes.Keys
            .Where(key => world.data.researchData.getUnlocked(InventoryItemPrototypes.instance[Constants.fabricatorRecipes[key].outputId].recipe.requiredResearch))
            .ToList();
    }

    public bool AnyRecipeAvailable()
    {
        // True only when an unlocked recipe other than the current one exists, so NextRecipe would
        // change something.
        return unlockedRecipes().Any(key => key != data.recipe);
    }

    public void NextRecipe()
    {
        var keys = Constants.fabricatorRecipes.Keys.ToList();
        var unlocked = unlockedRecipes();
        // Steps forward from the current recipe in key order and wraps round, so the current
        // recipe is tried last. If the current recipe is not a key, IndexOf gives -1 and the
        // search starts at the first key.
        for (int i = 1; i <= keys.Count; i++)
        {
            var key = keys[(keys.IndexOf(data.recipe) + i) % keys.Count];
            if (unlocked.Contains(key))
            {
                SystemHolder.instance.inputActionManager.add(new SetSlotCrafterRecipeData { prop = new PropNetworkIdentifier(this), recipe = key });
                return;
            }
        }
    }

    public void InteractWithSlot(int slotIndex)
    {
        // A slot holding output is collected; otherwise its input flag is flipped.
        if (data.getOutput(slotIndex))
        {
            SystemHolder.instance.inputActionManager.add(new CollectSlotCrafterOutputData { prop = new PropNetworkIdentifier(this), slotIndex = slotIndex });
            return;
        }
        SystemHolder.instance.inputActionManager.add(new SetSlotCrafterInputData { prop = new PropNetworkIdentifier(this), slotIndex = slotIndex, value = !data.getInput(slotIndex) });
    }

    public void SuperInteraction()
    {
        for (int slot = 0; slot < data.slotCount; slot++)
        {
            if (!data.getInput(slot) && !data.getOutput(slot))
            {
                SystemHolder.instance.inputActionManager.add(new SetSlotCrafterInputData { prop = new PropNetworkIdentifier(this), slotIndex = slot, value = true });
            }
        }
    }
}
