/*
 * Collects line segments between connection points and draws them all with one indirect procedural
 * call. Each frame, call start to clear the list, strokeLineWorld once per line, then end inside a
 * raster pass. The per-instance GPU buffer is reused and grows only when needed. Dispose releases
 * both buffers and the material.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.RenderGraphModule;

public class LinesBatch : IDisposable
{
    Material material;

    readonly List<PerInstanceData> perInstanceDataList = new List<PerInstanceData>();
    /// <summary>
    /// The element count of perInstanceBuffer, used to decide when to reallocate it.
    /// </summary>
    private int perInstanceBufferCapacity;
    private GraphicsBuffer perInstanceBuffer;

    private GraphicsBuffer bufferWithArgs;
    private GraphicsBuffer.IndirectDrawIndexedArgs[] bufferWithArgsData;

    public LinesBatch()
    {
        var shader = Shader.Find("Custom/LineShader");
        
        material = new Material(shader);
        material.SetFloat("_lineWidthInPx", 5);

        bufferWithArgs = new GraphicsBuffer(GraphicsBuffer.Target.IndirectArguments, 1, GraphicsBuffer.IndirectDrawIndexedArgs.size);

        bufferWithArgsData = new GraphicsBuffer.IndirectDrawIndexedArgs[1];
        // Six indices per instance, which means two triangles per line under
        // MeshTopology.Triangles.
        bufferWithArgsData[0].indexCountPerInstance = 6;
    }
    
    public void start()
    {
        this.perInstanceDataList.Clear();
    }

    public void end(RasterGraphContext context)
    {
        // Skips the draw when there are no lines; perInstanceBuffer may still be null at this
        // point.
        if (perInstanceDataList.Count == 0)
        {
            return;
        }
        
        // Sized from the list's Capacity rather than its Count, so it is reallocated only when the
        // list's storage grows; for example, adding a 17th line to a list of capacity 16 doubles
        // it to 32, and the buffer is rebuilt with 32 elements.
        if (perInstanceBufferCapacity < perInstanceDataList.Capacity)
        {
            perInstanceBuffer?.Dispose();
            perInstanceBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, perInstanceDataList.Capacity, Marshal.SizeOf(typeof(PerInstanceData)));
            perInstanceBufferCapacity = perInstanceDataList.Capacity;

            // A new buffer has to be bound to the material again.
            material.SetBuffer("_PerInstanceData", perInstanceBuffer);
        }
        perInstanceBuffer.SetData(perInstanceDataList, 0, 0, perInstanceDataList.Count);

        bufferWithArgsData[0].instanceCount = (uint)perInstanceDataList.Count;
        bufferWithArgs.SetData(bufferWithArgsData);
        context.cmd.DrawProceduralIndirect(Matrix4x4.identity, material, 0, MeshTopology.Triangles, bufferWithArgs, 0);
    }

    struct PerInstanceData
    {
        public Vector4 posA;
        public Vector4 posB;
        public Vec4u extra;
    }
    
    public unsafe void strokeLineWorld(ConnectionPointHandle aHandle, ConnectionPointHandle bHandle)
    {
        var a = aHandle.p;
        var b = bHandle.p;
        
        var rgb = (Vector3)FluidPrototypes.instance[a->currentItemType].color;
        // Packs the colour into the top three bytes and leaves the lowest byte zero; for example,
        // pure red (1, 0, 0) becomes 0xFF000000.
        var rgba = ((uint)(rgb.x * 255) << 24) | ((uint)(rgb.y * 255) << 16) | ((uint)(rgb.z * 255) << 8);
        // Carries the first point's handle index and generation together with the packed colour.
        Vec4u extra = new Vec4u() { x = (uint)aHandle.real.v, y = aHandle.real.generation, z = rgba };

        perInstanceDataList.Add(new PerInstanceData() { posA = a->getPosition(SystemHolder.instance.world), posB = b->getPosition(SystemHolder.instance.world), extra = extra });
    }


    public void Dispose()
    {
        bufferWithArgs.Dispose();
        perInstanceBuffer?.Dispose();

        // The material was created in the constructor, so it is destroyed here.
        UnityEngine.Object.Destroy(material);
    }
}
