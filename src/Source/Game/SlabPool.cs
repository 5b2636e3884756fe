/*
 * Pool of unmanaged structs reached through generation-checked handles. allocate reuses the most
 * recently freed slot, or else takes a new index from slabs.grow. It marks the slot in use and
 * returns a 1-based slot number, so a zeroed handle never resolves. tryGet checks range, the
 * in-use flag and the generation. free zeroes the element, bumps its generation and pushes the
 * slot back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

// THandle is a struct holding exactly one RawHandle, and T starts with its SlabHeader.
public unsafe class SlabPool<T, THandle> where T : unmanaged where THandle : unmanaged
{
    public Slabs<T> slabs = new Slabs<T>();
    readonly Stack<int> freeSlots = new Stack<int>();

    public THandle allocate()
    {
        int index = freeSlots.Count > 0 ? freeSlots.Pop() : slabs.grow();
        var header = (SlabHeader*)slabs.get(index);
        header->allocated = true;
        header->index = index + 1;
        var raw = new RawHandle { v = index + 1, generation = header->generation };
        return Unsafe.As<RawHandle, THandle>(ref raw);
    }

    public T* tryGet(THandle handle)
    {
        var raw = Unsafe.As<THandle, RawHandle>(ref handle);
        // Slot 0 and numbers past slabs.size give null before any element is read.
        if (raw.v <= 0 || raw.v > slabs.size)
        {
            return null;
        }
        var element = slabs.get(raw.v - 1);
        var header = (SlabHeader*)element;
        // For example, a slot freed once has generation 1, so a handle made before that free,
        // carrying generation 0, gives null.
        return header->allocated && header->generation == raw.generation ? element : null;
    }

    public T* get(THandle handle)
    {
        var element = tryGet(handle);
        if (element == null)
        {
            throw new Exception("invalid handle: null, freed or stale");
        }
        return element;
    }

    public void free(THandle handle)
    {
        var element = get(handle);
        // Saved first, because zeroing the element wipes the header as well.
        uint generation = ((SlabHeader*)element)->generation;
        *element = default;
        ((SlabHeader*)element)->generation = generation + 1;
        freeSlots.Push(Unsafe.As<THandle, RawHandle>(ref handle).v - 1);
    }
}
