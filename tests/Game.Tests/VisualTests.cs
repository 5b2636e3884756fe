/*
 * Loads the example level through Play, changes world data or calls NodeLogic, and runs frames
 * until the scene's behaviours update. Props are found through their world data with Prop and
 * through their behaviours with Find. Assertions check active children, indicator states, lights,
 * transforms and material properties. Some behaviours refresh only every few frames, so frame
 * counts are chosen to cover that. Dispose fails a test if StandIn.errors is not empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;
using Item = InventoryItemPrototypeId;

/// <summary>Each prop behaviour shows the world's state, on the example level's props adopted by SystemHolder, through the frame loop.</summary>
public unsafe class VisualTests : System.IDisposable
{
    public VisualTests() => NewGame();

    public void Dispose() => Assert.Empty(StandIn.errors);

    /// <summary>
    /// Searches inactive children too, since most state is shown by toggling children. First throws
    /// if no child has the name.
    /// </summary>
    static GameObject child(Component c, string name) => c.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

    [Fact]
    public void MachinesAndSourcesShowTheirState()
    {
        var reducer = Find<ReducerBehaviour>();
        var node = reducer.myNodeBodies[0].getNode();
        // The node body's connection point bodies hold the node's points in index order.
        Assert.Equal(Enumerable.Range(0, node->connectionPointCount).Select(i => node->getConnectionPoint(i)), reducer.myNodeBodies[0].myConnectionPointBodies.Select(b => b.handle));

        var spark = Find<SourceSparkBehaviour>();
        Assert.False(child(spark, "Socket0").activeSelf);
        // Setting the upgrade flag and running one frame shows the first socket only.
        Prop(PropPrototypeId.SourceSpark)->setUpgraded(0, true);
        Run("frames 1");
        Assert.True(child(spark, "Socket0").activeSelf);
        Assert.False(child(spark, "Socket1").activeSelf);

        var puzzle = Find<PipePuzzleBehaviour>();
        // While the puzzle is connected, every indicator is on and lit. After its first point is
        // cut and two frames run, every light is off.
        Assert.All(puzzle.indicatorTransform.GetComponentsInChildren<BaseIndicator>(), i => Assert.True(i.state && i.onObject == null && i.GetComponent<Light>().enabled));
        NodeLogic.disconnect(world, world.get(Prop(PropPrototypeId.PipePuzzle)->getNode())->getConnectionPoint(0));
        Run("frames 2");
        Assert.All(puzzle.indicatorTransform.GetComponentsInChildren<BaseIndicator>(), i => Assert.False(i.GetComponent<Light>().enabled));

        var consolidator = Find<ConsolidatorBehaviour>();
        // The consolidator's slot refreshes every 12th frame, so 24 frames cover it.
        Run("frames 24"); // every 12th frame
        Assert.Equal((Prop(PropPrototypeId.Consolidator)->data.itemMaker.storedCount, 100), (consolidator.outputSlot.amount, consolidator.outputSlot.maxAmount));
        Assert.True(consolidator.workingIndicator.state);

        var buttons = Find<MachineMakerBehaviour>().recipeButtons;
        Run("frames 6");
        // The third recipe is locked and the first two are unlocked. With 100 Obtainium, after 6
        // frames, the first two show as selected.
        Assert.Equal(new[] { false, false, true }, buttons.Select(b => b.lockedObject.activeSelf));
        Assert.Equal(new[] { true, true, false }, buttons.Select(b => b.unlockedObject.activeSelf));
        world.data.inventory.adjustCount(Item.Obtainium, 100);
        Run("frames 6");
        Assert.Equal(new[] { true, true, false }, buttons.Select(b => b.selectedObject.activeSelf));

        Assert.True(Find<TransmuterBehavior>().GetComponent<Animator>().GetBool("constructed"));
    }

    [Fact]
    public void WorldObjectsShowTheirState()
    {
        var platforms = Object.FindObjectsByType<PlatformBehaviour>(FindObjectsSortMode.None);
        // Linking the two platforms and refreshing the first shows a strip only on the first. The
        // landings turn to 45 and 225 degrees, facing each other.
        Prop(PropPrototypeId.Platform, 0)->data.platform.next = platforms[1].propHandle;
        Prop(PropPrototypeId.Platform, 1)->data.platform.previous = platforms[0].propHandle;
        platforms[0].resetVisualisation(false);
        Assert.True(platforms[0].strip.activeSelf);
        Assert.False(platforms[1].strip.activeSelf);
        Assert.Equal(45, platforms[0].landing.transform.eulerAngles.y, 2);
        Assert.Equal(225, platforms[1].landing.transform.eulerAngles.y, 2);

        var joint = Find<IntermediatePipeSphereBehaviour>();
        Assert.Equal(0.25f, joint.GetComponent<SphereCollider>().radius);
        Run("frames 6");
        // A connected pipe joint shows its sphere. After the reducer's point is cut and 7 frames
        // run, a ring shows instead, facing (0, 0, 5).
        Assert.True(child(joint, "Sphere").activeSelf && !child(joint, "Ring").activeSelf);
        NodeLogic.disconnect(world, world.get(Prop(PropPrototypeId.Reducer)->getNode())->getConnectionPoint(0));
        Run("frames 7");
        var ring = child(joint, "Ring");
        Assert.True(ring.activeSelf && !child(joint, "Sphere").activeSelf);
        Assert.Equal(Vector3.one, ring.transform.localScale);
        Assert.Equal(Quaternion.LookRotation(new Vector3(0, 0, 5) - joint.transform.position).eulerAngles, ring.transform.eulerAngles);
        var block = new MaterialPropertyBlock();
        ring.GetComponent<MeshRenderer>().GetPropertyBlock(block);
        // The ring's emission colour is set through a property block, not its shared material.
        var colour = block.GetVector("_EmissionColor");
        Assert.Equal((0.4f, 1f, 2f, 1f), (colour.x, colour.y, colour.z, colour.w));

        var junk = Find<JunkObjectBehavior>();
        Assert.Same(junk.meshes[1], junk.GetComponent<MeshFilter>().mesh);
        var brokenPipe = Find<BrokenPipeBehaviour>();
        Assert.Equal(new[] { false, true }, brokenPipe.pipeObjects.Select(p => p.activeSelf));
        var generic = Find<CollectableGenericItemBehavior>();
        Assert.True(child(generic, "PowerCell").activeSelf && !child(generic, "Default").activeSelf && !child(generic, "Struct").activeSelf);
        Assert.True(Find<PlaceableLampBehavior>().GetComponentInChildren<Light>().enabled);
    }

    [Fact]
    public void DoorsSocketsAndSlotsShowTheirState()
    {
        var door = Find<DoorHatchBehaviour>();
        Assert.False(door.doorAnimIndicator.state);
        Assert.True(door.doorAccessPossibleIndicator.state);
        Assert.Same(door.sectorMaterials[1], door.GetComponentInChildren<DoorSectorMaterialChanger>().GetComponent<Renderer>().material);
        Prop(PropPrototypeId.DoorHatch)->setUpgraded(0, true);
        Run("frames 1");
        Assert.True(door.doorAnimIndicator.state);

        AimAt(45, 0.5f, 5);
        Assert.True(Find<LadderEnd>().highlight.gameObject.activeSelf);

        var slot = Find<OverheadLockerBehavior>().outputSlot;
        // The locker's indicator has one child per unit, three here. With storedAmount 1, only the
        // first child is active.
        Assert.Equal("3", slot.itemAmountIndicator.name);
        Prop(PropPrototypeId.OverheadLocker)->data.refreshable.storedAmount = 1;
        Run("frames 1");
        Assert.Equal(new[] { true, false, false }, Enumerable.Range(0, 3).Select(i => slot.itemAmountIndicator.transform.GetChild(i).gameObject.activeSelf));

        var input = Find<VendingMachineBehaviour>().inputSlot;
        // The vending machine's input indicator has 100 children. An inputCount of 40 turns
        // exactly 40 of them on.
        Assert.Equal("100", input.itemAmountIndicator.name);
        Assert.False(input.transform.Find("10").gameObject.activeSelf);
        Prop(PropPrototypeId.VendingMachine)->data.itemMaker.inputCount = 40;
        Run("frames 1");
        Assert.Equal(40, Enumerable.Range(0, 100).Count(i => input.itemAmountIndicator.transform.GetChild(i).gameObject.activeSelf));
    }
}
