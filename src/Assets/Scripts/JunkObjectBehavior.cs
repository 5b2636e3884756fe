/*
 * Junk prop that the player can disintegrate. Its cost and mesh are read from the prop's junk data
 * in the world, not from the editor-only fields. Disintegration is not applied here; it is queued
 * as a DisintegrateData input action that names this prop.
 */
using UnityEngine;
using UnityEngine.Serialization;


public class JunkObjectBehavior : PropBehaviour, IDisintegrate
{
    /// <summary>
    /// FormerlySerializedAs keeps values saved under the old field names; the runtime methods below
    /// read propHandle data instead.
    /// </summary>
    [FormerlySerializedAs("givenItem")] 
    public InventoryItemPrototypeId editorOnly_givenItem;
    [FormerlySerializedAs("neededItem")] 
    public InventoryItemPrototypeId editorOnly_neededItem;
    public Mesh[] meshes;
    [FormerlySerializedAs("meshIndex")]
    public int editorOnly_meshIndex;

    public JunkObjectBehavior() : base(PropPrototypeId.JunkObject)
    {
    }

    public void Disintegrate(InteractionMode interactionMode)
    {
        SystemHolder.instance.inputActionManager.add(new DisintegrateData
        {
            prop = new PropNetworkIdentifier(this)
        });    
    }

    unsafe public bool CanBeDisintegrated(InteractionMode interactionMode)
    {
        var cost = propHandle.p->data.junk.neededItem;
        // A cost of None always allows it; otherwise at least one of the needed item must be in
        // the inventory. interactionMode is not consulted.
        return cost == InventoryItemPrototypeId.None || 
               SystemHolder.instance.world.data.inventory.getCount(cost) > 0;
    }

    unsafe public InventoryItemPrototypeId GetCost(InteractionMode interactionMode)
    {
        return propHandle.p->data.junk.neededItem;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    unsafe public override void resetVisualisation(bool isNewlyCreated)
    {
        base.resetVisualisation(isNewlyCreated);

        var junkType = propHandle.p->data.junk.meshIndex;
        var mainMesh = GetComponent<MeshFilter>();
        // meshIndex from the world data indexes the meshes array directly, so it must be below
        // meshes.Length.
        mainMesh.mesh = meshes[junkType];
    }
}
