using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;
using static Play;

/// <summary>The main menu, the scene flow, the music, the level's sectors and the editor helpers, from the example's first scene.</summary>
public unsafe class MenuTests : System.IDisposable
{
    public void Dispose() => Assert.Empty(StandIn.errors);

    /// <summary>
    /// The load check shows there is a single holder, so Find reads that one.
    /// </summary>
    static InterSceneDataHolder.GameState state => Find<InterSceneDataHolder>().state;

    [Fact]
    public void MainMenuStartsLoadsJoinsAndQuits()
    {
        Menu();
        var menu = Find<MainMenu>().GetComponent<UIDocument>().rootVisualElement;
        // The menu has exactly these four buttons in this order, and the address field starts on
        // the loopback address.
        Assert.Equal(new[] { "New Game", "Load Game", "Join Game", "Quit" }, menu.Query<Button>().ToList().Select(b => b.text));
        Assert.Equal("127.0.0.1", menu.Q<TextField>("ip").value);
        var player = SystemHolder.instance.playerObject;
        // In the menu, mouse motion and holding W neither turn nor move the player.
        Run("mouse 30 0", "hold W 10");
        Assert.Equal((Vector3.zero, 0f), (player.transform.position, player.transform.eulerAngles.y));

        Run("ui load", "frames 1");
        Assert.Equal(InterSceneDataHolder.GameState.LocalLoad, state);
        Assert.Single(Object.FindObjectsByType<InterSceneDataHolder>(FindObjectsSortMode.None));
        Assert.Null(GameObject.Find("Dynamic Objects")); // a loaded game takes the play prefabs without their dynamic objects
        Assert.NotNull(GameObject.Find("Static"));
        // No props are adopted, because the dynamic objects are absent.
        Assert.Empty(Object.FindObjectsByType<PropBehaviour>(FindObjectsSortMode.None));

        Menu();
        // The typed address reaches the holder together with the Join state.
        Run("type ip 127.0.0.2", "ui join");
        Assert.Equal((InterSceneDataHolder.GameState.Join, "127.0.0.2"), (state, Find<InterSceneDataHolder>().serverAddress));

        Menu();
        Run("ui newGame", "frames 1");
        Assert.Equal(InterSceneDataHolder.GameState.Local, state);
        Assert.True(Prop(PropPrototypeId.Reducer) != null);
        // In play, the same 30 units of mouse motion turn the player 60 degrees, so the earlier
        // standstill came from the menu.
        Run("mouse 30 0");
        Assert.Equal(60, SystemHolder.instance.playerObject.transform.eulerAngles.y, 3);

        Menu();
        Run("ui Quit");
        Assert.True(StandIn.quitRequested);
    }

    [Fact]
    public void MusicPlaysTheFirstTrackThenWaitsAndPlaysARandomOne()
    {
        NewGame();
        var music = GameObject.Find("MusicAudioSource").GetComponent<AudioSource>();
        var ambient = GameObject.Find("AmbientAudioSource").GetComponent<AudioSource>();
        Assert.True(ambient.isPlaying && ambient.loop);
        Assert.Equal("MyVeryOwnDeadShip", music.clip.name);
        Assert.InRange(music.time, 4.72f, 4.9f);
        // Volumes are given in decibels and converted to linear: -7 for music and -10 for ambient.
        Assert.Equal(SoundEffect.decibelToLinear(-7), music.volume, 4);
        Assert.Equal(SoundEffect.decibelToLinear(-10), ambient.volume, 4);

        // Jumps to 0.01 seconds before the end, so two frames are enough to finish the track.
        music.time = music.clip.length - 0.01f;
        Run("frames 2");
        Assert.False(music.isPlaying);
        // With no music playing, the ambient source rises to full volume 1.
        Assert.Equal(1, ambient.volume, 4);
        // The manager and its fields are private, so reflection reads the scheduled start and the
        // stopwatch it is measured against.
        var manager = typeof(SystemHolder).GetField("musicManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SystemHolder.instance);
        var next = manager.GetType().GetField("nextStartTimeMs", BindingFlags.Instance | BindingFlags.NonPublic);
        var clock = (System.Diagnostics.Stopwatch)manager.GetType().GetField("stopwatch", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
        // The next track is scheduled between 59 and 180 seconds from now.
        Assert.InRange((long)next.GetValue(manager) - clock.ElapsedMilliseconds, 59000, 180000);
        next.SetValue(manager, 0L); // skip the wait
        Run("frames 1");
        Assert.True(music.isPlaying);
        Assert.InRange(music.time, 0, 0.02f);
        // Ambient drops back to -10 dB once music plays again.
        Assert.Equal(SoundEffect.decibelToLinear(-10), ambient.volume, 4);
    }

    [Fact]
    public void NewGamePlacesTheSectorsAsTheMazeSays()
    {
        NewGame();
        var chunks = Find<LevelGenerator>().transform;
        Assert.Equal(25, chunks.childCount);
        // The expected layout comes from a generator run at the same 5 by 5 size, so the test
        // relies on it giving the maze the scene used.
        var maze = new LevelGeneratorSystem();
        maze.generate(5, 5);
        for (int x = 0; x < 5; x++)
            for (int y = 0; y < 5; y++)
            {
                // Chunk names put y before x, and chunks sit 90 units apart in both x and z.
                var chunk = chunks.Find("chunk_" + y + "_" + x);
                Assert.Equal(new Vector3(x, 0, y) * 90, chunk.position);
                // The chunk's yaw counted in quarter turns. Side k of a rotated chunk faces maze
                // direction (k + rotation) % 4, so the North side of a chunk turned once faces
                // direction 1.
                int rotation = (int)System.Math.Round(chunk.eulerAngles.y / 90);
                Assert.InRange(rotation, 0, 3);
                string[] sides = { "North", "East", "South", "West" };
                for (int k = 0; k < 4; k++)
                {
                    bool open = maze.getOpen(y, x, (Direction)((k + rotation) % 4));
                    // On each side, exactly one of the open and closed door objects is active.
                    Assert.Equal(open, chunk.Find("Door.Open." + sides[k] + "_0").gameObject.activeSelf);
                    Assert.Equal(!open, chunk.Find("Door.Closed." + sides[k] + "_0").gameObject.activeSelf);
                }
                // Placed chunks carry neither a LevelChunk nor a BoxCollider.
                Assert.Null(chunk.GetComponent<LevelChunk>());
                Assert.Null(chunk.GetComponent<BoxCollider>());
            }
        var flux = Prop(PropPrototypeId.SourceFlux);
        // The flux source lands at this position in the generated level, and its node is satisfied
        // there.
        Assert.Equal(new Vec3f(160.11237f, 0.079995155f, 154.47733f), flux->position);
        Assert.True(world.get(flux->getNode())->satisfied);
    }

    [Fact]
    public void EditorHelpersSpawnPickAndFindOverlaps()
    {
        NewGame();
        var spawner = new GameObject("Spawner").AddComponent<PrefabSpawner>();
        // A leftover child. After one frame the spawner holds only 2 prefabs × 3 = 6 new children,
        // so the Old child is gone.
        new GameObject("Old").transform.SetParent(spawner.transform);
        spawner.prefabs = new[] { StandIn.resources["Props/PlaceableLamp"] as GameObject, StandIn.resources["Props/Reducer"] as GameObject };
        spawner.quantityOfEach = 3;
        spawner.Generate();
        Run("frames 1");
        Assert.Equal(2 * 3, spawner.transform.childCount);

        var decoration = Object.FindObjectsByType<RandomDecoration>(FindObjectsSortMode.None).First();
        decoration.MakeRandomSelection();
        // A random selection leaves exactly one child active.
        Assert.Equal(1, Enumerable.Range(0, decoration.transform.childCount).Count(i => decoration.transform.GetChild(i).gameObject.activeSelf));

        var pipe = Object.FindObjectsByType<PlaceablePipeMidpoint>(FindObjectsSortMode.None).First();
        Assert.Equal(new Vector3(0.75f, 0, 6), pipe.transform.position);
        // GetColliding reports only the pipe's own collider at this spot.
        Assert.Equal(new[] { pipe.GetComponent<Collider>() }, pipe.GetColliding());
    }
}
