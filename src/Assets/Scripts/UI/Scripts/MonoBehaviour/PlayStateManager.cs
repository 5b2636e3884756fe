/*
 * Builds the scene's content on Start, based on the state stored in the InterSceneDataHolder found
 * in the scene. The main menu gets the menu and the basics prefabs. Local play instantiates every
 * play-mode prefab. Loading or joining instantiates the same prefabs but first removes each one's
 * "Dynamic Objects" child.
 */
using UnityEngine;

public class PlayStateManager : MonoBehaviour
{
    public GameObject SceneBasicsPrefab;
    public GameObject MainMenuPrefab;
    public GameObject[] PlayModePrefabs;

    void Start()
    {
        InterSceneDataHolder data = FindFirstObjectByType<InterSceneDataHolder>();
        
        if (data.state == InterSceneDataHolder.GameState.MainMenu)
        {
            SetupMainMenu();
        }

        if (data.state == InterSceneDataHolder.GameState.Local)
        {
            SetupPlayMode();
        }

        if (data.state == InterSceneDataHolder.GameState.LocalLoad || data.state == InterSceneDataHolder.GameState.Join)
        {
            SetupLoadOrJoinMode();
        }
    }

    void SetupMainMenu()
    {
        Instantiate(MainMenuPrefab);
        Instantiate(SceneBasicsPrefab);
    }
    
    void SetupPlayMode()
    {
        foreach(GameObject prefab in PlayModePrefabs)
        {
            Instantiate(prefab);
        }
        Instantiate(SceneBasicsPrefab);
    }

    void SetupLoadOrJoinMode()
    {
        // Prefabs instantiated under an inactive parent are not activated, so the "Dynamic
        // Objects" children can be removed before any of their components wake up.
        GameObject dummyObject = new GameObject();
        dummyObject.SetActive(false);
        foreach (GameObject prefab in PlayModePrefabs)
        {
            GameObject go = Instantiate(prefab, dummyObject.transform);
            Transform objectsToDelete = go.transform.Find("Dynamic Objects");
            // DestroyImmediate removes the child at once, before the objects are reparented and
            // become active.
            if (objectsToDelete != null) { DestroyImmediate(objectsToDelete.gameObject); }
        }

        // The loop walks backwards because reparenting takes each child out of the list being
        // indexed. The new object sits at the root, so its parent is null and the children move to
        // the scene root.
        for(int i = dummyObject.transform.childCount - 1; i >= 0; i--)
        {
            dummyObject.transform.GetChild(i).SetParent(dummyObject.transform.parent);
        }
        Destroy(dummyObject);

        Instantiate(SceneBasicsPrefab);
    }
}
