/*
 * Draws many copies of one wireframe with a single indirect procedural call. setMesh or
 * setMeshFromPropBounds uploads the wireframe as consecutive edge-end pairs and writes the index
 * count into the CPU copy of the arguments. Each frame, start clears the instance list and add
 * appends a transform, the prop handle and two packed colours for each copy. end then uploads the
 * instances, sets the instance count and uploads the arguments before recording the draw.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Rendering.RenderGraphModule;

public class WireframeBatch : IDisposable
{
    Material material;

    /// <summary>
    /// Kept across frames, so its Capacity only grows; the GPU instance buffer is sized from that
    /// Capacity.
    /// </summary>
    readonly List<PerInstanceData> perInstanceDataList = new List<PerInstanceData>();
    private int perInstanceBufferCapacity;
    private GraphicsBuffer perInstanceBuffer;
    private GraphicsBuffer edgeBuffer;

    private GraphicsBuffer bufferWithArgs;
    private GraphicsBuffer.IndirectDrawIndexedArgs[] bufferWithArgsData;

    struct PerInstanceData
    {
        public Matrix4x4 transform;
        public Vec4u extra;
    }

    public WireframeBatch()
    {
        material = new Material(Shader.Find("Custom/WireframeShader"));
        bufferWithArgs = new GraphicsBuffer(GraphicsBuffer.Target.IndirectArguments, 1, GraphicsBuffer.IndirectDrawIndexedArgs.size);
        bufferWithArgsData = new GraphicsBuffer.IndirectDrawIndexedArgs[1];
    }

    public void setMesh(ComplexPolygonMesh complexMesh, Mesh triangleMesh)
    {
        setEdges(complexMesh.edges.ToArray());
    }

    public void setMeshFromPropBounds(PropBounds bounds)
    {
        var edges = new List<Vector3>();
        float[] xs = { bounds.xMin, bounds.xMax }, ys = { bounds.yMin, bounds.yMax }, zs = { bounds.zMin, bounds.zMax };
        // Builds the twelve box edges: for each of the four (a, b) pairs, one edge runs along each
        // axis. For example, a=0 and b=1 give an x edge from xMin to xMax at yMin, zMax.
        for (int a = 0; a < 2; a++)
        {
            for (int b = 0; b < 2; b++)
            {
                edges.Add(new Vector3(xs[0], ys[a], zs[b])); edges.Add(new Vector3(xs[1], ys[a], zs[b]));
                edges.Add(new Vector3(xs[a], ys[0], zs[b])); edges.Add(new Vector3(xs[a], ys[1], zs[b]));
                edges.Add(new Vector3(xs[a], ys[b], zs[0])); edges.Add(new Vector3(xs[a], ys[b], zs[1]));
            }
        }
        setEdges(edges.ToArray());
    }

    private void setEdges(Vector3[] edgeEnds)
    {
        edgeBuffer?.Dispose();
        // The stride is one Vector3, 12 bytes, so each element is one float3 endpoint.
        edgeBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, edgeEnds.Length, Marshal.SizeOf(typeof(Vector3)));
        edgeBuffer.SetData(edgeEnds);
        material.SetBuffer("_Edges", edgeBuffer);
        // Six indices per edge, as two triangles each: a box's 24 endpoints give 12 edges and 72
        // indices.
        bufferWithArgsData[0].indexCountPerInstance = (uint)(edgeEnds.Length / 2 * 6);
    }

    public void start()
    {
        perInstanceDataList.Clear();
    }

    public void add(PropHandle prop, Matrix4x4 transform, Color32 colour, Color32 colour2)
    {
        perInstanceDataList.Add(new PerInstanceData
        {
            transform = transform,
            extra = new Vec4u { x = (uint)prop.real.v, y = prop.real.generation, z = pack(colour), w = pack(colour2) }
        });
    }

    /// <summary>
    /// Packs RGBA into one uint with red in the top byte: (255, 128, 0, 255) gives 0xFF8000FF.
    /// </summary>
    private static uint pack(Color32 c) => (uint)c.r << 24 | (uint)c.g << 16 | (uint)c.b << 8 | c.a;

    public void end(RasterGraphContext context)
    {
        // An empty frame uploads nothing and records no draw.
        if (perInstanceDataList.Count == 0)
        {
            return;
        }

        // Reallocates only when the list's Capacity outgrows the buffer. Sizing to Capacity rather
        // than Count lets later frames add items without a new buffer until the list itself
        // regrows. The new buffer must be rebound to the material because the old one is disposed.
        if (perInstanceBufferCapacity < perInstanceDataList.Capacity)
        {
            perInstanceBuffer?.Dispose();
            perInstanceBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, perInstanceDataList.Capacity, Marshal.SizeOf(typeof(PerInstanceData)));
            perInstanceBufferCapacity = perInstanceDataList.Capacity;
            material.SetBuffer("_PerInstanceData", perInstanceBuffer);
        }
        // Only Count items are uploaded; slots past Count keep older data, but the instance count
        // excludes them.
        perInstanceBuffer.SetData(perInstanceDataList, 0, 0, perInstanceDataList.Count);

        bufferWithArgsData[0].instanceCount = (uint)perInstanceDataList.Count;
        bufferWithArgs.SetData(bufferWithArgsData);
        context.cmd.DrawProceduralIndirect(Matrix4x4.identity, material, 0, MeshTopology.Triangles, bufferWithArgs, 0);
    }

    public void Dispose()
    {
        bufferWithArgs.Dispose();
        perInstanceBuffer?.Dispose();
        edgeBuffer?.Dispose();
        UnityEngine.Object.Destroy(material);
    }
}
