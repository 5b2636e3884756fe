/*
 * Unity and numeric helpers: a depth-first component gather, float bit reinterpretation, floored
 * modulo and a duration formatter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Utils
{
    public static List<T> getComponentsInChildrenFixedOrderIncludingDisabled<T>(GameObject root)
    {
        var result = new List<T>();
        // Adds each transform's components before its children's, in child order, reaching
        // inactive objects as well because it walks the transforms directly.
        void visit(Transform t)
        {
            result.AddRange(t.GetComponents<T>());
            for (int i = 0; i < t.childCount; i++)
            {
                visit(t.GetChild(i));
            }
        }
        visit(root.transform);
        return result;
    }

    /// <summary>
    /// Copies the float's bits rather than converting its value: 1.0f gives 0x3F800000.
    /// </summary>
    public static int reinterpretAsInt(float f) => BitConverter.SingleToInt32Bits(f);
    public static uint reinterpretAsUInt(float f) => (uint)BitConverter.SingleToInt32Bits(f);

    /// <summary>
    /// The result takes the sign of b, unlike %. For example, fmod(-1, 3) = -1 - 3 * floor(-1/3) =
    /// -1 + 3 = 2.
    /// </summary>
    public static double fmod(double a, double b) => a - b * Math.Floor(a / b);

    public static string formatSecondsAsTime(double seconds)
    {
        // Seconds are rounded and negatives show as 0s. For example, 3725 gives 1h 02m 05s and 65
        // gives 1m 05s.
        var t = TimeSpan.FromSeconds(Math.Max(0, Math.Round(seconds)));
        if (t.TotalHours >= 1) return $"{(int)t.TotalHours}h {t.Minutes:00}m {t.Seconds:00}s";
        if (t.Minutes > 0) return $"{t.Minutes}m {t.Seconds:00}s";
        return $"{t.Seconds}s";
    }
}
