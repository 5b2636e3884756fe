/*
 * A width × height grid of unmanaged values stored row by row in one native block and freed by the
 * finaliser. The memory is not cleared on allocation; call zeroMemory before reading it.
 */
using System.Runtime.InteropServices;

public unsafe class UnManagedArray2D<T> where T : unmanaged
{
    public readonly int width;
    public readonly int height;
    readonly T* data;

    public UnManagedArray2D(int width, int height)
    {
        this.width = width;
        this.height = height;
        data = (T*)NativeMemory.Alloc((nuint)(width * height * sizeof(T)));
    }

    ~UnManagedArray2D()
    {
        NativeMemory.Free(data);
    }

    public void zeroMemory() => NativeMemory.Clear(data, (nuint)(width * height * sizeof(T)));

    public bool isPointValid(int x, int y) => x >= 0 && y >= 0 && x < width && y < height;

    public T* get(int x, int y)
    {
        SUtil.ReleaseAssert(isPointValid(x, y), "point outside the grid");
        // Row-major: (x, y) is element y·width + x, so (2, 1) in a 4-wide grid is element 6.
        return data + y * width + x;
    }
}
