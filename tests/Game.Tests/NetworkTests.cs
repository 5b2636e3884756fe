/*
 * Exercises the world's pipe network without a scene. Props are allocated and set up through
 * PropLogic, their connection points are joined with NodeLogic, and updateIfNeeded solves
 * satisfaction, fluid types, distances and consumption. Other tests check the exceptions for
 * malformed nodes and double connections, the slab allocator's handles and generations, and the
 * maze generator's connectivity and symmetry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

public unsafe class NetworkTests
{
    /// <summary>
    /// Allocates a prop in the world's slab and sets its prototype before setupProp runs on it.
    /// </summary>
    static Prop* place(World world, PropPrototypeId id)
    {
        var prop = world.get(world.props.allocate());
        prop->prototypeId = id;
        PropLogic.setupProp(world, prop);
        return prop;
    }

    /// <summary>
    /// Gives the handle of connection point index on the prop's node numbered node, which is 0
    /// unless another is asked for.
    /// </summary>
    static ConnectionPointHandle point(World world, Prop* prop, int index, int node = 0) => world.get(prop->getNode(node))->getConnectionPoint(index);

    [Fact]
    public void SourceFeedsMachineThroughPipeJoint()
    {
        var world = new World();
        var source = place(world, PropPrototypeId.SourceSmall);
        var joint = place(world, PropPrototypeId.IntermediatePipeSphere);
        var reducer = place(world, PropPrototypeId.Reducer);
        var sink = place(world, PropPrototypeId.EndGoalSink);
        // The sink's first point is fixed to Spark, the fluid it takes from the reducer in this
        // chain.
        world.get(point(world, sink, 0))->setStaticItemType(world, FluidPrototypeId.Spark);
        NodeLogic.connect(world, point(world, source, 0), point(world, joint, 0));
        NodeLogic.connect(world, point(world, joint, 1), point(world, reducer, 0));
        NodeLogic.connect(world, point(world, reducer, 1), point(world, sink, 0));
        // Connecting alone leaves the network unsolved, so this call brings it up to date before
        // anything is read.
        NodeLogic.updateIfNeeded(world);

        var input = world.get(point(world, reducer, 0));
        Assert.True(input->satisfied);
        Assert.Equal(FluidPrototypeId.Matter, input->currentItemType);
        Assert.True(world.get(reducer->getNode())->satisfied);
        // Distance grows by one per point from the source: source 0, joint input 1, joint output
        // 2, reducer input 3.
        Assert.Equal(new short[] { 0, 1, 2, 3 }, new[] { world.get(point(world, source, 0))->distanceFromProducer, world.get(point(world, joint, 0))->distanceFromProducer,
            world.get(point(world, joint, 1))->distanceFromProducer, input->distanceFromProducer });
        // Three pipes give three directed connections.
        Assert.Equal(3, world.directedConnections.Count);
        Assert.Contains(new ConnectionPair(world, point(world, reducer, 0), point(world, joint, 1)), world.directedConnections);
        // A pair built from the reducer input and the joint output puts the joint's point first as
        // a, the upstream end, whatever order it is given in.
        Assert.Equal(point(world, joint, 1), new ConnectionPair(world, point(world, reducer, 0), point(world, joint, 1)).a);
        // The sink takes the reducer's spark, so consuming runs back to the source.
        Assert.True(world.get(point(world, sink, 0))->consuming);
        Assert.True(world.get(point(world, source, 0))->consuming);

        // Cutting the joint's output starves the reducer and stops the consumption from reaching
        // back to the source.
        NodeLogic.disconnect(world, point(world, joint, 1));
        NodeLogic.updateIfNeeded(world);
        Assert.False(world.get(reducer->getNode())->satisfied);
        Assert.False(world.get(point(world, source, 0))->consuming);

        NodeLogic.connect(world, point(world, joint, 1), point(world, reducer, 0));
        // Removing the joint's node drops its connections and leaves only reducer to sink, so the
        // reconnection just before does not revive the reducer.
        NodeLogic.removeNode(world, joint->getNode());
        NodeLogic.updateIfNeeded(world);
        Assert.False(world.get(reducer->getNode())->satisfied);
        Assert.Single(world.directedConnections);
    }

    [Fact]
    public void WrongFluidLeavesInputUnsatisfied()
    {
        var world = new World();
        var source = place(world, PropPrototypeId.SourceSmall);
        var refinery = place(world, PropPrototypeId.Refinery);
        NodeLogic.connect(world, point(world, source, 0), point(world, refinery, 0));
        NodeLogic.updateIfNeeded(world);
        // The source's fluid does not match what the refinery's input takes, so both the input and
        // the node stay unsatisfied.
        Assert.False(world.get(point(world, refinery, 0))->satisfied);
        Assert.False(world.get(refinery->getNode())->satisfied);
    }

    /// <summary>
    /// Builds a point prototype of the given type, with no fixed fluid unless one is passed.
    /// </summary>
    static ConnectionPointPrototype cp(ConnectionPointType type, FluidPrototypeId fluid = FluidPrototypeId.None) =>
        new ConnectionPointPrototype { connectionType = type, staticItemType = fluid };

    [Fact]
    public void MalformedNodesAndDoubleConnectionsThrow()
    {
        var world = new World();
        // addNode throws for an empty list, for an intermediate point mixed with an input or an
        // output, and for an intermediate point with a fixed fluid.
        Assert.Throws<Exception>(() => NodeLogic.addNode(world, new List<ConnectionPointPrototype>()));
        Assert.Throws<Exception>(() => NodeLogic.addNode(world, new List<ConnectionPointPrototype> { cp(ConnectionPointType.IntermediateConnection), cp(ConnectionPointType.Input) }));
        Assert.Throws<Exception>(() => NodeLogic.addNode(world, new List<ConnectionPointPrototype> { cp(ConnectionPointType.Output), cp(ConnectionPointType.IntermediateConnection) }));
        Assert.Throws<Exception>(() => NodeLogic.addNode(world, new List<ConnectionPointPrototype> { cp(ConnectionPointType.IntermediateConnection, FluidPrototypeId.Matter) }));
        var a = place(world, PropPrototypeId.SourceSmall);
        var b = place(world, PropPrototypeId.Reducer);
        var c = place(world, PropPrototypeId.Reducer);
        NodeLogic.connect(world, point(world, a, 0), point(world, b, 0));
        // A point that is already connected can't be connected again, from either side.
        Assert.Throws<Exception>(() => NodeLogic.connect(world, point(world, a, 0), point(world, c, 0)));
        Assert.Throws<Exception>(() => NodeLogic.connect(world, point(world, c, 0), point(world, b, 0)));
    }

    [Fact]
    public void SlabsKeepPointersAndRejectStaleHandles()
    {
        var world = new World();
        var first = world.props.allocate();
        var pointer = world.get(first);
        pointer->prototypeId = PropPrototypeId.Reducer;
        // After 3000 more allocations the earlier pointer still reads the prop, so growing the
        // slab does not move existing props.
        for (int i = 0; i < 3000; i++) world.props.allocate();
        Assert.Equal(PropPrototypeId.Reducer, pointer->prototypeId);
        // tryGet with a prototype returns the pointer only when the prototype matches, and null
        // otherwise.
        Assert.True(world.tryGet(first, PropPrototypeId.Reducer) == pointer);
        Assert.True(world.tryGet(first, PropPrototypeId.Refinery) == null);

        // After free, the handle resolves to nothing: tryGet gives null and get throws.
        world.free(first);
        Assert.True(world.tryGet(first) == null);
        Assert.Throws<Exception>(() => { world.get(first); });
        var reused = world.props.allocate();
        // The freed slot is reused at the same index, but the new handle differs, so the old one
        // stays stale.
        Assert.Equal(first.real.v, reused.real.v);
        Assert.NotEqual(first, reused);
        Assert.True(world.tryGet(first) == null);
        // PropHandle.Null compares equal to null and a live handle does not, and get refuses the
        // null handle.
        Assert.True(PropHandle.Null == null && !(reused == null));
        Assert.Throws<Exception>(() => { world.get(PropHandle.Null); });

        // Fills all MAX_NODES node slots. One more node throws, and so does upgrade index 64.
        for (int i = 0; i < Prop.MAX_NODES; i++) world.get(reused)->addNode(default);
        Assert.Throws<Exception>(() => world.get(reused)->addNode(default));
        Assert.Throws<Exception>(() => world.get(reused)->setUpgraded(64, true));
    }

    [Fact]
    public void MazeIsConnectedWithExtraOpenings()
    {
        var maze = new LevelGeneratorSystem();
        var output = new StringWriter();
        // generate writes its maze to the console, so the output is captured for counting and then
        // restored.
        Console.SetOut(output);
        maze.generate(8, 6);
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        // For a height of 6 the printout has 12 non-empty lines, and adding one makes 2 * 6 + 1.
        Assert.Equal(2 * 6 + 1, output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Length + 1);

        (int, int) reach(int w, int h)
        {
            // A depth-first walk from (0, 0) through open sides. It checks that each side agrees
            // with its neighbour's opposite side, and counts each opening once, from the cell it
            // lies right of or below.
            var seen = new HashSet<(int, int)> { (0, 0) };
            var todo = new Stack<(int x, int y)>(seen);
            int openings = 0;
            while (todo.Count > 0)
            {
                var (x, y) = todo.Pop();
                foreach (var (d, dx, dy) in new[] { (Direction.Up, 0, -1), (Direction.Right, 1, 0), (Direction.Down, 0, 1), (Direction.Left, -1, 0) })
                {
                    bool inside = x + dx >= 0 && y + dy >= 0 && x + dx < w && y + dy < h;
                    // Up and Left sides on the border must be closed. Right and Down on the far
                    // border are not checked.
                    if (!inside) { if (d == Direction.Up || d == Direction.Left) Assert.False(maze.getOpen(x, y, d)); continue; }
                    bool open = maze.getOpen(x, y, d);
                    // Directions run Up, Right, Down, Left, so (d + 2) % 4 is the opposite side:
                    // Right 1 maps to Left 3.
                    Assert.Equal(open, maze.getOpen(x + dx, y + dy, (Direction)(((int)d + 2) % 4)));
                    if (open && d is Direction.Right or Direction.Down) openings++;
                    if (open && seen.Add((x + dx, y + dy))) todo.Push((x + dx, y + dy));
                }
            }
            return (seen.Count, openings);
        }
        var (cells, openings) = reach(8, 6);
        // All 8 × 6 = 48 cells are reached.
        Assert.Equal(48, cells);
        // a spanning tree has 47 openings; about 30% of the walls left between inner cells open too
        Assert.InRange(openings - 47, 8, 12);
        // each cell tries its own four directions, so a narrow maze reaches every cell too
        maze.generate(3, 7);
        Assert.Equal(21, reach(3, 7).Item1);
    }
}
