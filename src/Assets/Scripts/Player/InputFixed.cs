/*
 * Passes key-down checks straight to Unity's Input.GetKeyDown.
 */
using UnityEngine;

public static class InputFixed
{
    public static bool GetKeyDown(KeyCode key)
    {
        return Input.GetKeyDown(key);
    }
}
