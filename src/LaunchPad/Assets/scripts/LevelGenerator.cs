/*
 * Lays out the level as a grid of chunk prefabs spaced 90 units apart, each chosen and rotated by
 * a fixed-seed System.Random, so the same prefab list gives the same layout each run.
 * LevelGeneratorSystem decides which sides of each cell are open. Each chunk's door objects are
 * switched to match those openings after allowing for the chunk's rotation. Machine spawn points
 * are gathered from every chunk's MachineLocations children, and one SourceFlux prop is allocated
 * in the world at a fixed position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

public class LevelGenerator : MonoBehaviour
{
    public List<GameObject> chunkPrefabs;
    public GameObject doorPrefab;

    /// <summary>
    /// Side length of one grid cell in world units; cell x=2, y=3 lands at (180, 0, 270).
    /// </summary>
    const float chunkSize = 90;

    public void PlaceSectors()
    {
        Debug.Log("LevelGenerator::Start");

        int sectorCount = 5;
        LevelGeneratorSystem generatedMap = new LevelGeneratorSystem();
        generatedMap.generate(sectorCount, sectorCount);

        Array2D<Sector> spawnedSectors = new Array2D<Sector>(5, 5);

        // Each cell draws its rotation first and then its prefab, so reordering or adding draws
        // changes every later cell.
        Random r = new Random(1234);

        for (int x = 0; x < generatedMap.width; x++)
        {
            for (int y = 0; y < generatedMap.width; y++)
            {
                int rotationIndex = r.Next(0, 4);

                Quaternion rotation = Quaternion.Euler(0, rotationIndex * 90, 0);

                GameObject newSector = Instantiate(chunkPrefabs[r.Next(chunkPrefabs.Count)], new Vector3(x, 0, y) * chunkSize, rotation, transform);
                newSector.gameObject.name = "chunk_" + y + "_" + x;

                var sector = new Sector();
                sector.sector = newSector;

                // Spawn points are read after instantiation, so they hold world-space values that
                // include the chunk's rotation. Every chunk prefab needs a MachineLocations child,
                // or Find returns null.
                var spawnPoints = newSector.transform.Find("MachineLocations");
                for (int i = 0; i < spawnPoints.childCount; i++)
                {
                    sector.machineSpawnPoints.Add(new PositionAndRotation() { position = spawnPoints.GetChild(i).position, eulerRotation = spawnPoints.GetChild(i).eulerAngles });
                }
                spawnedSectors.set(y, x, sector);

                // Each local door side is looked up in the map under a direction shifted by
                // rotationIndex. With rotationIndex 1, North reads (Direction)1, East
                // (Direction)2, South (Direction)3 and West (5+3)%4 = (Direction)0.
                Direction realNorth = (Direction)(rotationIndex % 4);
                Direction realEast = (Direction)((4+1 + rotationIndex) % 4);
                Direction realSouth = (Direction)((4+2 + rotationIndex) % 4);
                Direction realWest = (Direction)((4+3 + rotationIndex) % 4);
                
                setDoorOpen(newSector, "North", generatedMap.getOpen(y, x, realNorth), realNorth);
                setDoorOpen(newSector, "South", generatedMap.getOpen(y, x, realSouth), realSouth);
                setDoorOpen(newSector, "East", generatedMap.getOpen(y, x, realEast), realEast);
                setDoorOpen(newSector, "West", generatedMap.getOpen(y, x, realWest), realWest);
                
            }
        }

        List<PropPrototypeId> machineIds = new List<PropPrototypeId>();

        machineIds.Add(PropPrototypeId.SourceFlux);

        World world = SystemHolder.instance.world;

        unsafe
        {
            // The slot is allocated and its fields are filled through the pointer before setupProp
            // receives the prop.
            Prop* source = world.get(world.props.allocate());
            (*source).prototypeId = PropPrototypeId.SourceFlux;
            (*source).position = new Vec3f(160.11237f, 0.079995155f, 154.47733f); 
            (*source).eulerRotation = Quaternion.identity.eulerAngles;
            PropLogic.setupProp(world, source);
        }
        
        var spawnLocations = new List<PositionAndRotation>();
        foreach (var sector in spawnedSectors.data)
        {
            spawnLocations.AddRange(sector.machineSpawnPoints);
        }

        spawnLocations.shuffle(r);

        // Pushes the new chunks' transforms to the physics engine, so their colliders match their
        // placement before any later physics query.
        Physics.SyncTransforms();
    }

    private struct PositionAndRotation
    {
        public Vec3f position;
        public Vec3f eulerRotation;
    }

    private class Sector
    {
        public GameObject sector;
        public List<PositionAndRotation> machineSpawnPoints = new List<PositionAndRotation>();
    }

    /// <summary>
    /// Depth-first search that checks each child's name before searching that child's subtree. It
    /// returns the first match, or null if none matches, and never tests obj itself.
    /// </summary>
    static GameObject FindRecursive(GameObject obj, string name)
    {
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            GameObject child = obj.transform.GetChild(i).gameObject;
            if(child.name == name) return child;

            GameObject childChild = FindRecursive(child, name);
            if (childChild != null) return childChild;
        }

        return null;
    }

    /// <summary>
    /// Activates one of the side's two door objects and deactivates the other. Both
    /// Door.Open.&lt;side&gt;_0 and Door.Closed.&lt;side&gt;_0 must exist below the chunk, since
    /// FindRecursive returns null for a missing name.
    /// </summary>
    void setDoorOpen(GameObject chunk, string side, bool open, Direction realSide)
    {
        FindRecursive(chunk, "Door.Open." + side + "_0").SetActive( open);
        FindRecursive(chunk, "Door.Closed." + side + "_0").SetActive(!open);
    }
}
