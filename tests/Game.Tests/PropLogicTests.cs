/*
 * Drives PropLogic and NodeLogic directly on a fresh World, with no frames or scene objects. The
 * constructor starts the game's systems, then replaces their world, so handles resolve in this
 * test's world. place allocates and sets up props, point and pipe wire connection points together,
 * and tick advances the simulation. Tests then assert on prop data, inventory and goal data after
 * a chosen number of ticks.
 */
using Xunit;

public unsafe class PropLogicTests
{
    readonly World world;

    public PropLogicTests()
    {
        // Handles resolve through the game's world: start the game's systems and give them a fresh world.
        Play.Menu();
        // Assigning the same World to SystemHolder and the field keeps world.get and the systems'
        // lookups pointing at one store.
        SystemHolder.instance.world = world = new World();
    }

    Prop* place(PropPrototypeId id, float x = 0)
    {
        // The prototype and position are set before setupProp, so setup sees the right kind of
        // prop and where it stands.
        var prop = world.get(world.props.allocate());
        prop->prototypeId = id;
        prop->position = new Vec3f(x, 0, 0);
        PropLogic.setupProp(world, prop);
        return prop;
    }

    /// <summary>
    /// Resolves two handles: the prop's node, then that node's connection point at index.
    /// </summary>
    ConnectionPoint* point(Prop* prop, int index, int node = 0) => world.get(world.get(prop->getNode(node))->getConnectionPoint(index));

    /// <summary>
    /// Connects the first connection point of each prop. toNode picks which node of the receiving
    /// prop gets the pipe.
    /// </summary>
    void pipe(Prop* from, Prop* to, int toNode = 0) => NodeLogic.connect(world, point(from, 0), point(to, 0, toNode));

    /// <summary>The simulation tick, as SystemHolder runs it.</summary>
    void tick(int ticks)
    {
        // Each tick runs prop logic before node logic, then advances currentTick. Tick-based
        // timers below count from 0.
        for (int i = 0; i < ticks; i++)
        {
            PropLogic.update(world);
            NodeLogic.updateIfNeeded(world);
            world.data.currentTick++;
        }
    }

    [Fact]
    public void LootRackRestocksOneUnitPerPullPeriodUpToItsMaximumButNotWhileOpen()
    {
        var rack = place(PropPrototypeId.ToolRack);
        rack->data.refreshable.maxAmount = 2;
        rack->data.refreshable.amountPerPull = 2;
        // Through 3600 ticks nothing is restocked; tick 3601 adds exactly 1, though amountPerPull
        // is 2.
        tick(3600);
        Assert.Equal(0, rack->data.refreshable.storedAmount);
        tick(1);
        Assert.Equal(1, rack->data.refreshable.storedAmount);
        // 10000 more ticks cap the amount at maxAmount 2.
        tick(10000);
        Assert.Equal(2, rack->data.refreshable.storedAmount);

        rack->data.refreshable.storedAmount = 0;
        rack->setUpgraded(0, true);
        // With the upgrade on and lastOpened set 1,000,000 ticks ahead, 8000 ticks restock
        // nothing.
        rack->data.refreshable.lastOpened = world.data.currentTick + 1000000;
        tick(8000);
        Assert.Equal(0, rack->data.refreshable.storedAmount);
    }

    [Fact]
    public void FabricatorCraftsOnlyWhileFedAndLosesProgressWhenNot()
    {
        var source = place(PropPrototypeId.SourceSpark);
        var fabricator = place(PropPrototypeId.Fabricator);
        source->setUpgraded(0, true);
        // With its upgrade on, the spark source fixes the fabricator's first connection point to
        // Spark.
        Assert.Equal(FluidPrototypeId.Spark, point(fabricator, 0)->staticItemType);
        world.data.inventory.adjustCount(InventoryItemPrototypeId.Component, 4);
        // Filling both input slots takes all 4 Components from the inventory.
        PropLogic.trySetSlotCrafterInput(world, fabricator, 0, true);
        PropLogic.trySetSlotCrafterInput(world, fabricator, 1, true);
        Assert.Equal(0, world.data.inventory.getCount(InventoryItemPrototypeId.Component));

        // 400 unfed ticks make no output.
        tick(400);
        Assert.False(fabricator->data.slotCrafter.getOutput(0));
        pipe(source, fabricator);
        tick(300);
        // 300 fed ticks, a 2-tick cut and 550 fed ticks give no output, but 100 more do. If the
        // first 300 ticks had counted, 850 fed ticks would already exceed the 650 that suffice, so
        // the cut must reset progress.
        NodeLogic.disconnect(world, point(source, 0));
        tick(2);
        NodeLogic.connect(world, point(source, 0), point(fabricator, 0));
        tick(550);
        Assert.False(fabricator->data.slotCrafter.getOutput(0));
        tick(100);
        Assert.True(fabricator->data.slotCrafter.getOutput(0));
        // Finishing consumes the first input slot only; the second stays filled.
        Assert.False(fabricator->data.slotCrafter.getInput(0));
        Assert.True(fabricator->data.slotCrafter.getInput(1));
    }

    [Fact]
    public void ConsolidatorMakesFasterWithMorePortsAndUpgrade()
    {
        var consolidator = place(PropPrototypeId.Consolidator);
        pipe(place(PropPrototypeId.SourceSmall), consolidator, 0);
        // The first tick makes one before any port is counted; then one per 1800 / ports * 0.8 ticks.
        tick(1 + 1440);
        Assert.Equal(1, consolidator->data.itemMaker.storedCount);
        tick(2);
        Assert.Equal(2, consolidator->data.itemMaker.storedCount);

        // A second source on node 1 adds a port, and the Socket pays for the upgrade, which raises
        // maxStored to 300.
        pipe(place(PropPrototypeId.SourceSmall), consolidator, 1);
        world.data.inventory.adjustCount(InventoryItemPrototypeId.Socket, 1);
        PropLogic.trySetUpgradeSlot(world, consolidator, 0, true);
        Assert.Equal(300, consolidator->data.itemMaker.maxStored);
        // 576 = 1800 / 2 ports * 0.8 * 0.8 with the upgrade. Count stays 2 at 576 ticks and
        // reaches 3 two ticks later.
        tick(576); // the upgrade is counted a tick before the new port
        Assert.Equal(2, consolidator->data.itemMaker.storedCount);
        tick(2);
        Assert.Equal(3, consolidator->data.itemMaker.storedCount);

        // At maxStored, 600 ticks add nothing.
        consolidator->data.itemMaker.storedCount = 300;
        tick(600);
        Assert.Equal(300, consolidator->data.itemMaker.storedCount);
        // Collecting moves all 300 stored items into the inventory as Obtainium.
        PropLogic.tryCollectItems(world, consolidator);
        Assert.Equal(300, world.data.inventory.getCount(InventoryItemPrototypeId.Obtainium));
    }

    [Fact]
    public void MachineMakerChargesFromItsGoalJuiceOnceASecond()
    {
        var maker = place(PropPrototypeId.MachineMaker);
        // A new machine maker starts fully charged, so the test empties it to watch charging.
        Assert.Equal(Constants.machineMakerGoalJuiceNeeded, maker->data.machineMaker.storedGoalJuice);
        maker->data.machineMaker.storedGoalJuice = 0;
        // The sink at x = 5 has the maker as its nearest goal. Fed by a small source, it charges
        // the maker.
        var sink = place(PropPrototypeId.EndGoalSink, 5);
        pipe(place(PropPrototypeId.SourceSmall), sink);
        tick(61);
        Assert.Equal(1 + 1 + 1000, maker->data.machineMaker.storedGoalJuice);
        tick(60 * 10);
        // 600 more ticks fill it back to machineMakerGoalJuiceNeeded, so the value is capped
        // there.
        Assert.Equal(Constants.machineMakerGoalJuiceNeeded, maker->data.machineMaker.storedGoalJuice);
    }

    [Fact]
    public void ResearchNodeUnlocksNothingWhileUnfed()
    {
        var node = place(PropPrototypeId.ResearchNode);
        node->data.researchNode.researchId = ResearchId.FixFoamHarvesting;
        world.data.inventory.adjustCount(InventoryItemPrototypeId.GreenSlate, 1);
        PropLogic.trySetUpgradeSlot(world, node, 0, true);
        // The upgrade slot accepts the Green Slate, but with nothing feeding the node, Base stays
        // the only unlocked research.
        tick(2);
        Assert.True(node->getUpgraded(0));
        Assert.False(world.data.researchData.getUnlocked(ResearchId.FixFoamHarvesting));
        Assert.True(world.data.researchData.getUnlocked(ResearchId.Base));
    }

    [Fact]
    public void SinksFeedTheirNearestGoalWithJuiceDoubledPerUpgrade()
    {
        var lifeSupport = place(PropPrototypeId.LifeSupport, 0);
        var substrateMaker = place(PropPrototypeId.SubstrateMaker, 100);
        // The sink at x = 90 is 10 from the substrate maker and 90 from life support, so one tick
        // maps it to the substrate maker.
        var sink = place(PropPrototypeId.EndGoalSink, 90);
        pipe(place(PropPrototypeId.SourceSmall), sink);
        tick(1);
        Assert.Equal(substrateMaker->getHandleToSelf(), world.goalSinkToGoalMap[sink->getHandleToSelf()]);
        // Life support gets no sink, yet its juice rate reads 1.
        Assert.Equal(1, PropLogic.calculateGoalJuicePerSecond(world, lifeSupport->getHandleToSelf()));
        Assert.Equal(1001, PropLogic.calculateResearchPointsProducedPerSecond(world));
        // Turning on both sink upgrades raises the substrate maker's rate from 1001 to 4001.
        sink->setUpgraded(0, true);
        sink->setUpgraded(1, true);
        Assert.Equal(4001, PropLogic.calculateGoalJuicePerSecond(world, substrateMaker->getHandleToSelf()));

        // Research points accrue once a second while every available substrate is claimed.
        sink->setUpgraded(0, false);
        sink->setUpgraded(1, false);
        // Research points accrue only on the once-a-second update inside these 60 ticks.
        tick(60);
        Assert.Equal(1 + 1001, world.data.goalData.researchPointsProduced);
        Assert.Equal(2, PropLogic.getAvailableSubstrates(world));
        // While available substrates remain unclaimed, 120 more ticks add no research points.
        tick(120);
        Assert.Equal(1 + 1001, world.data.goalData.researchPointsProduced);

        world.data.goalData.lifeSupportPointsRemaining = 1000;
        double decay = PropLogic.calculateLifeSupportDecayPerSecond(world);
        Assert.InRange(decay, 0.99, 1.0); // a month's decay rate, slowed by the one juice a second of life support itself
        // 60 ticks are one second, so points drop by exactly one decay. Seconds remaining is
        // points divided by that rate, about 1000 here.
        tick(60);
        Assert.Equal(1000 - decay, world.data.goalData.lifeSupportPointsRemaining, 6);
        Assert.Equal(world.data.goalData.lifeSupportPointsRemaining / decay, PropLogic.calculateLifeSupportSecondsRemaining(world), 6);
    }

    [Fact]
    public void SubstrateThresholdsClampAtBothEnds()
    {
        // Out-of-range levels clamp to the first and last substrate costs.
        Assert.Equal(Constants.substrateCosts[0], PropLogic.getResearchPointsRequired(-1));
        Assert.Equal(Constants.substrateCosts[^1], PropLogic.getResearchPointsRequired(99));
        Assert.Equal(0, PropLogic.getTotalSubstratesAtResearchLevel(Constants.substrateCosts[0] - 1));
        // Reaching substrateCosts[1] counts two substrates; one point below the first cost counts
        // none.
        Assert.Equal(2, PropLogic.getTotalSubstratesAtResearchLevel(Constants.substrateCosts[1]));
        Assert.Equal(Constants.substrateCosts.Length, PropLogic.getTotalSubstratesAtResearchLevel(long.MaxValue));
        // Half the first cost gives completion 0.5. With every substrate claimed, completion stays
        // at 1.
        world.data.goalData.researchPointsProduced = Constants.substrateCosts[0] / 2;
        Assert.Equal(0.5f, PropLogic.GetNextSubstrateCompletion(world));
        world.data.goalData.substratesClaimed = Constants.substrateCosts.Length;
        Assert.Equal(1f, PropLogic.GetNextSubstrateCompletion(world));
    }
}
