/*
 * Caches the root visual element of the scene's screen UI document when Awake runs.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class PlayerHudController : MonoBehaviour
{
    public VisualElement rootVisualElement;

    void Awake()
    {
        rootVisualElement = FindObjectOfType<ScreenUIHolder>().GetComponent<UIDocument>().rootVisualElement;
    }
}
