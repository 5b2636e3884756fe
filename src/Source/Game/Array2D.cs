/// <summary>
/// Fixed-size grid stored row by row in one array: cell (x, y) is at y * width + x, so in a width-4
/// grid (1, 2) is index 9; set asserts the point lies inside.
/// </summary>
public class Array2D<T>
{
    public readonly int width;
    public readonly int height;
    public readonly T[] data;

    public Array2D(int width, int height)
    {
        this.width = width;
        this.height = height;
        data = new T[width * height];
    }

    public void set(int x, int y, T value)
    {
        SUtil.ReleaseAssert(x >= 0 && y >= 0 && x < width && y < height, "point outside the grid");
        data[y * width + x] = value;
    }
}
