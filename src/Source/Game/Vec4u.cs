using System.Runtime.InteropServices;

/// <summary>uint4 of GPU instance data.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct Vec4u
{
    public uint x, y, z, w;
}
