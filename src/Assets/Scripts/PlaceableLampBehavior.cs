/*
 * A movable lamp prop that can be disintegrated. Each visual reset turns its light back on.
 * Disintegration is queued as an input action instead of being applied at once.
 */
using UnityEngine;

public class PlaceableLampBehavior : PropBehaviour, IAmMovable, IDisintegrate
{
    public PlaceableLampBehavior() : base(PropPrototypeId.PlaceableLamp)
    {
    }

    public PropHandle GetHandle()
    {
        return this.propHandle;
    }

    public override void resetVisualisation(bool isNewlyCreated)
    {
        base.resetVisualisation(isNewlyCreated);

        // Only the first Light found on this object or its children is re-enabled.
        var lights = GetComponentInChildren<Light>();
        lights.enabled = true;
    }

    public void Disintegrate(InteractionMode interactionMode)
    {
        // The interaction mode is ignored, and the prop is identified by a network identifier.
        SystemHolder.instance.inputActionManager.add(new DisintegrateData
        {
            prop = new PropNetworkIdentifier(this)
        });    
    }

    public bool CanBeDisintegrated(InteractionMode interactionMode)
    {
        return true;
    }

    public InventoryItemPrototypeId GetCost(InteractionMode interactionMode)
    {
        return InventoryItemPrototypeId.None;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

}
