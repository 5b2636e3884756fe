using UnityEngine;

/// <summary>Key-down queries for the mode selector; the frame's key state holds for the whole frame.</summary>
public static class InputFixed
{
    public static bool GetKeyDown(KeyCode key)
    {
        return Input.GetKeyDown(key);
    }
}
