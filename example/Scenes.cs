// The example host's scenes and resources: what the Unity editor's scene and prefab files hold, built in code with
// placeholder objects that carry only the components the game's code needs (no art).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UIElements;

public static class Scenes
{
    /// <summary>Registers the scenes ("Start", the first, and "LoadingScene") and the resources with the stand-in.</summary>
    public static void Register()
    {
        // Everything here runs inside the delegate passed to Asset: it fills the resource table,
        // keyed by load path ("Music/<name>", "PipePrefabRealStandard", "Props/<id>"), and the
        // scene table, then returns 0.
        StandIn.Asset(() =>
        {
            // Four music tracks are registered, each 150 long and keyed "Music/" plus its name;
            // the ambiance clip differs only in its length of 30.
            foreach (string track in new[] { "MyVeryOwnDeadShip", "Factory", "ObservingTheStar", "Searching" })
                StandIn.resources["Music/" + track] = new AudioClip { name = track, length = 150 };
            StandIn.resources["Music/ambiance"] = new AudioClip { name = "ambiance", length = 30 };
            // The pipe resource is a bare root object with a PipeBody; PipeBody.setup later places
            // and stretches each copy between two connection points.
            StandIn.resources["PipePrefabRealStandard"] = child(null, "Pipe").AddComponent<PipeBody>().gameObject;
            // Only these eight prototypes get a "Props/" resource, each built at the origin with
            // no parent; a Locker, for example, has no entry in this table.
            foreach (var id in new[] { PropPrototypeId.SourceFlux, PropPrototypeId.SourceSmall, PropPrototypeId.Reducer, PropPrototypeId.Refinery,
                PropPrototypeId.Consolidator, PropPrototypeId.EndGoalSink, PropPrototypeId.PlaceableLamp, PropPrototypeId.IntermediatePipeSphere })
                StandIn.resources["Props/" + id] = buildProp(null, id, Vector3.zero).gameObject;

            // The scene basics, main menu and level prefabs are built once here, so every call of
            // scene() wires its manager to the same three objects.
            var sceneBasics = buildSceneBasics();
            var mainMenu = child(null, "Main Menu");
            mainMenu.AddComponent<UIDocument>();
            mainMenu.AddComponent<MainMenu>().styleSheet = new StyleSheet { name = "menu" };
            var level = buildLevel();
            // Each call creates a new InterSceneDataHolder and PlayStateManager and hands the
            // manager the three prefabs built above.
            void scene()
            {
                new GameObject("InterSceneDataHolder").AddComponent<InterSceneDataHolder>();
                var manager = new GameObject("PlayStateManager").AddComponent<PlayStateManager>();
                manager.SceneBasicsPrefab = sceneBasics;
                manager.MainMenuPrefab = mainMenu;
                // The level from buildLevel is the only play-mode prefab.
                manager.PlayModePrefabs = new[] { level };
            }
            // "Start" and "LoadingScene" share one builder, so loading either produces the same
            // objects and wiring.
            StandIn.scenes["Start"] = scene;
            StandIn.scenes["LoadingScene"] = scene;
            return 0;
        });
    }

    /// <summary>
    /// SetParent with false keeps the local transform instead of the world position, and
    /// localPosition is then set relative to the parent. With a null parent the object is a root,
    /// so its local and world positions are equal; for example, child(p, "X", new Vector3(1, 0, 0))
    /// sits 1 m along p's local x.
    /// </summary>
    public static GameObject child(GameObject parent, string name, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// GetField with these flags finds an instance field that is not public, but a private field
    /// must be declared on the runtime type of target itself; for an unknown name GetField returns
    /// null, and SetValue then throws.
    /// </summary>
    static void setPrivate(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Adds a cube collider with edges of length size, centred at center in local space; the floor
    /// and the rail override size afterwards to get non-cube shapes.
    /// </summary>
    static BoxCollider box(GameObject go, float size, Vector3 center = default)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = Vector3.one * size;
        box.center = center;
        return box;
    }

    /// <summary>
    /// The Light sits on the same object as the BaseIndicator, so show() switches it on and off
    /// with the indicator's state.
    /// </summary>
    static BaseIndicator indicator(GameObject parent, string name)
    {
        var light = child(parent, name);
        light.AddComponent<Light>();
        return light.AddComponent<BaseIndicator>();
    }

    /// <summary>
    /// The Ok and Error children are the two objects HologramObject.SetState switches between, and
    /// the hologram starts inactive until HologramVisibility(true) shows it.
    /// </summary>
    static HologramObject hologram(GameObject parent)
    {
        var go = child(parent, "Hologram");
        var hologram = go.AddComponent<HologramObject>();
        hologram.okObject = child(go, "Ok");
        hologram.errorObject = child(go, "Error");
        go.SetActive(false);
        return hologram;
    }

    /// <summary>A machine part in front of its prop (toward -z), with a small collider so that it is aimed at before the prop.</summary>
    static T part<T>(PropBehaviour owner, string name, float x, float y = 0.5f) where T : MachinePart
    {
        // Parts sit 0.7 m toward -z at height y, and x spreads several parts of one prop side by
        // side.
        var go = child(owner.gameObject, name, new Vector3(x, y, -0.7f));
        box(go, 0.3f);
        var part = go.AddComponent<T>();
        // owner is set to the prop's GameObject, not to the behaviour component.
        part.owner = owner.gameObject;
        // Append builds a new array for every part, so owner.parts lists parts in creation order;
        // owner.parts must not be null before the first call, because Append throws on a null
        // source.
        owner.parts = owner.parts.Append(part).ToArray();
        return part;
    }

    /// <summary>
    /// Creates an object named after its capacity, with capacity children "Step0", "Step1" and so
    /// on. BaseStepIndicator.SetState activates the children whose index is below the step, so with
    /// capacity 5 and step 3 the children Step0 to Step2 are shown.
    /// </summary>
    static T stepIndicator<T>(GameObject parent, int capacity) where T : BaseStepIndicator
    {
        var go = child(parent, capacity.ToString());
        for (int i = 0; i < capacity; i++) child(go, "Step" + i);
        return go.AddComponent<T>();
    }

    /// <summary>A placeholder prop: its behaviour, a 1 m box collider, and a NodeBody with a socket and ConnectionPointBody for each point of its prototype.</summary>
    static PropBehaviour prop(GameObject parent, PropPrototypeId id, System.Type type, Vector3 position)
    {
        var go = child(parent, id.ToString(), position);
        // The behaviour type is only known at runtime, so the generic AddComponent is built for it
        // through reflection; the cast needs type to derive from PropBehaviour.
        var behaviour = (PropBehaviour)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
        // The 1 m box is raised by 0.5 m, so it spans y 0 to 1 and the prop rests on its own
        // origin.
        box(go, 1, new Vector3(0, 0.5f, 0));
        var prototype = PropPrototypes.instance[id];
        // Nodes and their Socket/Point pairs are created in prototype order, and point() and
        // NodeBody.setup later index them in that same order through
        // Utils.getComponentsInChildrenFixedOrderIncludingDisabled.
        for (int n = 0; n < prototype.nodes.Count; n++)
        {
            var node = child(go, "Node" + n).AddComponent<NodeBody>();
            for (int p = 0; p < prototype.nodes[n].connections.Count; p++)
                child(child(node.gameObject, "Socket" + p), "Point").AddComponent<ConnectionPointBody>();
        }
        return behaviour;
    }

    /// <summary>
    /// Gives the behaviour type that prop() adds for each prototype; buildProp indexes the table
    /// directly, so an id that is missing here throws KeyNotFoundException.
    /// </summary>
    static readonly Dictionary<PropPrototypeId, System.Type> behaviours = new Dictionary<PropPrototypeId, System.Type>
    {
        { PropPrototypeId.SourceFlux, typeof(SourceFluxBehaviour) }, { PropPrototypeId.SourceSmall, typeof(SourceSmallBehaviour) },
        { PropPrototypeId.SourceSpark, typeof(SourceSparkBehaviour) }, { PropPrototypeId.Reducer, typeof(ReducerBehaviour) },
        { PropPrototypeId.Refinery, typeof(RefineryBehavior) }, { PropPrototypeId.Consolidator, typeof(ConsolidatorBehaviour) },
        { PropPrototypeId.EndGoalSink, typeof(EndGoalSinkBehaviour) }, { PropPrototypeId.PlaceableLamp, typeof(PlaceableLampBehavior) },
        { PropPrototypeId.IntermediatePipeSphere, typeof(IntermediatePipeSphereBehaviour) }, { PropPrototypeId.LifeSupport, typeof(LifeSupportBehaviour) },
        { PropPrototypeId.CollectableGreenSlate, typeof(CollectableGreenSlateBehavior) }, { PropPrototypeId.OverheadLocker, typeof(OverheadLockerBehavior) },
        { PropPrototypeId.CollectableRifle, typeof(CollectableRifleBehaviour) }, { PropPrototypeId.DoorHatch, typeof(DoorHatchBehaviour) },
        { PropPrototypeId.DoorSingleItem, typeof(DoorSingleItemBehaviour) }, { PropPrototypeId.MachineMaker, typeof(MachineMakerBehaviour) },
        { PropPrototypeId.VendingMachine, typeof(VendingMachineBehaviour) }, { PropPrototypeId.Fabricator, typeof(TransmuterBehavior) },
        { PropPrototypeId.JunkObject, typeof(JunkObjectBehavior) }, { PropPrototypeId.Locker, typeof(LockerBehavior) },
        { PropPrototypeId.ToolRack, typeof(ToolRackBehavior) }, { PropPrototypeId.ResearchNode, typeof(ResearchNodeBehaviour) },
        { PropPrototypeId.PipePuzzle, typeof(PipePuzzleBehaviour) }, { PropPrototypeId.BrokenPipe, typeof(BrokenPipeBehaviour) },
        { PropPrototypeId.CollectableGeneric, typeof(CollectableGenericItemBehavior) }, { PropPrototypeId.Platform, typeof(PlatformBehaviour) },
    };

    /// <summary>A prop of the given prototype with the parts and indicators its behaviour reads.</summary>
    public static PropBehaviour buildProp(GameObject parent, PropPrototypeId id, Vector3 position)
    {
        // The switch matches on base types too: the MultiSourceBehaviour case tests the id to tell
        // SourceSmall and SourceSpark apart, and the RefreshableLootBehavior case tests for
        // ToolRackBehavior.
        var behaviour = prop(parent, id, behaviours[id], position);
        var go = behaviour.gameObject;
        switch (behaviour)
        {
            case MultiSourceBehaviour source:
                // Every source except SourceSpark starts with its first source active.
                source.editorOnly_firstSourceActive = id != PropPrototypeId.SourceSpark;
                // A SourceSmall gets a removable casing and a SourceSpark gets a socket slot, each
                // with a hologram highlight; SourceFlux gets neither.
                if (id == PropPrototypeId.SourceSmall) part<SourceRemovablePart>(source, "Casing", 0).highlightObject = hologram(go);
                if (id == PropPrototypeId.SourceSpark) part<SourceSocketPart>(source, "Socket Slot", 0).highlight = hologram(go);
                break;
            case IntermediatePipeSphereBehaviour sphere:
                // DestroyImmediate removes the box at once rather than at the end of the frame, so
                // the stored object holds only the sphere collider.
                Object.DestroyImmediate(go.GetComponent<BoxCollider>());
                go.AddComponent<SphereCollider>();
                // sphereMesh and ringMesh are not public, so they are set through setPrivate; the
                // ring carries a MeshRenderer.
                setPrivate(sphere, "sphereMesh", child(go, "Sphere"));
                var ring = child(go, "Ring");
                ring.AddComponent<MeshRenderer>();
                setPrivate(sphere, "ringMesh", ring);
                break;
            case ConsolidatorBehaviour consolidator:
                // The output slot holds Obtainium and shows its amount with a 5-step continuous
                // indicator; for example, SetState(0.5f) gives 2.5, which Math.Round's
                // round-to-even turns into 2 lit steps.
                consolidator.outputSlot = part<StackOutputSlotContinuous>(consolidator, "Output", 0);
                consolidator.outputSlot.containedItem = InventoryItemPrototypeId.Obtainium;
                consolidator.outputSlot.itemAmountContinuousIndicator = stepIndicator<BaseContinuousIndicator>(consolidator.outputSlot.gameObject, 5);
                consolidator.workingIndicator = indicator(go, "Working Light");
                break;
            case EndGoalSinkBehaviour sink:
                // The upgrade socket sits left at x -0.3 and the cycle button right at x 0.3; the
                // socket's highlight object has its own indicator light and starts inactive.
                var socket = part<ItemSocket>(sink, "Upgrade Socket", -0.3f);
                socket.filledIndicator = indicator(socket.gameObject, "Filled");
                socket.couldPutIndicator = indicator(socket.gameObject, "Could Put");
                socket.highlightGO = child(socket.gameObject, "Highlight");
                indicator(socket.highlightGO, "Highlight Light");
                socket.highlightGO.SetActive(false);
                part<CycleRecipeButton>(sink, "Cycle Button", 0.3f);
                break;
            case PlaceableLampBehavior lamp:
                // The lamp's bulb Light starts disabled.
                child(go, "Bulb").AddComponent<Light>().enabled = false;
                break;
            case RefreshableLootBehavior rack:
                // The output slot shows its stock with editorOnly_maxAmount steps, and only a
                // ToolRack also gets a convert button with its indicator light.
                rack.outputSlot = part<StackOutputSlot>(rack, "Output", 0);
                stepIndicator<BaseStepIndicator>(rack.outputSlot.gameObject, rack.editorOnly_maxAmount);
                if (rack is ToolRackBehavior) part<ConvertLootableButton>(rack, "Convert Button", 0.3f).convertableIndicator = indicator(go, "Convert Light");
                break;
            case MultiPartCollectable collectable:
                // Two parts with indices 0 and 1 are made: the body at x -0.2 and the scope at x
                // 0.2.
                part<CollectablePart>(collectable, "Body", -0.2f).partIndex = 0;
                part<CollectablePart>(collectable, "Scope", 0.2f).partIndex = 1;
                break;
            case DoorBehaviour door:
                // The frame's DoorSectorMaterialChanger applies one of the two sector materials,
                // which are made from shaders found by name; the door starts on sector 1.
                door.doorAnimIndicator = indicator(go, "Door Leaf");
                door.doorAccessPossibleIndicator = indicator(go, "Access Light");
                door.highlight = hologram(go);
                child(go, "Frame").AddComponent<MeshRenderer>().gameObject.AddComponent<DoorSectorMaterialChanger>();
                door.sectorMaterials = new[] { new Material(Shader.Find("Door/Sector0")), new Material(Shader.Find("Door/Sector1")) };
                door._editorOnlySectorIndex = 1;
                break;
            case MachineMakerBehaviour maker:
                // The buttons go to x = i * 0.4 - 0.4, that is -0.4, 0 and 0.4, for Reducer,
                // Refinery and Loom.
                maker.recipeButtons = new[] { InventoryItemPrototypeId.Reducer, InventoryItemPrototypeId.Refinery, InventoryItemPrototypeId.Loom }
                    .Select((item, i) => recipeButton(maker, item, i * 0.4f - 0.4f)).ToArray();
                break;
            case VendingMachineBehaviour vending:
                // The recipe buttons at x -0.3, 0 and 0.3 sit at height 0.9, so the input slot can
                // share x 0.3 at height 0.5; the slot gets two step indicators, with 10 and 100
                // steps.
                recipeButton(vending, InventoryItemPrototypeId.HackSpike, -0.3f);
                recipeButton(vending, InventoryItemPrototypeId.DisintegratorCharge, 0);
                recipeButton(vending, InventoryItemPrototypeId.Socket, 0.3f);
                vending.inputSlot = part<StackInputSlot>(vending, "Obtainium Input", 0.3f);
                stepIndicator<BaseStepIndicator>(vending.inputSlot.gameObject, 10);
                stepIndicator<BaseStepIndicator>(vending.inputSlot.gameObject, 100);
                break;
            case TransmuterBehavior fabricator:
                // The three slots go to x -0.3, 0 and 0.3 with slot indices 0 to 2, and each has
                // Input and Output children.
                go.AddComponent<Animator>();
                for (int i = 0; i < 3; i++)
                {
                    var slot = part<SlotCrafterSlot>(fabricator, "Slot" + i, i * 0.3f - 0.3f);
                    slot._editorOnlySlotIndex = i;
                    child(slot.gameObject, "Input");
                    child(slot.gameObject, "Output");
                }
                // The recipe button is raised to height 0.9, and its Highlight child starts
                // inactive.
                child(part<SlotCrafterRecipeButton>(fabricator, "Recipe Button", 0, 0.9f).gameObject, "Highlight").SetActive(false);
                break;
            case JunkObjectBehavior junk:
                go.AddComponent<MeshFilter>();
                // The junk object starts on the second mesh (index 1) and gives Struct.
                junk.meshes = new[] { new Mesh { name = "junk0" }, new Mesh { name = "junk1" } };
                junk.editorOnly_meshIndex = 1;
                junk.editorOnly_givenItem = InventoryItemPrototypeId.Struct;
                break;
            case PipePuzzleBehaviour puzzle:
                // The Left and Right indicators are created as children of indicatorTransform.
                puzzle.indicatorTransform = child(go, "Indicators").transform;
                indicator(puzzle.indicatorTransform.gameObject, "Left");
                indicator(puzzle.indicatorTransform.gameObject, "Right");
                break;
            case BrokenPipeBehaviour brokenPipe:
                // The broken pipe has two pipe objects and starts on index 1.
                brokenPipe.pipeObjects = new[] { child(go, "Pipe0"), child(go, "Pipe1") };
                brokenPipe.meshIndex = 1;
                break;
            case CollectableGenericItemBehavior generic:
                generic.editorOnly_givenItem = InventoryItemPrototypeId.PowerCell;
                // Only the "Default" look starts active, even though the item given is PowerCell.
                foreach (var look in new[] { "Default", "PowerCell", "Struct" }) child(go, look).SetActive(look == "Default");
                break;
            case PlatformBehaviour platform:
                platform.strip = child(go, "Strip");
                platform.landing = child(go, "Landing");
                break;
            case ResearchNodeBehaviour research:
                // Every research node starts with FixFoamHarvesting; buildLevel changes one node
                // to Pipes after building it.
                research.editorOnly_researchId = ResearchId.FixFoamHarvesting;
                var slate = part<ItemSocket>(research, "Slate Socket", 0);
                slate.filledIndicator = indicator(slate.gameObject, "Filled");
                break;
        }
        return behaviour;
    }

    static RecipeSelector recipeButton(PropBehaviour owner, InventoryItemPrototypeId item, float x)
    {
        // Recipe buttons sit at height 0.9, above the other parts at 0.5, and are named after
        // their item, for example "Reducer Button".
        var button = part<RecipeSelector>(owner, item + " Button", x, 0.9f);
        button.recipeToSet = item;
        // The Locked, Unlocked and Selected children are the state objects the RecipeSelector
        // reads.
        button.lockedObject = child(button.gameObject, "Locked");
        button.unlockedObject = child(button.gameObject, "Unlocked");
        button.selectedObject = child(button.gameObject, "Selected");
        return button;
    }

    /// <summary>
    /// Returns the index-th connection point body of the prop's node-th NodeBody, in the child
    /// order prop() created them; an index out of range throws.
    /// </summary>
    static ConnectionPointBody point(PropBehaviour prop, int node, int index) =>
        Utils.getComponentsInChildrenFixedOrderIncludingDisabled<NodeBody>(prop.gameObject)[node].myConnectionPointBodies[index];

    static void pipe(GameObject parent, ConnectionPointBody start, ConnectionPointBody end)
    {
        var go = child(parent, "Pipe");
        // The midpoint lies halfway between the two points' world positions. A Point has zero
        // local offsets, so it sits at its prop's position: a source at (0, 0, 5) and a joint at
        // (1.5, 0, 7) give a pipe at (0.75, 0, 6).
        go.transform.position = (start.transform.position + end.transform.position) * 0.5f;
        go.AddComponent<SphereCollider>().radius = 0.25f;
        var midpoint = go.AddComponent<PlaceablePipeMidpoint>();
        midpoint.start = start;
        midpoint.end = end;
    }

    /// <summary>The player, the HUD and the SystemHolder.</summary>
    static GameObject buildSceneBasics()
    {
        // The root holds the Systems object with the SystemHolder, the HUD and the Player.
        var root = child(null, "Scene Basics");
        child(root, "Systems").AddComponent<SystemHolder>();

        // The HUD's UIDocument becomes the interaction selector's uiRoot, and its GameHud is where
        // every mode writes its prompt.
        var hud = child(root, "HUD");
        var document = hud.AddComponent<UIDocument>();
        hud.AddComponent<ScreenUIHolder>();
        hud.AddComponent<PlayerHudController>();
        var gameHud = hud.AddComponent<GameHud>();

        var player = child(root, "Player", new Vector3(0, 0, 0));
        player.AddComponent<FirstPersonController>();
        // The camera sits at an eye height of 1.6 m; FindLookedAt casts its ray from the first
        // Camera under SystemHolder's player object.
        var eyes = child(player, "Camera", new Vector3(0, 1.6f, 0));
        eyes.AddComponent<Camera>();
        eyes.AddComponent<UniversalAdditionalCameraData>();
        eyes.AddComponent<PipeVision>().enabled = false;
        var selector = player.AddComponent<InteractionModeSelector>();
        selector.uiRoot = document;
        // The list order matters, because the placer is hidden from the toolbar by its index 3;
        // reordering the list would hide a different mode.
        selector.allModes = new List<InteractionMode>
        {
            player.AddComponent<DefaultInteractionMode>(),
            player.AddComponent<DisintegrateInteractionMode>(),
            player.AddComponent<PipeVisionInteractionMode>(),
            player.AddComponent<ObjectPlacerInteraction>(),
        };
        selector.allModes[3].visibleOnToolbar = false;
        // Each mode shares the HUD's GameHud and gets a sprite named after its UI id, for example
        // "default-mode".
        foreach (var mode in selector.allModes)
        {
            mode.gameHud = gameHud;
            mode.toolbarSprite = new Sprite { name = mode.GetUIID() };
        }
        return root;
    }

    /// <summary>The play prefab: fixed level parts, and the "Dynamic Objects" that a loaded or joined game does not take from it.</summary>
    static GameObject buildLevel()
    {
        // Static holds the fixed geometry, and Dynamic Objects holds the props and pipes.
        var root = child(null, "Level");
        var fixedParts = child(root, "Static");
        var dynamic = child(root, "Dynamic Objects");
        // Builds a prop under Dynamic Objects at floor height, with z 5 by default; for example,
        // at(Reducer, 3) stands at (3, 0, 5).
        PropBehaviour at(PropPrototypeId id, float x, float z = 5) => buildProp(dynamic, id, new Vector3(x, 0, z));

        // A source feeding a Reducer through a pipe joint.
        var source = at(PropPrototypeId.SourceSmall, 0);
        // The joint at (1.5, 0, 7) is off the line from the source at (0, 0, 5) to the reducer at
        // (3, 0, 5); the joint's connection 0 takes the source and connection 1 feeds the reducer.
        var joint = at(PropPrototypeId.IntermediatePipeSphere, 1.5f, 7);
        var reducer = at(PropPrototypeId.Reducer, 3);
        pipe(dynamic, point(source, 0, 0), point(joint, 0, 0));
        pipe(dynamic, point(joint, 0, 1), point(reducer, 0, 0));

        // The cast requires the green slate's behaviour to be a CollectableItemBehavior; the slate
        // is set to an amount of 2.
        var slate = (CollectableItemBehavior)at(PropPrototypeId.CollectableGreenSlate, 6);
        slate.editorOnly_amount = 2;
        at(PropPrototypeId.OverheadLocker, 9);

        var consolidator = at(PropPrototypeId.Consolidator, 12);
        // The consolidator, the sink, both research nodes and the puzzle each get their own
        // SourceSmall 3 m behind them along z, piped from the source's point 0/0 to the machine's
        // point 0/0.
        pipe(dynamic, point(at(PropPrototypeId.SourceSmall, 12, 8), 0, 0), point(consolidator, 0, 0));

        at(PropPrototypeId.CollectableRifle, 15);
        var sink = at(PropPrototypeId.EndGoalSink, 18);
        pipe(dynamic, point(at(PropPrototypeId.SourceSmall, 18, 8), 0, 0), point(sink, 0, 0));
        at(PropPrototypeId.LifeSupport, 18, 11);

        at(PropPrototypeId.DoorHatch, 21);
        var spark = at(PropPrototypeId.SourceSpark, 24);
        var fabricator = at(PropPrototypeId.Fabricator, 24, 9);
        // The spark source at (24, 0, 5) feeds the fabricator 4 m behind it at z 9.
        pipe(dynamic, point(spark, 0, 0), point(fabricator, 0, 0));
        at(PropPrototypeId.DoorSingleItem, 21, 9);

        at(PropPrototypeId.MachineMaker, 27);
        at(PropPrototypeId.VendingMachine, 30);
        at(PropPrototypeId.JunkObject, 33);
        at(PropPrototypeId.Locker, 36);
        at(PropPrototypeId.PlaceableLamp, 39);
        at(PropPrototypeId.ToolRack, 42);
        var research = at(PropPrototypeId.ResearchNode, 42, 9);
        pipe(dynamic, point(at(PropPrototypeId.SourceSmall, 42, 12), 0, 0), point(research, 0, 0));
        // A second research node at (36, 0, 9) is built with FixFoamHarvesting and then switched
        // to Pipes.
        var pipesResearch = (ResearchNodeBehaviour)at(PropPrototypeId.ResearchNode, 36, 9);
        pipesResearch.editorOnly_researchId = ResearchId.Pipes;
        pipe(dynamic, point(at(PropPrototypeId.SourceSmall, 36, 12), 0, 0), point(pipesResearch, 0, 0));

        var puzzle = at(PropPrototypeId.PipePuzzle, 6, 9);
        pipe(dynamic, point(at(PropPrototypeId.SourceSmall, 6, 12), 0, 0), point(puzzle, 0, 0));
        at(PropPrototypeId.BrokenPipe, 54);
        at(PropPrototypeId.CollectableGeneric, 57);
        at(PropPrototypeId.Platform, 60);
        // This platform is built directly to raise it to y 1, since at() always uses y 0.
        buildProp(dynamic, PropPrototypeId.Platform, new Vector3(63, 1, 8));

        // The ladder is a 0.5 m box whose LadderEnd takes the player to Ladder Top at (45, 6, 5),
        // 5.5 m above it.
        var ladder = child(fixedParts, "Ladder", new Vector3(45, 0.5f, 5));
        box(ladder, 0.5f);
        var ladderEnd = ladder.AddComponent<LadderEnd>();
        ladderEnd.verbText = "Climb Up";
        ladderEnd.highlight = hologram(ladder);
        ladderEnd.destination = child(fixedParts, "Ladder Top", new Vector3(45, 6, 5)).transform;

        // The trigger switches to placing a PlaceableLamp, and it has three state children:
        // available, can't afford and locked.
        var trigger = child(fixedParts, "Lamp Placer", new Vector3(48, 0.5f, 5));
        box(trigger, 0.5f);
        var placement = trigger.AddComponent<PlacementModeTrigger>();
        placement.whatToPlace = PropPrototypeId.PlaceableLamp;
        placement.availableObject = child(trigger, "Available");
        placement.cantAffordGameObject = child(trigger, "Can't Afford");
        placement.lockedObject = child(trigger, "Locked");

        var floor = child(fixedParts, "Floor", new Vector3(48, -0.5f, 10));
        // box() makes a 1 m cube, and the size is then widened to 6 by 6 m; with its centre at y
        // -0.5 the floor's top lies at y 0.
        box(floor, 1).size = new Vector3(6, 1, 6);
        floor.AddComponent<PlacementTargetProvider>().AllowedPlacementTypes = PlacementTargetProvider.PlacementTypes.Buildings;
        // The rail is 4 m long along z, and its Start and End children at local z -2 and +2 mark
        // its ends at world z 4 and 8.
        var rail = child(fixedParts, "Rail", new Vector3(52, 1, 6));
        box(rail, 1).size = new Vector3(0.2f, 0.2f, 4);
        var onLine = rail.AddComponent<PlacementOnLineProvider>();
        onLine.AllowedPlacementTypes = PlacementTargetProvider.PlacementTypes.Buildings;
        onLine.start = child(rail, "Start", new Vector3(0, 0, -2)).transform;
        onLine.end = child(rail, "End", new Vector3(0, 0, 2)).transform;

        foreach (var geometry in new[] { ladder, floor, rail }) geometry.layer = 6; // the level geometry that pipe vision's scanner sees
        // The door prefab is created as a root object, not under the level.
        var generator = child(fixedParts, "Level Generator").AddComponent<LevelGenerator>();
        generator.chunkPrefabs = new List<GameObject> { buildChunk("Chunk A"), buildChunk("Chunk B") };
        generator.doorPrefab = child(null, "Level Door");
        generator.doorPrefab.AddComponent<LevelDoorPrefab>();
        return root;
    }

    /// <summary>A level chunk: machine spawn points and an open and a closed door object on each side.</summary>
    static GameObject buildChunk(string name)
    {
        // Each chunk has a 90 by 90 by 10 m collider, two machine spots, open and closed door
        // objects named "Door.<Open|Closed>.<Side>_0" for each of the four sides, and decoration
        // with Crates and Barrels children.
        var chunk = child(null, name);
        chunk.AddComponent<BoxCollider>().size = new Vector3(90, 10, 90);
        chunk.AddComponent<LevelChunk>();
        var locations = child(chunk, "MachineLocations");
        child(locations, "Spot0", new Vector3(10, 0, 10));
        child(locations, "Spot1", new Vector3(-10, 0, 20));
        foreach (var side in new[] { "North", "South", "East", "West" })
        {
            child(chunk, "Door.Open." + side + "_0");
            child(chunk, "Door.Closed." + side + "_0");
        }
        var decoration = child(chunk, "Decoration").AddComponent<RandomDecoration>();
        child(decoration.gameObject, "Crates");
        child(decoration.gameObject, "Barrels");
        return chunk;
    }
}
