/*
 * Keeps the chosen game state, server address and save name across scene loads, and discards
 * duplicate holders.
 */
using UnityEngine;

public class InterSceneDataHolder : MonoBehaviour
{
    public enum GameState
    {
        MainMenu,
        Local,
        LocalLoad,
        Join
    }

    public GameState state;
    public string serverAddress;
    void Awake()
    {


        // The count includes this object, so more than one means another holder already exists.
        if (FindObjectsByType<InterSceneDataHolder>(FindObjectsSortMode.None).Length > 1)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    public string saveToLoad;

}
