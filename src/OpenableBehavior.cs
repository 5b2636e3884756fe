/*
 * Openable prop that refreshes its open socket's visuals each frame and can be disintegrated for
 * one disintegrator charge. As with junk objects, the disintegration is queued as an input action
 * naming this prop rather than applied here.
 */
using UnityEngine;

public class OpenableBehavior : PropBehaviour, IDisintegrate
{
    public ItemSocket openSocket;

    public OpenableBehavior(PropPrototypeId id) : base(id)
    {
    }

    unsafe public override void Update()
    {
        // No socket assigned, exit early
        if (openSocket == null) return;
        
        var world = SystemHolder.instance.world;
        // Looks the prop up against the prototype id fixed at construction by the base class.
        var prop = world.tryGet(propHandle, PropPrototypeId);
        if (prop == null)
        {
            //Living in an editor state where we don't want to do anything
            return;
        }
        
        openSocket.UpdateVisuals();
    }
    public void Disintegrate(InteractionMode interactionMode)
    {
        SystemHolder.instance.inputActionManager.add(new DisintegrateData
        {
            prop = new PropNetworkIdentifier(this)
        });
    }

    public bool CanBeDisintegrated(InteractionMode interactionMode)
    {
        // Needs at least one disintegrator charge in the inventory, whatever the interaction mode.
        return SystemHolder.instance.world.data.inventory.getCount(InventoryItemPrototypeId.DisintegratorCharge) > 0;
    }

    public InventoryItemPrototypeId GetCost(InteractionMode interactionMode)
    {
        return InventoryItemPrototypeId.DisintegratorCharge;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

}
