/*
 * Base class for doors. A door is opened by marking upgrade slot 0 as upgraded, and that flag
 * drives the animation indicator and the upgraded indicator. A second indicator follows whether
 * the door's access-level research is unlocked. Interacting queues an input action that sets slot
 * 0, but only while access is unlocked. ErrorMessage is the single check behind both the verb's
 * enabled state and the highlight colour. Sector materials are applied to every
 * DoorSectorMaterialChanger among the children when the stored sector index fits the array.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public abstract class DoorBehaviour : PropBehaviour, IInteractable, IGetHighlighted
{
    public BaseIndicator doorAnimIndicator;
    public BaseIndicator doorAccessPossibleIndicator;
    public Material[] sectorMaterials;
    public int _editorOnlySectorIndex;
    public ResearchId _editorOnlyRequiredResearch = ResearchId.Base;
    public HologramObject highlight;
    public BaseIndicator upgradedIndicator;

    protected DoorBehaviour(PropPrototypeId propPrototypeId) : base(propPrototypeId) { }

    public override unsafe void resetVisualisation(bool isNewlyCreated)
    {
        base.resetVisualisation(isNewlyCreated);
        // Init and OverrideState both take the current upgraded flag, so a reset shows the stored
        // state directly.
        doorAnimIndicator.Init(propHandle.p->getUpgraded(0));
        doorAnimIndicator.OverrideState(propHandle.p->getUpgraded(0));
        if (upgradedIndicator != null) { upgradedIndicator.Init(false); }
        if (doorAccessPossibleIndicator != null)
        {
            doorAccessPossibleIndicator.Init(SystemHolder.instance.world.data.researchData.getUnlocked(propHandle.p->data.door.accessLevel));
            doorAccessPossibleIndicator.OverrideState(SystemHolder.instance.world.data.researchData.getUnlocked(propHandle.p->data.door.accessLevel));
        }
        
        // When the sector index is past the end of the material array, the children keep their
        // current materials.
        if (sectorMaterials.Length > propHandle.p->data.door.sectorIndex)
        {
            DoorSectorMaterialChanger[] sectorChangers = GetComponentsInChildren<DoorSectorMaterialChanger>();
            foreach (var changer in sectorChangers)
            {
                changer.SetMaterial(sectorMaterials[propHandle.p->data.door.sectorIndex]);
            }
        }

        if (highlight != null) { highlight.SetState(false); highlight.HologramVisibility(false); }
    }

    public override unsafe void Update()
    {
        doorAnimIndicator.SetState(propHandle.p->getUpgraded(0));
        if (upgradedIndicator != null) { upgradedIndicator.SetState(propHandle.p->getUpgraded(0)); }
        if (doorAccessPossibleIndicator != null)
        {
            doorAccessPossibleIndicator.SetState(SystemHolder.instance.world.data.researchData.getUnlocked(propHandle.p->data.door.accessLevel));
        }
    }

    public void GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage)
    {
        text = "Hack";
        errorMessage = ErrorMessage();
        // The action is enabled exactly when ErrorMessage finds nothing wrong.
        actionEnabled = errorMessage == "";
    }

    /// <summary>
    /// Checks run in order and the first failure is returned. Locked access research comes first.
    /// After that, if slot 0 names an item type, the inventory must hold at least one of it. An
    /// empty string means the door can be hacked.
    /// </summary>
    public unsafe string ErrorMessage()
    {
        if (!SystemHolder.instance.world.data.researchData.getUnlocked(propHandle.p->data.door.accessLevel)) { return "Insufficient access (" + propHandle.p->data.door.accessLevel + ")"; }
        InventoryItemPrototypeId uiType = PropPrototypes.instance[propHandle.p->prototypeId].upgradeSlots[0].itemType;
        string uiName = "";
        if (uiType != InventoryItemPrototypeId.None) { uiName = InventoryItemPrototypes.instance[uiType].name; }
        if (uiType != InventoryItemPrototypeId.None && SystemHolder.instance.world.data.inventory.getCount(uiType) == 0) { return "Requires 1x " + uiName; }
    
        return "";
    }
    
    public unsafe void Interact(InteractionMode interactionMode)
    {
        if (!SystemHolder.instance.world.data.researchData.getUnlocked(propHandle.p->data.door.accessLevel)) { return; }
        
        // The door is not changed here. Instead, a request to set upgrade slot 0 is queued with
        // the input action manager, naming this prop by PropNetworkIdentifier.
        SetPropUpgradeSlotData data = new SetPropUpgradeSlotData
        {
            prop = new PropNetworkIdentifier(this),
            index = 0,
            upgraded = true
        };
        SystemHolder.instance.inputActionManager.add(data);
    }

    /// <summary>
    /// Once slot 0 is upgraded the door stops offering interaction.
    /// </summary>
    public unsafe bool IsInteractable(InteractionMode interactionMode) { return !propHandle.p->getUpgraded(0); }

    public unsafe void HighlightOn()
    {
        if (highlight == null) { return; }
        // An opened door gets no highlight. Otherwise the hologram's state shows whether hacking
        // would currently succeed.
        if (propHandle.p->getUpgraded(0)) { return; }
        highlight.SetState(ErrorMessage() == "");
        highlight.HologramVisibility(true);
    }

    public void HighlightOff()
    {
        if (highlight == null) { return; }
        highlight.HologramVisibility(false);
    }

    public GameObject GetGameObject() { return gameObject; }
}
