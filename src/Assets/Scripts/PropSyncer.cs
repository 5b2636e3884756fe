/*
 * Mirrors the World's props as Unity PropBehaviour objects, keyed in liveObjects by prop handle.
 * adoptScene runs once after scene load: each PropBehaviour already in the scene gets a newly
 * allocated world prop, its transform and editor fields are copied in, then all visuals are reset
 * and placed pipes connected. sync runs after each simulation step: it instantiates a prefab for
 * every allocated prop with no object yet and destroys objects whose handle no longer resolves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public unsafe class PropSyncer
{
    private World world;
    /// <summary>
    /// One behaviour per prop handle; a key being present is what stops sync from instantiating a
    /// second object for that prop.
    /// </summary>
    private Dictionary<PropHandle, PropBehaviour> liveObjects = new Dictionary<PropHandle, PropBehaviour>();

    public PropSyncer(World world)
    {
        this.world = world;
    }

    /// <summary>
    /// Gives null when the handle has no live object.
    /// </summary>
    public PropBehaviour tryGet(PropHandle handle)
    {
        return liveObjects.TryGetValue(handle, out var behaviour) ? behaviour : null;
    }

    public void adoptScene()
    {
        var behaviours = Object.FindObjectsByType<PropBehaviour>(FindObjectsSortMode.None);
        foreach (var behaviour in behaviours)
        {
            var handle = world.props.allocate();
            var prop = world.get(handle);
            prop->prototypeId = behaviour.PropPrototypeId;
            prop->position = behaviour.transform.position;
            prop->eulerRotation = behaviour.transform.eulerAngles;
            // Editor fields are copied after PropLogic.setupProp has run on the prop, and the
            // goal-sink case reads node 0 at that point.
            PropLogic.setupProp(world, prop);
            copyEditorFields(behaviour, prop);
            behaviour.propHandle = handle;
            liveObjects[handle] = behaviour;
        }
        // Visuals are reset in a second pass, only once every scene behaviour has its handle and
        // an entry in liveObjects.
        foreach (var behaviour in behaviours)
        {
            behaviour.resetVisualisation(true);
        }
        // Pipe ends are connected last, after all scene props have been allocated.
        foreach (var pipe in Object.FindObjectsByType<PlaceablePipeMidpoint>(FindObjectsSortMode.None))
        {
            NodeLogic.connect(world, pipe.start.handle, pipe.end.handle);
        }
    }

    /// <summary>
    /// Picks the case by the behaviour's runtime type; types with no case keep what setup gave
    /// them.
    /// </summary>
    private void copyEditorFields(PropBehaviour behaviour, Prop* prop)
    {
        switch (behaviour)
        {
            case JunkObjectBehavior junk:
                prop->data.junk = new JunkData { givenItem = junk.editorOnly_givenItem, neededItem = junk.editorOnly_neededItem, meshIndex = junk.editorOnly_meshIndex };
                break;
            case BrokenPipeBehaviour brokenPipe:
                // Writes only meshIndex into data.junk and leaves its other fields unchanged.
                prop->data.junk.meshIndex = brokenPipe.meshIndex;
                break;
            case CollectableItemBehavior collectable:
                prop->data.collectable = new CollectableData { givenItem = collectable.editorOnly_givenItem, amount = collectable.editorOnly_amount };
                break;
            case DoorBehaviour door:
                prop->data.door = new DoorData { accessLevel = door._editorOnlyRequiredResearch, sectorIndex = door._editorOnlySectorIndex };
                break;
            case EndGoalSinkBehaviour goalSink:
                // Walks prop, node 0, connection point 0 and sets that point's fixed fluid, which
                // also marks the world data dirty.
                world.get(world.get(prop->getNode(0))->getConnectionPoint(0))->setStaticItemType(world, goalSink.editorOnly_startingInput);
                break;
            case MultiSourceBehaviour source:
                prop->setUpgraded(0, source.editorOnly_firstSourceActive);
                break;
            case RefreshableLootBehavior rack:
                prop->data.refreshable.givenItem = rack.editorOnly_givenItem;
                prop->data.refreshable.maxAmount = rack.editorOnly_maxAmount;
                prop->data.refreshable.amountPerPull = rack.editorOnly_amountPerPull;
                // storedAmount starts at maxAmount, so a rack begins full.
                prop->data.refreshable.storedAmount = rack.editorOnly_maxAmount;
                break;
            case ResearchNodeBehaviour researchNode:
                prop->data.researchNode.researchId = researchNode.editorOnly_researchId;
                break;
        }
    }

    public void sync()
    {
        for (int i = 0; i < world.props.slabs.size; i++)
        {
            Prop* prop = world.props.slabs.get(i);
            // Skips free slab slots and props that already have an object.
            if (!prop->slabHeader.allocated || liveObjects.ContainsKey(prop->getHandleToSelf()))
            {
                continue;
            }
            var prefab = PropPrototypes.instance[prop->prototypeId].prefab;
            // A prop with no prefab gets no entry, so each later sync checks it again.
            if (prefab == null)
            {
                continue;
            }
            var behaviour = Object.Instantiate(prefab, prop->position, Quaternion.Euler(prop->eulerRotation), SystemHolder.instance.liveListObject.transform);
            behaviour.propHandle = prop->getHandleToSelf();
            liveObjects[behaviour.propHandle] = behaviour;
            behaviour.resetVisualisation(true);
        }

        // ToList snapshots the stale entries first, since removing from a Dictionary while
        // enumerating it throws.
        foreach (var live in liveObjects.Where(live => world.tryGet(live.Key) == null).ToList())
        {
            // Deactivating first hides the object at once, as Object.Destroy only takes effect at
            // the end of the frame.
            live.Value.gameObject.SetActive(false);
            Object.Destroy(live.Value.gameObject);
            liveObjects.Remove(live.Key);
        }
    }
}
