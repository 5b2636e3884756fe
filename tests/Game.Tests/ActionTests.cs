using System.Linq;
using UnityEngine;
using Xunit;
using static Play;
using Item = InventoryItemPrototypeId;

/// <summary>Every player action, played on the example's level as a player would: aim, read the prompt, click; the next tick applies it.</summary>
public unsafe class ActionTests : System.IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so NewGame runs before every one of them.
    /// </summary>
    public ActionTests() => NewGame();

    public void Dispose() => Assert.Empty(StandIn.errors);

    [Fact]
    public void NewGameAdoptsTheSceneAndRunsTheNetwork()
    {
        // The reducer's node is already satisfied after NewGame alone, so the network was solved
        // while the scene was adopted.
        Assert.True(world.get(Prop(PropPrototypeId.Reducer)->getNode())->satisfied);
        Assert.Equal(8, world.directedConnections.Count);
        // Each scene behaviour is bound to a prop of its own prototype, so no handle was paired
        // with the wrong prop during adoption.
        foreach (var behaviour in Object.FindObjectsByType<PropBehaviour>(FindObjectsSortMode.None))
            Assert.Equal(behaviour.PropPrototypeId, behaviour.propHandle.p->prototypeId);
        var flux = Prop(PropPrototypeId.SourceFlux);
        // The syncer finds a scene object for the flux source through the source's handle.
        Assert.NotNull(SystemHolder.instance.syncer.propSyncer.tryGet(flux->getHandleToSelf()));
        Assert.True(PropLogic.calculateLifeSupportSecondsRemaining(world) > 30 * 24 * 3600); // a month's full supply, slowed by the fed sink
    }

    [Fact]
    public void TakeACollectable()
    {
        AimAt(6, 0.5f, 5);
        Assert.Equal("Take Green Slate", Ui("prompt"));
        Run("click");
        // The slate yields twice its prototype's stackMod.
        Assert.Equal(2 * InventoryItemPrototypes.instance[Item.GreenSlate].stackMod, Count(Item.GreenSlate));
        // Both the world prop and its scene behaviour are gone after the same click.
        Assert.True(Prop(PropPrototypeId.CollectableGreenSlate) == null);
        Assert.Null(Find<CollectableGreenSlateBehavior>());
    }

    [Fact]
    public void TakeFromALootRackAndAConsolidator()
    {
        AimAt(9, 0.5f, 4.3f);
        Assert.Equal("Take Obtainium x1", Ui("prompt"));
        Run("click");
        Assert.Equal(1, Count(Item.Obtainium));
        // Taking one leaves the locker's refreshable store at 2. Its output slot shows that only
        // after a frame has run.
        Assert.Equal(2, Prop(PropPrototypeId.OverheadLocker)->data.refreshable.storedAmount);
        Run("frames 1");
        Assert.Equal(2, Find<OverheadLockerBehavior>().outputSlot.amount);

        // Adds 59 straight to the consolidator's store. The assignment yields the new total, which
        // the final count check reuses.
        int stored = Prop(PropPrototypeId.Consolidator)->data.itemMaker.storedCount += 59;
        Run("frames 24"); // the output slot shows what is stored every 12th frame, against the maximum of the time before
        var steps = Find<BaseContinuousIndicator>().transform;
        Assert.Equal(3, Enumerable.Range(0, steps.childCount).Count(i => steps.GetChild(i).gameObject.activeSelf)); // 60 of 100 on 5 steps
        AimAt(12, 0.5f, 4.3f);
        Run("click");
        // Taking from the consolidator moves its whole store into the inventory, on top of the one
        // Obtainium from the rack.
        Assert.Equal(1 + stored, Count(Item.Obtainium));
        Assert.Equal(0, Prop(PropPrototypeId.Consolidator)->data.itemMaker.storedCount);
    }

    [Fact]
    public void DisassembleACollectableAndRemoveASourcePart()
    {
        AimAt(14.8f, 0.5f, 4.3f);
        Assert.Equal("Disassemble Rifle Stock", Ui("prompt"));
        // The extra frame lets the rifle's scene object hide the collected part.
        Run("click", "frames 1");
        Assert.Equal(2, Count(Item.Struct));
        // Nothing of type None is added, so the disassembled part yields only Struct.
        Assert.Equal(0, Count(Item.None));
        Assert.True(Prop(PropPrototypeId.CollectableRifle)->data.multiPart.getCollected(0));
        Assert.False(Find<CollectableRifleBehaviour>().parts[0].gameObject.activeSelf);

        AimAt(0, 0.5f, 4.3f);
        Assert.Equal("Need 1x DisintegratorCharge", Ui("error"));
        // Clicking while the error shows leaves the part in place.
        Run("click");
        Assert.False(Prop(PropPrototypeId.SourceSmall)->data.multiPart.getCollected(0));
        // The charge is granted through the inventory, so the same aim now succeeds and uses it
        // up.
        world.data.inventory.adjustCount(Item.DisintegratorCharge, 1);
        Run("click", "frames 1");
        Assert.Equal(20, Count(Item.Obtainium));
        Assert.Equal(0, Count(Item.DisintegratorCharge));
        Assert.False(Find<SourceSmallBehaviour>().parts[0].gameObject.activeSelf);
    }

    [Fact]
    public void FillASocketAndHackADoor()
    {
        // Two sockets, because the count check after the socket is taken back expects both of
        // them.
        world.data.inventory.adjustCount(Item.Socket, 2);
        var socket = Find<EndGoalSinkBehaviour>().myItemSockets[0];
        // Before aiming, neither the filled indicator nor the could-put indicator of the sink's
        // first socket is on.
        Assert.False(socket.filledIndicator.state || socket.couldPutIndicator.state);
        AimAt(17.7f, 0.5f, 4.3f);
        Assert.Equal("Put Socket", Ui("prompt"));
        // Aiming alone lights the could-put indicator and the socket's highlight.
        Assert.True(socket.couldPutIndicator.state && socket.highlightGO.activeSelf && socket.highlightGO.GetComponentInChildren<BaseIndicator>().state);
        Run("click", "frames 1");
        Assert.True(Prop(PropPrototypeId.EndGoalSink)->getUpgraded(0));
        Assert.True(socket.filledIndicator.state);
        // A second click on the filled socket takes it back, clearing the upgrade and returning
        // the socket to the inventory.
        Run("click");
        Assert.False(Prop(PropPrototypeId.EndGoalSink)->getUpgraded(0));
        Assert.Equal(2, Count(Item.Socket));

        AimAt(21, 0.5f, 5);
        Assert.Equal("Hack", Ui("prompt"));
        // The button is pressed and released by hand around a single frame instead of through Run,
        // so the state between the two frames can be seen.
        StandIn.SetMouseButton(0, true);
        StandIn.Frame();
        StandIn.SetMouseButton(0, false);
        Assert.False(Prop(PropPrototypeId.DoorHatch)->getUpgraded(0)); // queued: the next tick applies it
        StandIn.Frame();
        Assert.True(Prop(PropPrototypeId.DoorHatch)->getUpgraded(0));
        // The door farther along asks for a Hack Spike, which the inventory lacks.
        AimAt(21, 0.5f, 9);
        Assert.Equal("Requires 1x Hack Spike", Ui("error"));
    }

    [Fact]
    public void CraftAMachineBuyAnItemAndInsertObtainium()
    {
        // 100 Obtainium covers all three steps: the reducer leaves 60, the hack spike leaves 40,
        // and the last 40 go into the machine.
        world.data.inventory.adjustCount(Item.Obtainium, 100);
        AimAt(26.6f, 0.9f, 4.3f);
        Assert.Equal("Craft Reducer", Ui("prompt"));
        Run("click");
        // Index 1 is the crafted reducer, the second prop of that prototype after the one already
        // in the level.
        var made = Prop(PropPrototypeId.Reducer, 1);
        // The crafted reducer is placed at (27, 0, 5), and its scene object sits at the same
        // point.
        Assert.Equal(new Vec3f(27, 0, 5), made->position);
        Assert.Equal(60, Count(Item.Obtainium));
        Assert.Equal(new Vector3(27, 0, 5), SystemHolder.instance.syncer.propSyncer.tryGet(made->getHandleToSelf()).transform.position);
        Run("frames 12");
        // After 12 frames, the prompt at the same aim changes to the uncharged message.
        Assert.Equal("Machine Maker not charged", Ui("prompt"));

        AimAt(29.7f, 0.9f, 4.3f);
        Run("click");
        Assert.Equal(1, Count(Item.HackSpike));
        Assert.Equal(40, Count(Item.Obtainium));
        AimAt(30.3f, 0.5f, 4.3f);
        Assert.Equal("Insert Obtainium x40", Ui("prompt"));
        Run("click");
        // Insert moves the whole stock of 40 into the machine's input count.
        Assert.Equal(40, Prop(PropPrototypeId.VendingMachine)->data.itemMaker.inputCount);
        Assert.Equal(0, Count(Item.Obtainium));
    }

    [Fact]
    public void ResearchBuyASocketFeedAFabricatorAndCraft()
    {
        // Takes the Green Slate, then gathers the Components that the fabricator's prompt offers
        // next.
        AimAt(6, 0.5f, 5);
        Run("click");
        AimAt(15.2f, 0.5f, 4.3f);
        Run("click");
        AimAt(23.7f, 0.5f, 8.3f);
        Assert.Equal("Put 2x Component", Ui("prompt"));
        // Holding LeftControl during the click puts both Components the prompt names.
        StandIn.SetKey(KeyCode.LeftControl, true);
        Run("click");
        StandIn.SetKey(KeyCode.LeftControl, false);
        Assert.True(Prop(PropPrototypeId.Fabricator)->data.slotCrafter.getInput(0));
        Assert.False(Prop(PropPrototypeId.Fabricator)->data.slotCrafter.getInput(1)); // the other slots: no Components left
        Run("frames 1");
        Assert.True(Find<SlotCrafterSlot>().transform.Find("Input").gameObject.activeSelf);

        // The only other recipe needs Pipes: the button does nothing until a slate researches it.
        AimAt(24, 0.9f, 8.3f);
        Run("click");
        // The recipe stays on HackSpike because the button does not switch while Pipes is locked.
        Assert.Equal(Item.HackSpike, Prop(PropPrototypeId.Fabricator)->data.slotCrafter.recipe);
        AimAt(36, 0.5f, 8.3f);
        Run("click");
        Assert.False(Find<ConvertLootableButton>().convertableIndicator.state);
        AimAt(42, 0.5f, 8.3f);
        // This click unlocks Pipes, and the convert button's indicator follows one frame later.
        Run("click", "frames 1");
        Assert.True(world.data.researchData.getUnlocked(ResearchId.Pipes));
        Assert.True(Find<ConvertLootableButton>().convertableIndicator.state);
        AimAt(24, 0.9f, 8.3f);
        Run("click");
        Assert.Equal(Item.Socket, Prop(PropPrototypeId.Fabricator)->data.slotCrafter.recipe);
        Assert.Equal(2, Count(Item.Component)); // the inputs come back when the recipe changes
        Run("click");

        // Earn Obtainium by converting the rack (its research now done), buy a Socket and socket the Spark Source.
        AimAt(42.3f, 0.5f, 4.3f);
        Assert.Equal("Convert", Ui("prompt"));
        Run("click");
        // Converting removes the tool rack, and one of the first seven SourceSmall props now
        // stands where the rack was.
        Assert.True(Prop(PropPrototypeId.ToolRack) == null);
        Assert.Contains(Enumerable.Range(0, 7), i => Prop(PropPrototypeId.SourceSmall, i)->position == new Vec3f(42, 0, 5));
        Assert.Equal(30 + 3, Count(Item.Obtainium));
        AimAt(30.3f, 0.9f, 4.3f);
        Assert.Equal("Craft Socket", Ui("prompt"));
        Run("click");
        AimAt(24, 0.5f, 4.3f);
        Assert.Equal("Add Socket", Ui("prompt"));
        Run("click", "frames 1");
        // Adding the Socket satisfies the fabricator's node.
        Assert.True(world.get(Prop(PropPrototypeId.Fabricator)->getNode())->satisfied);

        AimAt(23.7f, 0.5f, 8.3f);
        // Clicking the filled inputs starts the craft, and after these frames the output waits to
        // be taken.
        Run("click", "frames 610");
        Assert.Equal("Take 1x HackSpike", Ui("prompt"));
        Run("click");
        Assert.Equal(1, Count(Item.HackSpike));
    }

    [Fact]
    public void DisintegrateJunkAnOpenableAndALamp()
    {
        // Selects the second tool slot, which gives the Disintegrate prompts.
        Run("press Alpha2");
        AimAt(33, 0.5f, 5);
        Assert.Equal("Disintegrate", Ui("prompt"));
        Run("click");
        Assert.Equal(1, Count(Item.Struct));
        Assert.True(Prop(PropPrototypeId.JunkObject) == null);

        AimAt(36, 0.5f, 5);
        // The charge cost shows in both the prompt and the error. The error clears one frame after
        // the charge is granted.
        Assert.Equal("Disintegrate (1x Disintegrator Charge)", Ui("prompt"));
        Assert.Equal("Need 1x Disintegrator Charge", Ui("error"));
        world.data.inventory.adjustCount(Item.DisintegratorCharge, 1);
        Run("frames 1");
        Assert.Equal("", Ui("error"));
        Run("click");
        Assert.True(Prop(PropPrototypeId.Locker) == null);
        Assert.Equal(0, Count(Item.DisintegratorCharge));
        AimAt(39, 0.5f, 5);
        Run("click", "frames 1");
        Assert.True(Prop(PropPrototypeId.PlaceableLamp) == null);
        Assert.Null(Find<PlaceableLampBehavior>());
        // Disintegrating the lamp returns one LightUnit.
        Assert.Equal(1, Count(Item.LightUnit));
    }

    [Fact]
    public void CycleAGoalSinkAndClimbALadder()
    {
        AimAt(18.3f, 0.5f, 4.3f);
        Run("click");
        // Each click on the sink cycles the fixed fluid of its first point, Spark first and then
        // Matter.
        Assert.Equal(FluidPrototypeId.Spark, world.get(world.get(Prop(PropPrototypeId.EndGoalSink)->getNode())->getConnectionPoint(0))->staticItemType);
        Run("click");
        Assert.Equal(FluidPrototypeId.Matter, world.get(world.get(Prop(PropPrototypeId.EndGoalSink)->getNode())->getConnectionPoint(0))->staticItemType);

        AimAt(45, 0.5f, 5);
        Assert.Equal("Climb Up", Ui("prompt"));
        Run("click");
        // Climbing puts the player 6 units higher at the ladder's x and z.
        Assert.Equal(new Vector3(45, 6, 5), SystemHolder.instance.playerObject.transform.position);
    }

    [Fact]
    public void PipesNearThePlayerArePooled()
    {
        var pipes = Object.FindObjectsByType<PipeBody>(FindObjectsSortMode.None);
        // At the start, every directed connection has exactly one pipe body.
        Assert.Equal(world.directedConnections.Count, pipes.Length);
        Assert.Equal(world.directedConnections.ToHashSet(), pipes.Select(p => p.connection).ToHashSet());
        // Far from the level, no pipe body is left active in the scene.
        Run("goto 500 0 500", "frames 1");
        Assert.Empty(Object.FindObjectsByType<PipeBody>(FindObjectsSortMode.None));
        Run("goto 0 0 0", "frames 1");
        var again = Object.FindObjectsByType<PipeBody>(FindObjectsSortMode.None);
        // Coming back brings back the very same PipeBody objects, as the set equality shows, so
        // pipes are reused rather than made anew.
        Assert.Equal(pipes.ToHashSet(), again.ToHashSet());
    }
}
