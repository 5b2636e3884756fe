using UnityEngine;

/// <summary>Marks the GameObject whose UIDocument is the screen UI.</summary>
public class ScreenUIHolder : MonoBehaviour
{
}
