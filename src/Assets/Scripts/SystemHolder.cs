/*
 * Owns the game's core systems and exposes them through the static instance, which handle types
 * such as ConnectionPointHandle use to reach the world. Awake creates the world, input manager,
 * settings, the parent object for live props and the syncers. Start either sets up the main menu
 * and stops, or places sectors for a local game, adopts the scene's props and sets up the
 * interaction UI. Each FixedUpdate runs one simulation tick and then syncs the Unity objects to
 * it.
 */
using UnityEngine;

public class SystemHolder : MonoBehaviour
{
    public static SystemHolder instance;

    public World world;
    public InputActionManager inputActionManager;
    public WorldSyncer syncer;
    public FirstPersonController playerObject;
    public GameObject liveListObject;
    public Settings settings;

    MusicManager musicManager;
    InteractionModeSelector modeSelector;
    MainMenu mainMenu;

    void Awake()
    {
        instance = this;
        world = new World();
        inputActionManager = new InputActionManager();
        settings = new Settings();
        liveListObject = new GameObject("Live Objects");
        syncer = new WorldSyncer(world);
        musicManager = new MusicManager();
    }

    void Start()
    {
        playerObject = FindFirstObjectByType<FirstPersonController>();
        var state = FindFirstObjectByType<InterSceneDataHolder>().state;
        if (state == InterSceneDataHolder.GameState.MainMenu)
        {
            mainMenu = FindFirstObjectByType<MainMenu>();
            mainMenu.Setup();
            mainMenu.SetMenuState(true);
            // Returning here leaves modeSelector unset, which is why Update checks it for null.
            return;
        }

        var levelGenerator = FindFirstObjectByType<LevelGenerator>();
        if (state == InterSceneDataHolder.GameState.Local && levelGenerator != null)
        {
            levelGenerator.PlaceSectors();
        }
        syncer.propSyncer.adoptScene();

        modeSelector = FindFirstObjectByType<InteractionModeSelector>();
        modeSelector.setupUi();
        musicManager.setState(MusicState.PlayFirstTrack);
    }

    void FixedUpdate()
    {
        inputActionManager.applyQueued(world);
        PropLogic.update(world);
        NodeLogic.updateIfNeeded(world);
        world.data.currentTick++;
        // Sync runs after the tick counter is incremented, so it is flagged initial on the step
        // where the counter has just reached 1.
        syncer.sync(world.data.currentTick == 1);
    }

    void Update()
    {
        if (modeSelector != null) modeSelector.doUpdate();
        if (mainMenu != null) mainMenu.doUpdate();
        musicManager.doUpdate();
    }
}
