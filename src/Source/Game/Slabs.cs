using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// Fixed-size blocks that never move: a pointer from get() stays valid while more slots are added.
public unsafe class Slabs<T> where T : unmanaged
{
    const int BLOCK_SIZE = 1024;
    readonly List<IntPtr> blocks = new List<IntPtr>();
    public int size;

    public T* get(int index)
    {
        SUtil.ReleaseAssert(index >= 0 && index < size, "slab index out of range");
        return (T*)blocks[index / BLOCK_SIZE] + index % BLOCK_SIZE;
    }

    public int grow()
    {
        if (size == blocks.Count * BLOCK_SIZE)
        {
            // A new block of 1024 zeroed slots is added only when every slot is used, so new slots
            // start zeroed.
            blocks.Add((IntPtr)NativeMemory.AllocZeroed((nuint)(BLOCK_SIZE * sizeof(T))));
        }
        // Returns the new slot's index: 0 on the first call.
        return size++;
    }

    ~Slabs()
    {
        foreach (var block in blocks) NativeMemory.Free((void*)block);
    }
}
