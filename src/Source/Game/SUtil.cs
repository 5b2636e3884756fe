/*
 * Small helpers: assertions that throw in any build, an in-place shuffle, 64-bit flag access and
 * the packing of handles into a long.
 */
using System;
using System.Collections.Generic;

public static class SUtil
{
    public static void ReleaseAssert(bool condition, string message = "")
    {
        if (!condition)
        {
            throw new Exception("Assertion failed: " + message);
        }
    }

    public static void shuffle<T>(this IList<T> list, Random random)
    {
        // Fisher–Yates: each position from the end swaps with a random index at or below it, so
        // every order is equally likely for a uniform Random.
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            (list[i], list[j]) = (list[j], list[i]);
        }
    }

    public static bool getBit(ulong bits, int index)
    {
        ReleaseAssert(index >= 0 && index < 64, "flag index out of range");
        // For example, with bits 0b1010, index 1 gives true and index 2 gives false.
        return (bits >> index & 1) != 0;
    }

    public static ulong setBit(ulong bits, int index, bool value)
    {
        ReleaseAssert(index >= 0 && index < 64, "flag index out of range");
        return value ? bits | 1uL << index : bits & ~(1uL << index);
    }

    /// <summary>
    /// The generation fills the high 32 bits and the slot the low 32; the uint cast stops sign
    /// extension. For example, v 3 with generation 2 packs to 0x0000000200000003.
    /// </summary>
    public static long pack(RawHandle handle) => (long)handle.generation << 32 | (uint)handle.v;
    public static RawHandle unpack(long packed) => new RawHandle { v = (int)(uint)packed, generation = (uint)(packed >> 32) };
}
