/*
 * Plays the example level through Play's commands, then checks the player's interaction modes,
 * prompts, highlights, tooltips and toolbar. Each test starts from NewGame, so the example level
 * is loaded and two frames have run. Commands like goto, lookat, click, press and frames drive the
 * frame loop and physics. Assertions read the results back from the scene's behaviours, the HUD's
 * UIDocument and world data. Dispose fails the test if StandIn.errors holds anything logged during
 * it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using VisualElements;
using Xunit;
using static Play;
using Item = InventoryItemPrototypeId;

/// <summary>The interaction modes on the player, the HUD in the scene basics and the toolbar, through the stand-in's frame loop and physics.</summary>
public unsafe class PlayerToolsTests : System.IDisposable
{
    /// <summary>
    /// xUnit makes a new instance per test, so every test gets its own freshly started game.
    /// </summary>
    public PlayerToolsTests() => NewGame();

    /// <summary>
    /// Runs after each test, so an error logged during a frame fails that test even when its
    /// assertions passed.
    /// </summary>
    public void Dispose() => Assert.Empty(StandIn.errors);

    static VisualElement hud => Find<ScreenUIHolder>().GetComponent<UIDocument>().rootVisualElement;
    /// <summary>
    /// Collects the tooltip's text elements in tree order and drops empty ones, so indexes and Skip
    /// counts below refer only to visible lines.
    /// </summary>
    static string[] tooltip => hud.Q<VisualElement>("tooltip-holder").Query<TextElement>().ToList().Select(t => t.text).Where(t => !string.IsNullOrEmpty(t)).ToArray();

    [Fact]
    public void AimedInteractableShowsItsPromptAndHighlights()
    {
        // AimAt stands 2 units toward -z of the point, so the player is at (21, 0, 3) looking at
        // (21, 0.5, 5).
        AimAt(21, 0.5f, 5);
        Assert.Equal("Hack", Ui("prompt"));
        Assert.True(Find<DoorHatchBehaviour>().highlight.gameObject.activeSelf);

        // Aiming at a second object must clear the door's highlight, not just light the new one.
        AimAt(24, 0.5f, 4.3f);
        Assert.False(Find<DoorHatchBehaviour>().highlight.gameObject.activeSelf);
        Assert.True(Find<SourceSocketPart>().highlight.gameObject.activeSelf);
        // The socket's ok marker stays off while the socket is only highlighted.
        Assert.False(Find<SourceSocketPart>().highlight.okObject.activeSelf);
        // Going 50 units away and running one frame leaves nothing under the crosshair, so the
        // prompt empties and the last highlight is cleared.
        Run("goto 0 0 -50", "frames 1");
        Assert.Equal("", Ui("prompt"));
        Assert.False(Find<SourceSocketPart>().highlight.gameObject.activeSelf);
    }

    [Fact]
    public void TooltipsShowAndFollowEachKindOfThing()
    {
        AimAt(3, 0.5f, 5);
        // A working machine's full tooltip is name, description, status and the needs of each
        // connection point.
        Assert.Equal(new[] { "Reducer", "Reduces matter to spark.", "Status:", "Active", "Needs:", "Input", "Matter", "Working" }, tooltip);
        // Turning off the source's upgrade and cutting the reducer's first connection point makes
        // the reducer inactive. Two frames let the tooltip refresh.
        Prop(PropPrototypeId.SourceSmall)->setUpgraded(0, false);
        NodeLogic.disconnect(world, world.get(Prop(PropPrototypeId.Reducer)->getNode())->getConnectionPoint(0));
        Run("frames 2");
        // Skip(2) passes over the name and description, which do not change.
        Assert.Equal(new[] { "Status:", "Inactive", "Needs:", "Input", "Matter", "Not Connected" }, tooltip.Skip(2));
        Assert.True(hud.Q<ConnectionPointStatusElement>().ClassListContains("incorrect"));

        AimAt(12, 0.5f, 5);
        // Positions 2 and 3 are the connection and storage counts; 4 and 5 are timers, so only
        // their prefixes are checked.
        Assert.Equal(new[] { "Connected: 1 / 4", "Stored: 1 / 100" }, tooltip.Skip(2).Take(2));
        Assert.StartsWith("Time until full: ", tooltip[4]);
        Assert.StartsWith("Time until next: ", tooltip[5]);

        AimAt(26.8f, 0.2f, 5);
        Assert.Equal("Ready to Make", tooltip.Last());
        // Emptying the stored juice moves the last line from ready to a countdown, after one
        // frame.
        Prop(PropPrototypeId.MachineMaker)->data.machineMaker.storedGoalJuice = 0;
        Run("frames 1");
        Assert.Equal("Ready in 1h 40m 00s", tooltip.Last()); // its only juice: the sink feeds the nearer life support

        AimAt(18, 0.5f, 5);
        Assert.Equal("Contributing 1 effort", tooltip.Last());
        AimAt(6, 0.5f, 5);
        Assert.Equal(new[] { "Green Slate" }, tooltip);
        AimAt(0, 0.5f, 4.3f);
        // Removable objects list only their removal cost and yield, with no name line.
        Assert.Equal(new[] { "Requires 1x DisintegratorCharge to remove", "Gives 20x Obtainium when removed" }, tooltip);
        AimAt(15.2f, 0.5f, 4.3f);
        Assert.Equal(new[] { "Gives 2x Component when removed" }, tooltip);
        AimAt(27, 0.9f, 4.3f);
        Assert.Equal(new[] { "Refinery", "Cost: 40 Obtainium", "Requires research Base", "Builds Refinery" }, tooltip);
        AimAt(48, 0.5f, 5);
        Assert.Equal(new[] { "Lamp", "Cost: 5 Obtainium", "Requires research Base" }, tooltip);
        // The lamp's trigger both shows a build tooltip and offers to start placing.
        Assert.Equal("Start Placing", Ui("prompt"));
    }

    [Fact]
    public void PlaceALampFromItsTriggerOnTheFloorAndOnARail()
    {
        var trigger = Find<PlacementModeTrigger>();
        // The trigger starts unaffordable: the level gives no Obtainium.
        Assert.True(trigger.cantAffordGameObject.activeSelf);
        world.data.inventory.adjustCount(Item.Obtainium, 3);
        Run("frames 1");
        Assert.True(trigger.cantAffordGameObject.activeSelf); // the lamp costs 5
        // 3 + 9 = 12 Obtainium, enough for the lamp. Each change needs a frame before the
        // trigger's objects update.
        world.data.inventory.adjustCount(Item.Obtainium, 9);
        Run("frames 1");
        Assert.True(trigger.availableObject.activeSelf && !trigger.cantAffordGameObject.activeSelf);
        AimAt(48, 0.5f, 5);
        // Clicking the aimed trigger enters placement mode with the lamp prototype.
        Run("click");
        Assert.Equal(PropPrototypeId.PlaceableLamp, Find<ObjectPlacerInteraction>().currentlyPlacing);

        Run("goto 48 0 6", "lookat 48 0 9");
        Assert.Equal("Place Lamp (5 Obtainium)", Ui("prompt"));
        // Placing spends 5, so 12 - 5 = 7 remain, and the new lamp sits where the player looked.
        Run("click", "frames 1");
        Assert.True(Vector3.Distance(new Vector3(48, 0, 9), Prop(PropPrototypeId.PlaceableLamp, 1)->position) < 0.01f);
        Assert.Equal(7, Count(Item.Obtainium));
        // The placed prop gets a synced GameObject whose Light is on.
        Assert.True(SystemHolder.instance.syncer.propSyncer.tryGet(Prop(PropPrototypeId.PlaceableLamp, 1)->getHandleToSelf()).GetComponentInChildren<Light>().enabled);

        // Aiming at a rail puts the second lamp on the rail at height 1 rather than on the floor.
        Run("goto 51 1 7.5", "lookat 52 1.1 7.5", "click", "frames 1");
        Assert.True(Vector3.Distance(new Vector3(52, 1, 7.5f), Prop(PropPrototypeId.PlaceableLamp, 2)->position) < 0.01f);
        // Two lamps leave 7 - 5 = 2 Obtainium, below the cost of 5, so aiming at the floor shows
        // the error.
        Run("goto 48 0 6", "lookat 46.5 0 8.5");
        Assert.Equal("Not enough Obtainium", Ui("error"));
    }

    [Fact]
    public void ToolbarSwitchesModesAndVTogglesPipeVision()
    {
        var toolbar = hud.Q<ToolbarElement>("mode-toolbar");
        // The toolbar builds one icon per mode, in mode order, named after each mode's UI id.
        Assert.Equal(new[] { "icon-default-mode", "icon-disintegrate-mode", "icon-pipevision-mode" }, toolbar.Children().Select(c => c.name));
        Assert.True(toolbar.Children().First().ClassListContains("selected"));
        Run("press Alpha2");
        Assert.True(hud.Q<VisualElement>("icon-disintegrate-mode").ClassListContains("selected"));
        // There is no fourth mode yet, so Alpha4 leaves the selection unchanged.
        Run("press Alpha4");
        Assert.True(hud.Q<VisualElement>("icon-disintegrate-mode").ClassListContains("selected"));

        // A mode whose research is locked is hidden and cannot be chosen; once locked again, it is left.
        var selector = Find<InteractionModeSelector>();
        // LockedMode needs the Pipes research. It is added at index 3 so Alpha4 targets it, then
        // setupUi rebuilds the toolbar and ResetMode picks a mode again.
        var locked = selector.gameObject.AddComponent<LockedMode>();
        locked.gameHud = Find<GameHud>();
        selector.allModes.Insert(3, locked);
        selector.setupUi();
        selector.ResetMode();
        Run("press Alpha4");
        Assert.Equal(DisplayStyle.None, hud.Q<VisualElement>("icon-locked-mode").style.display.value);
        Assert.True(hud.Q<VisualElement>("icon-disintegrate-mode").ClassListContains("selected"));
        // The tech cheat plus a research node set to Pipes unlock the mode after one frame, making
        // its icon shown and choosable.
        world.data.goalData.debugTechCheat = true;
        Prop(PropPrototypeId.ResearchNode)->data.researchNode.researchId = ResearchId.Pipes;
        Run("frames 1", "press Alpha4");
        Assert.Equal(DisplayStyle.Flex, hud.Q<VisualElement>("icon-locked-mode").style.display.value);
        Assert.True(hud.Q<VisualElement>("icon-locked-mode").ClassListContains("selected"));
        // Once it is locked again, two frames drop the player back to the default mode.
        world.data.goalData.debugTechCheat = false;
        Run("frames 2");
        Assert.True(hud.Q<VisualElement>("icon-default-mode").ClassListContains("selected"));

        var player = SystemHolder.instance.playerObject;
        // V turns on pipe vision and noclip and marks the HUD with a class.
        Run("goto 3 0 3", "press V");
        Assert.True(Find<PipeVision>().enabled);
        Assert.True(hud.ClassListContains("pipe-vision"));
        Assert.True(player.noclip);
        // Switching to another mode does not end pipe vision.
        selector.SkipToMode(locked);
        Assert.True(Find<PipeVision>().enabled);
        // Tooltips still work on machines while pipe vision is on.
        Run("lookat 3 0.5 5");
        Assert.Equal("Reducer", tooltip.First());
        Run("goto 24 0 7", "lookat 24 0.5 9");
        Assert.Equal("Fabricator", tooltip.First());
        Run("goto 3 0 3");
        // Noclip lets the player fly: looking almost straight up and holding W for 60 frames lifts
        // it above y 4.
        Run("lookat 3 30 3.01", "hold W 60");
        Assert.True(player.transform.position.y > 4);
        Run("press V");
        Assert.False(Object.FindFirstObjectByType<PipeVision>(FindObjectsInactive.Include).enabled);
        Assert.False(hud.ClassListContains("pipe-vision") || player.noclip);
        // Leaving pipe vision puts the player back where V was pressed, at (3, 0, 3).
        Assert.Equal(new Vector3(3, 0, 3), player.transform.position);
    }
}

/// <summary>
/// A mode added only by the toolbar test. Its UI id gives the icon name "icon-locked-mode", and it
/// is gated behind the Pipes research.
/// </summary>
public class LockedMode : InteractionMode
{
    public override ResearchId requiredResearch => ResearchId.Pipes;
    public override string GetUIID() => "locked-mode";
    public override string GetEnglishName() => "Locked";
}
