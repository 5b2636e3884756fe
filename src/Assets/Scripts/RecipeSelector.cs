/*
 * Drives one recipe button on a machine: it shows whether its recipe can be crafted and, when
 * used, queues a purchase action for the owning prop. GetPrimaryVerb and doVisualUpdate apply the
 * same checks on research, Machine Maker charge, a blocked output platform and Obtainium cost.
 * GetPrimaryVerb uses them to build the prompt, and doVisualUpdate uses them to pick which of
 * three child objects to show. Update refreshes the visuals only every sixth tick, offset by the
 * object's instance ID. Interact sends a BuyMachineData for a Machine Maker owner or a BuyItemData
 * for a Vending Machine owner.
 */
using UnityEngine;
using static InventoryItemPrototypes;

public class RecipeSelector : MachinePart, IInteractable, TooltipProvider
{
    public enum RecipeState
    {
        Locked,
        Unlocked,
        Selected,
    }

    public InventoryItemPrototypeId recipeToSet;

    [System.NonSerialized] InventoryItemPrototypeId ownerRecipe;
    public RecipeState state = RecipeState.Unlocked;

    public GameObject lockedObject;
    public GameObject unlockedObject;
    public GameObject selectedObject;

    /// <summary>
    /// Checks run in a fixed order, and the first failure sets the prompt and disables the action;
    /// errorMessage is always empty. For example, an unresearched recipe reports only that, even if
    /// Obtainium is also short.
    /// </summary>
    public void GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage) {
        var recipe = InventoryItemPrototypes.instance[recipeToSet].recipe;
        string name = InventoryItemPrototypes.instance[recipeToSet].name;

        if (!SystemHolder.instance.world.data.researchData.getUnlocked(recipe.requiredResearch)) {
            text = string.Format("Recipe not researched {0}", recipe.requiredResearch);
            actionEnabled = false;
            errorMessage = "";
            return;
        }

        unsafe {
            // The charge and output checks apply only when the owner prop is a Machine Maker;
            // other owners go straight to the cost check.
            Prop* p = owner.gameObject.GetComponent<PropBehaviour>().propHandle.p;
            if (p->prototypeId == PropPrototypeId.MachineMaker && p->data.machineMaker.storedGoalJuice < Constants.machineMakerGoalJuiceNeeded) {
                text = "Machine Maker not charged";
                actionEnabled = false;
                errorMessage = "";
                return;
            }

            if (p->prototypeId == PropPrototypeId.MachineMaker && PropLogic.IsMakerOutputFull(SystemHolder.instance.world, p)) {
                text = "Output platform blocked";
                actionEnabled = false;
                errorMessage = "";
                return;
            }
        }

        if (InventoryItemPrototypes.instance[recipeToSet].recipe.cost > SystemHolder.instance.world.data.inventory.getCount(InventoryItemPrototypeId.Obtainium)) {
            text = "Not enough Obtainium";
            actionEnabled = false;
            errorMessage = "";
            return;
        }

        text = "Craft " + name;
        actionEnabled = true;
        errorMessage = "";
    }

    /// <summary>
    /// A Locked state makes this a no-op; otherwise the owner prop's prototype picks the action
    /// type.
    /// </summary>
    public unsafe void Interact(InteractionMode interactionMode) {
        if (state == RecipeState.Locked) {
            return;
        }

        var prop = owner.GetComponent<PropBehaviour>().propHandle.p;
        unsafe {
            if (prop->prototypeId == PropPrototypeId.MachineMaker) {
                SystemHolder.instance.inputActionManager.add(new BuyMachineData { machineToBuy = InventoryItemPrototypes.instance[recipeToSet].placedBuildingId, machineMaker = new PropNetworkIdentifier(prop) });
                return;
            }

            if (prop->prototypeId == PropPrototypeId.VendingMachine) {
                SystemHolder.instance.inputActionManager.add(new BuyItemData { itemToBuy = recipeToSet });
                return;
            }
        }

        // Reached only when the owner prop is neither a Machine Maker nor a Vending Machine.
        SUtil.ReleaseAssert(false, "");
    }

    public bool IsInteractable(InteractionMode interactionMode) {
        return true;
    }

    public GameObject GetGameObject() {
        return gameObject;
    }

    // Update is called once per frame
    void Update() {
        ulong updateEveryTicks = 6;
        // Spreads refreshes across selectors: an instance ID of 20 gives residue 2, so it updates
        // on ticks 2, 8, 14 and so on. Negative IDs wrap to a large ulong but still map to one
        // fixed residue.
        if ((ulong)(long)gameObject.GetInstanceID() % updateEveryTicks == SystemHolder.instance.world.data.currentTick % updateEveryTicks) {
            doVisualUpdate();
        }
    }

    void doVisualUpdate() {
        var recipe = InventoryItemPrototypes.instance[recipeToSet];

        bool recipeAvailable = SystemHolder.instance.world.data.researchData.getUnlocked(recipe.recipe.requiredResearch);

        bool machineBlocked = recipe.recipe.cost > SystemHolder.instance.world.data.inventory.getCount(InventoryItemPrototypeId.Obtainium);
        bool machineNotCharged = false;
        bool outputFull = false;
        unsafe {
            var prop = owner.gameObject.GetComponent<PropBehaviour>().propHandle.p;
            if (prop->prototypeId == PropPrototypeId.MachineMaker) {
                machineNotCharged = prop->data.machineMaker.storedGoalJuice < Constants.machineMakerGoalJuiceNeeded;
            }
            if (prop->prototypeId == PropPrototypeId.MachineMaker) {
                outputFull = PropLogic.IsMakerOutputFull(SystemHolder.instance.world, prop);
            }
        }

        // Exactly one of the three objects is active: locked when unresearched, unlocked when
        // researched but blocked, and selected when craftable.
        lockedObject.SetActive(!recipeAvailable);
        unlockedObject.SetActive(recipeAvailable && (machineBlocked || machineNotCharged || outputFull));
        selectedObject.SetActive(recipeAvailable && !(machineBlocked || machineNotCharged || outputFull));
    }

    public void setOwnerRecipe(InventoryItemPrototypeId newRecipe) {
        ownerRecipe = newRecipe;
        doVisualUpdate();
    }

    public TooltipElement createTooltip() {
        TooltipElement tooltip = new TooltipElement();
        InventoryItemPrototypes.instance.addItemTooltip(tooltip, recipeToSet, true, true, true);
        return tooltip;
    }

    public void updateTooltip(TooltipElement tooltip) {
    }
}
