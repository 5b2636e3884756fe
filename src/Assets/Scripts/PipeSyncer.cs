using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/**
 * This class is in charge of the pipe pool system.
 *
 * Rather than instantiate and destroy GameObjects for each pipe prop, thousands of which can be created in some factory setups, which causes major slowdown,
 * we instantiate a pool of pipes. When a pipe is added to the world, this is synced by getting an object from the pool and setting it up as a live pipe. When
 * a pipe needs to be removed the object is deactivated and returned to the pool.
 */

public class PipeSyncer
{
    private struct PipeKey : IEquatable<PipeKey>
    {
        public ConnectionPair connection;
        public PipeType pipeType;

        public bool Equals(PipeKey other)
        {
            return connection.Equals(other.connection) && pipeType == other.pipeType;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(connection, (int)(byte)pipeType);
        }
    }

    private World world;

    private Dictionary<PipeType, PipeBody> pipePrefabs = new Dictionary<PipeType, PipeBody>();
    private Dictionary<PipeType, GameObjectPool<PipeBody>> objectPools = new Dictionary<PipeType, GameObjectPool<PipeBody>>();
    private Dictionary<PipeKey, PipeBody> liveObjects = new Dictionary<PipeKey, PipeBody>();

    public PipeSyncer(World world)
    {
        this.world = world;

        foreach (PipeType pipeType in Enum.GetValues(typeof(PipeType)))
        {
            pipePrefabs[pipeType] = Resources.Load<GameObject>("PipePrefabReal" + pipeType.ToString()).GetComponent<PipeBody>();
            SUtil.ReleaseAssert(pipePrefabs[pipeType] != null);
            objectPools[pipeType] = new GameObjectPool<PipeBody>();
        }
    }

    unsafe private bool isStillAlive(PipeBody liveObject)
    {
        if (!world.directedConnections.Contains(liveObject.connection))
        {
            return false;
        }

        ConnectionPoint* a = world.get(liveObject.connection.a);
        ConnectionPoint* b = world.get(liveObject.connection.b);
        float aDist = (a->getPosition(world) - SystemHolder.instance.playerObject.transform.position).sqrMagnitude;
        float bDist = (b->getPosition(world) - SystemHolder.instance.playerObject.transform.position).sqrMagnitude;
        if (Math.Min(aDist, bDist) > 100.0f * 100.0f)
        {
            return false;
        }
        return true;
    }

    unsafe public void sync(bool isInitialSync)
    {
        List<PipeKey> livePipeKeysToRemove = null;
        foreach (var liveObject in liveObjects)
        {
            if (!isStillAlive(liveObject.Value))
            {
                PipeBody body = liveObject.Value;
                objectPools[liveObject.Key.pipeType].destroy(body);
                if (livePipeKeysToRemove == null)
                {
                    livePipeKeysToRemove = new List<PipeKey>();
                }
                livePipeKeysToRemove.Add(liveObject.Key);
            }
        }
        if (livePipeKeysToRemove != null)
        {
            foreach (var livePipeKey in livePipeKeysToRemove)
            {
                liveObjects.Remove(livePipeKey);
            }
        }

        foreach (var connection in world.directedConnections)
        {
            ConnectionPoint* a = world.get(connection.a);
            ConnectionPoint* b = world.get(connection.b);
            float aDist = (a->getPosition(world) - SystemHolder.instance.playerObject.transform.position).sqrMagnitude;
            float bDist = (b->getPosition(world) - SystemHolder.instance.playerObject.transform.position).sqrMagnitude;
            float minDist = Math.Min(aDist, bDist);
            if (minDist > 90.0f * 90.0f)
            {
                continue;
            }

            PipeKey pipeKey = new PipeKey { connection = connection, pipeType = a->pipeType };
            PipeBody body = null;
            if (!liveObjects.TryGetValue(pipeKey, out body))
            {
                body = objectPools[pipeKey.pipeType].instantiate(pipePrefabs[pipeKey.pipeType]);
                liveObjects[pipeKey] = body;
                body.transform.SetParent(SystemHolder.instance.liveListObject.transform);
                bool useDelay = !isInitialSync && minDist < 50.0f * 50.0f;
                body.setup(connection, useDelay);
            }
        }
    }
}
