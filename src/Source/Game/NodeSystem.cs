/*
 * Keeps a graph of nodes whose connection points are linked in pairs, and works out which points
 * and nodes are supplied and which are drawing flow. addNode, removeNode, connect and disconnect
 * edit the graph held in the World slabs and set world.data.dirty, and updateIfNeeded does nothing
 * until that flag is set. When it runs, it resets every point and spreads the satisfied state
 * outward from producing outputs until nothing changes. It then spreads the consuming state back
 * from sinks, derives each node's satisfied flag and rebuilds world.directedConnections. The
 * consuming pass reads the satisfied flags, so the two passes must run in that order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public static class NodeLogic
{
    /// <summary>
    /// Allocates a node plus one connection point per prototype, in list order, with each point
    /// recording its owner and its position. A node must be made only of intermediate points or
    /// only of non-intermediate ones, and the reserved connection types are rejected.
    /// </summary>
    public static unsafe NodeHandle addNode(World world, List<ConnectionPointPrototype> connections)
    {
        // An empty list is rejected before anything is allocated.
        if(connections.Count == 0)
        {
            throw new Exception("empty node is not allowed");
        }

        var handle = world.nodes.allocate();
        var node = world.get(handle);
        for (int i = 0; i < connections.Count; i++)
        {
            var connectionPointPrototype = connections[i];
            SUtil.ReleaseAssert(connectionPointPrototype.connectionType != ConnectionPointType.Reserved0
                && connectionPointPrototype.connectionType != ConnectionPointType.Reserved1, "");

            var cpHandle = world.connectionPoints.allocate();
            var cp = world.get(cpHandle);

            cp->pipeType = connectionPointPrototype.pipeType;
            cp->connectionType = connectionPointPrototype.connectionType;
            cp->setStaticItemType(world, connectionPointPrototype.staticItemType);
            cp->owner = handle;
            cp->indexInOwner = i;
            node->addConnectionPoint(cpHandle);


            // Each prototype is compared with the first one. For example, [Intermediate, Input]
            // fails at i = 1 on this check, and [Input, Intermediate] fails at i = 1 on the next.
            if (connections[0].connectionType == ConnectionPointType.IntermediateConnection
                && connectionPointPrototype.connectionType != ConnectionPointType.IntermediateConnection)
            {
                throw new Exception("intermediate + non intermediate connections can't be mixed");
            }
            if (connections[0].connectionType != ConnectionPointType.IntermediateConnection
                && connectionPointPrototype.connectionType == ConnectionPointType.IntermediateConnection)
            {
                throw new Exception("intermediate + non intermediate connections can't be mixed");
            }
            // Intermediate points must keep the default static item type, because propagation
            // gives them the item type of their neighbours.
            if (connectionPointPrototype.connectionType == ConnectionPointType.IntermediateConnection
                && connectionPointPrototype.staticItemType != default)
            {
                throw new Exception("intermediate connections are not allowed to have static types");
            }
        }
        // The dirty flag is what makes the next updateIfNeeded call recompute the graph.
        world.data.dirty = true;
        return handle;
    }

    /// <summary>
    /// Every point of the node is unlinked before it is freed, so no peer point on another node is
    /// left holding a connectedTo handle to a freed slot.
    /// </summary>
    public static unsafe void removeNode(World world, NodeHandle nodeHandle)
    {
        var node = world.get(nodeHandle);
        for(int i = 0;i < node->connectionPointCount; i++)
        {
            var connectionPointHandle = node->getConnectionPoint(i);

            disconnect(world, connectionPointHandle);
            world.free(connectionPointHandle);
        }
        world.free(nodeHandle);
        world.data.dirty = true;
    }

    /// <summary>
    /// Links two free points in both directions. A point can hold only one link at a time, and both
    /// points must have the same pipe type.
    /// </summary>
    public static unsafe void connect(World world, ConnectionPointHandle aHandle, ConnectionPointHandle bHandle)
    {
        var a = world.get(aHandle);
        var b = world.get(bHandle);

        // A connectedTo that still resolves through tryGet means the point is already linked, so
        // that link has to be removed with disconnect first.
        if (world.tryGet(a->connectedTo) != null)
        {
            throw new Exception("a is already connected");
        }
        if (world.tryGet(b->connectedTo) != null)
        {
            throw new Exception("b is already connected");
        }

        SUtil.ReleaseAssert(a->pipeType == b->pipeType, "Trying to connect points with different pipe types");

        // Both sides are set, so disconnect can clear the peer from either end and
        // recalculateDirectedConnectionList sees the link from both points.
        a->connectedTo = bHandle;
        b->connectedTo = aHandle;
        world.data.dirty = true;
    }
    /// <summary>
    /// Same as the handle overload, but takes raw pointers and turns them back into handles.
    /// </summary>
    public static unsafe void connect(World world, ConnectionPoint* a, ConnectionPoint* b)
    {
        connect(world, a->getHandleToSelf(), b->getHandleToSelf());
    }

    public static unsafe void disconnect(World world, ConnectionPointHandle a)
    {
        disconnect(world, world.tryGet(a));
    }
    public static unsafe void disconnect(World world, ConnectionPoint* a)
    {
        // The peer's back-link is cleared only when connectedTo still resolves. This point's own
        // link is cleared and the graph is marked dirty in every case.
        if(world.tryGet(a->connectedTo) != null)
        {
            world.tryGet(a->connectedTo)->connectedTo = ConnectionPointHandle.Null;
        }
        a->connectedTo = ConnectionPointHandle.Null;
        world.data.dirty = true;
    }

    /// <summary>
    /// Recomputes the satisfied, consuming, item type and distance values for every allocated point
    /// and node, but only when an edit has set the dirty flag since the last run.
    /// </summary>
    public static unsafe void updateIfNeeded(World world)
    {
        
        if(!world.data.dirty)
        {
            return;
        }
        // These sets are shared world scratch storage, so they are cleared before use. Each one
        // starts out holding every point, and points are removed as they reach the state that set
        // tracks.
        var notSatisfiedConnectionPoints = world.scratchIntSet1;
        var notConsumingConnectionPoints = world.scratchIntSet2;

        notSatisfiedConnectionPoints.Clear();
        notConsumingConnectionPoints.Clear();

        int cpCount = 0;
        int nodeCount = 0;
        for(int i=0;i<world.nodes.slabs.size;i++)
        {
            var node = world.nodes.slabs.get(i);
            if(!node->slabHeader.allocated)
            {
                continue;
            }
            nodeCount += 1;
            node->satisfied = false;
            
            for(int j=0;j<node->connectionPointCount;j++)
            {
                cpCount++;
                var cpHandle = node->getConnectionPoint(j);
                var cp = world.get(cpHandle);

                // currentItemType None, distance short.MaxValue and both flags false mark a point
                // as not yet reached by either pass.
                cp->currentItemType = FluidPrototypeId.None; 
                cp->distanceFromProducer = short.MaxValue;
                cp->satisfied = false;
                cp->consuming = false;
                // The sets hold slab positions, taken here as the header index minus one. The
                // propagation passes pass this value straight to connectionPoints.slabs.get.
                notSatisfiedConnectionPoints.Add((int)cp->slabHeader.index - 1);
                notConsumingConnectionPoints.Add((int)cp->slabHeader.index - 1);
            }
        }

        int visitCountA = 0;
        // Satisfied state must be settled before consuming state, because the consuming rules for
        // outputs and inputs require the point to be satisfied.
        propagateSatisfiedState(world, notSatisfiedConnectionPoints, ref visitCountA, world.scratchIntList);

        int visitCountB = 0;
        propagateConsumingState(world, notConsumingConnectionPoints, ref visitCountB, world.scratchIntList);

        for(int i=0;i<world.nodes.slabs.size;i++)
        {
            var node = world.nodes.slabs.get(i);
            if(!node->slabHeader.allocated)
            {
                continue;
            }

            // A node made of intermediate points counts as satisfied as soon as any one of its
            // points is satisfied.
            if(node->isIntermediateNode(world))
            {
                for(int j=0;j<node->connectionPointCount;j++)
                {
                    var cpa = node->getConnectionPoint(j);
                    if(world.get(cpa)->satisfied)
                    {
                        node->satisfied = true;
                        break;
                    }
                }
            }else{
                // Any other node is satisfied unless one of its Input points is unsatisfied. A
                // node with no Input points at all, such as a pure producer, is therefore always
                // satisfied.
                var openInput = false;
                for(int j=0;j<node->connectionPointCount;j++)
                {
                    var cpa = node->getConnectionPoint(j);
                    var cp = world.get(cpa);
                    if(cp->connectionType != ConnectionPointType.Input)
                    {
                        continue;
                    }
                    if(!cp->satisfied)
                    {
                        openInput = true;
                        break;
                    }
                }
                if(!openInput)
                {
                    node->satisfied = true;
                }
            }
        }

        visitCountA += visitCountB;

        // The directed list is rebuilt from the current links on every recompute.
        recalculateDirectedConnectionList(world);
        
        // Clearing the flag last means later calls return at once until the next graph edit.
        world.data.dirty = false;
    }

    /// <summary>
    /// Repeats full sweeps over the not-yet-satisfied points until a sweep changes nothing.
    /// Satisfied state starts at outputs that outputPointSatisfied approves, at distance 0, and
    /// each hop across a link or through an intermediate node adds 1 to distanceFromProducer.
    /// </summary>
    private static unsafe void propagateSatisfiedState(World world, HashSet<int> notSatisfiedConnectionPoints, ref int visitCount, List<int> scratchIntList)
    {
        bool somethingHappen = true;
        while (somethingHappen)
        {
            somethingHappen = false;
            var connectionPointsThatAreSatisfied = scratchIntList;
            // The scratch list is reused for each sweep. Removals are collected here and applied
            // after the foreach, because changing a HashSet while enumerating it throws
            // InvalidOperationException.
            connectionPointsThatAreSatisfied.Clear();
            foreach(var indexToCp in notSatisfiedConnectionPoints)
            {
                var cp = world.connectionPoints.slabs.get(indexToCp);
                visitCount++;
                if(cp->satisfied){
                    continue;
                }
                // An output counts as a producer only when PropLogic.outputPointSatisfied accepts
                // it. It then carries its own static item type.
                if(cp->connectionType == ConnectionPointType.Output)
                {
                    if(!PropLogic.outputPointSatisfied(world, cp))
                    {
                        continue;
                    }
                    cp->currentItemType = cp->staticItemType;
                    cp->satisfied = true;
                    cp->distanceFromProducer = 0;
                    
                    somethingHappen = true;
                }
                else if(cp->connectionType == ConnectionPointType.IntermediateConnection)
                {
                    // Walks along a chain of intermediate points within this one sweep. A point is
                    // satisfied either from the point it is linked to or from any satisfied
                    // sibling on its own node, taking over that point's item type.
                    var currentCp = cp;
                    while(currentCp != null)
                    {
                        var next = currentCp;
                        currentCp = null;
                        var cn = world.tryGet(next->connectedTo);
                        if(cn != null && cn->satisfied)
                        {
                            next->currentItemType = world.get(next->connectedTo)->currentItemType;
                            next->satisfied = true;
                            next->distanceFromProducer = (short)(world.get(next->connectedTo)->distanceFromProducer+1);
                            somethingHappen = true;
                        }
                        if(!next->satisfied)
                        {
                            var owner = world.get(next->owner);
                            for(int i = 0;i<owner->connectionPointCount;i++)
                            {
                                var checkOtherConnectionPointHandle = owner->getConnectionPoint(i);
                                var checkOtherConnectionPointHandlePtr = world.get(checkOtherConnectionPointHandle);
                                if(checkOtherConnectionPointHandlePtr->satisfied)
                                {
                                    next->currentItemType = checkOtherConnectionPointHandlePtr->currentItemType;
                                    next->satisfied = true;
                                    next->distanceFromProducer = (short)(checkOtherConnectionPointHandlePtr->distanceFromProducer+1);
                                    somethingHappen = true;
                                    // After being satisfied from a sibling, the walk moves to the
                                    // linked intermediate point, which then takes its state from
                                    // this point through its link. Example: a sibling is at
                                    // distance 2, so this point becomes 3 and the linked point
                                    // becomes 4.
                                    if(cn != null && cn->connectionType == ConnectionPointType.IntermediateConnection)
                                    {
                                        currentCp = cn;
                                    }
                                    break;
                                }
                            }
                            
                        }
                        if(next->satisfied)
                        {
                            // The index added here can belong to a point other than the one being
                            // enumerated. Removing an index that is not in the set has no effect.
                            connectionPointsThatAreSatisfied.Add(next->slabHeader.index - 1);
                        }
                    }
                    continue;
                }
                else if(cp->connectionType == ConnectionPointType.Input)
                {
                    // An input is satisfied only when its peer is satisfied and carries exactly
                    // the input's static item type. A peer carrying a different fluid leaves the
                    // input unsatisfied whatever its distance.
                    if(world.tryGet(cp->connectedTo) != null
                    && world.get(cp->connectedTo)->currentItemType == cp->staticItemType
                    && world.get(cp->connectedTo)->satisfied)
                    {
                        cp->currentItemType = cp->staticItemType;
                        cp->satisfied = true;
                        cp->distanceFromProducer = (short)(world.get(cp->connectedTo)->distanceFromProducer + 1);
                        somethingHappen = true;
                    }
                }
                else
                {
                    // Any other connection type stays in the set but is never satisfied.
                    continue;
                }

                if(cp->satisfied)
                {
                    connectionPointsThatAreSatisfied.Add(indexToCp);
                }
            }

            foreach(var indexToSatisfiedCp in connectionPointsThatAreSatisfied)
            {
                notSatisfiedConnectionPoints.Remove(indexToSatisfiedCp);
            }
        }
    }

    /// <summary>
    /// Mirrors the satisfied pass in the opposite direction. It repeats sweeps until a sweep
    /// changes nothing, with consuming state starting at sinks and moving back toward producers.
    /// </summary>
    private static unsafe void propagateConsumingState(World world, HashSet<int> notConsumingConnectionPoints, ref int visitCount, List<int> scratchIntList)
    {
        bool somethingHappen = true;
        while (somethingHappen)
        {
            somethingHappen = false;
            var connectionPointsThatAreConsuming = scratchIntList;
            connectionPointsThatAreConsuming.Clear();
            foreach(var indexToCp in notConsumingConnectionPoints)
            {
                var cp = world.connectionPoints.slabs.get(indexToCp);
                visitCount++;
                if(cp->consuming){
                    continue;
                }
                if(cp->connectionType == ConnectionPointType.Output)
                {
                    // An output consumes only when it is satisfied and the point it is linked to
                    // is already consuming.
                    if(cp->satisfied && world.tryGet(cp->connectedTo) != null && world.get(cp->connectedTo)->consuming)
                    {
                        cp->consuming = true;
                        
                        somethingHappen = true;
                    }
                }
                else if(cp->connectionType == ConnectionPointType.Input)
                {
                    // A satisfied input consumes once every output on its own node consumes. A
                    // node with no outputs therefore consumes as soon as its inputs are satisfied,
                    // and such nodes are where this pass starts.
                    if(!cp->satisfied)
                    {
                        continue;
                    }
                    var idleOutput = false;
                    var owner = world.tryGet(cp->owner);
                    for(int i = 0;i<owner->connectionPointCount; i++)
                    {
                        var connectionPointHandle = owner->getConnectionPoint(i);
                        var connectionPoint = world.get(connectionPointHandle);
                        if(connectionPoint->connectionType != ConnectionPointType.Output)
                        {
                            continue;
                        }

                        if(connectionPoint->consuming)
                        {
                            continue;
                        }
                        idleOutput = true;
                        break;
                    }
                    if(idleOutput)
                    {
                        continue;
                    }
                    cp->consuming = true;
                    somethingHappen = true;
                }
                else if(cp->connectionType == ConnectionPointType.IntermediateConnection)
                {
                    // Same chain walk as in the satisfied pass: consuming state comes from the
                    // linked point or from a consuming sibling, then moves on to a linked
                    // intermediate point.
                    var currentCp = cp;
                    while(currentCp != null)
                    {
                        var next = currentCp;
                        currentCp = null;
                        var connectedPoint = world.tryGet(next->connectedTo);
                        if(connectedPoint != null && connectedPoint->consuming)
                        {
                            next->consuming = true;
                            somethingHappen = true;
                        }
                        if(!next->consuming)
                        {
                            var owner = world.get(next->owner);
                            for(int i = 0;i<owner->connectionPointCount;i++)
                            {
                                var checkOtherConnectionPointHandle = owner->getConnectionPoint(i);
                                var checkOtherConnectionPointHandlePtr = world.get(checkOtherConnectionPointHandle);
                                if(checkOtherConnectionPointHandlePtr->consuming)
                                {
                                    next->consuming = true;
                                    somethingHappen = true;
                                    if(connectedPoint != null && connectedPoint->connectionType == ConnectionPointType.IntermediateConnection)
                                    {
                                        currentCp = connectedPoint;
                                    }
                                    break;
                                }
                            }
                            
                        }
                        if(next->consuming)
                        {
                            connectionPointsThatAreConsuming.Add(next->slabHeader.index - 1);
                        }
                    }
                    continue;
                }
                else
                {
                    continue;
                }
                if(cp->consuming)
                {
                    connectionPointsThatAreConsuming.Add(indexToCp);
                }
            }
            // Removal is deferred for the same enumeration reason as in the satisfied pass.
            foreach(var indexToCp in connectionPointsThatAreConsuming)
            {
                notConsumingConnectionPoints.Remove(indexToCp);
            }
        }
    }

    public static int BUCKET_MAX = 6;

    /// <summary>
    /// Records one pair per linked point seen from its own side. Because connect sets both ends,
    /// each linked pair appears twice, once from each end.
    /// </summary>
    public static unsafe void recalculateDirectedConnectionList(World world)
    {
        world.directedConnections.Clear();

        for(int i=0;i<world.nodes.slabs.size;i++)
        {
            var node = world.nodes.slabs.get(i);
            if(!node->slabHeader.allocated)
            {
                continue;
            }
            for(int j = 0;j<node->connectionPointCount;j++)
            {
                var cpAHandle = node->getConnectionPoint(j);
                var cpA = world.get(cpAHandle);
                var cpB = world.tryGet(cpA->connectedTo);
                if(cpB != null){
                    world.directedConnections.Add(new ConnectionPair(world, cpAHandle, cpA->connectedTo));
                }
            }
        }
    }
}
