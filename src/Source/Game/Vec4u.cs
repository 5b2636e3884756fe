/*
 * Four unsigned ints laid out in declaration order, x through w.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct Vec4u
{
    public uint x, y, z, w;
}
