/*
 * Holds the game state: three slab pools, the world data, a set of directed connections, and goal
 * lists and maps. get and free go straight to the matching pool and throw on a stale handle, while
 * tryGet returns null instead. One tryGet overload also returns null when the prop's prototype is
 * not the expected one. The scratch collections are public fields shared by every caller, and
 * nothing here clears them.
 */
using System.Collections.Generic;

public unsafe class World
{
    /// <summary>
    /// Each kind has its own pool, so a prop, a node and a connection point can share a slot number
    /// without clashing.
    /// </summary>
    public SlabPool<Prop, PropHandle> props = new SlabPool<Prop, PropHandle>();
    public SlabPool<Node, NodeHandle> nodes = new SlabPool<Node, NodeHandle>();
    public SlabPool<ConnectionPoint, ConnectionPointHandle> connectionPoints = new SlabPool<ConnectionPoint, ConnectionPointHandle>();
    // Life support starts full: a month's worth of points, as PropLogic.calculateLifeSupportDecayPerSecond spends them.
    public WorldData data = new WorldData { inventory = new Inventory(), goalData = new GoalData { lifeSupportPointsRemaining = 3600 * 24 * 30 } };

    public HashSet<ConnectionPair> directedConnections = new HashSet<ConnectionPair>();
    public List<PropHandle> goals = new List<PropHandle>();
    public Dictionary<PropHandle, PropHandle> goalSinkToGoalMap = new Dictionary<PropHandle, PropHandle>();

    public List<int> scratchIntList = new List<int>();
    public HashSet<int> scratchIntSet1 = new HashSet<int>();
    public HashSet<int> scratchIntSet2 = new HashSet<int>();

    public Prop* get(PropHandle h) => props.get(h);
    public Node* get(NodeHandle h) => nodes.get(h);
    public ConnectionPoint* get(ConnectionPointHandle h) => connectionPoints.get(h);

    public Prop* tryGet(PropHandle h) => props.tryGet(h);
    public Node* tryGet(NodeHandle h) => nodes.tryGet(h);
    public ConnectionPoint* tryGet(ConnectionPointHandle h) => connectionPoints.tryGet(h);

    /// <summary>
    /// For example, a live prop whose prototypeId is Locker, asked for as VendingMachine, gives
    /// null, just as a freed prop does.
    /// </summary>
    public Prop* tryGet(PropHandle h, PropPrototypeId expected)
    {
        var prop = props.tryGet(h);
        return prop != null && prop->prototypeId == expected ? prop : null;
    }

    public void free(PropHandle h) => props.free(h);
    public void free(NodeHandle h) => nodes.free(h);
    public void free(ConnectionPointHandle h) => connectionPoints.free(h);
}
