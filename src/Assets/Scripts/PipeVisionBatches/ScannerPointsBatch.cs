/*
 * Draws the points held as x, y, z float triples in the public points array with one indirect
 * procedural draw. The constructor creates the point buffer and an arguments buffer with one
 * instance per point. draw uploads the whole array and then records the draw. Dispose frees both
 * buffers and the material.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.RenderGraphModule;

public class ScannerPointsBatch : IDisposable
{
    public const int POINT_COUNT = 300000;

    public float[] points = new float[POINT_COUNT * 3];

    Material material;
    private GraphicsBuffer pointBuffer;
    private GraphicsBuffer bufferWithArgs;
    private GraphicsBuffer.IndirectDrawIndexedArgs[] bufferWithArgsData;

    public ScannerPointsBatch()
    {
        material = new Material(Shader.Find("Custom/ScannerPointShader"));
        pointBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, points.Length, sizeof(float));
        material.SetBuffer("_Points", pointBuffer);
        bufferWithArgs = new GraphicsBuffer(GraphicsBuffer.Target.IndirectArguments, 1, GraphicsBuffer.IndirectDrawIndexedArgs.size);
        bufferWithArgsData = new GraphicsBuffer.IndirectDrawIndexedArgs[1];
        // Six indices per instance with triangle topology: two triangles for each point.
        bufferWithArgsData[0].indexCountPerInstance = 6;
        // The instance count is fixed at POINT_COUNT, so every triple in points is drawn on each
        // call.
        bufferWithArgsData[0].instanceCount = POINT_COUNT;
        bufferWithArgs.SetData(bufferWithArgsData);
    }

    public void draw(RasterGraphContext context)
    {
        pointBuffer.SetData(points);
        context.cmd.DrawProceduralIndirect(Matrix4x4.identity, material, 0, MeshTopology.Triangles, bufferWithArgs, 0);
    }

    public void Dispose()
    {
        pointBuffer.Dispose();
        bufferWithArgs.Dispose();
        UnityEngine.Object.Destroy(material);
    }
}
