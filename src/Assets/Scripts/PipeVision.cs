/*
 * Draws an overlay for one camera through the render graph. Each frame one pass clears an
 * off-screen float buffer and draws every directed pipe connection as lines and each connected
 * prop as a wireframe into it. A second pass blits that buffer through a colour-resolving material
 * onto the camera image and adds scanner points from random raycasts. After drawing, a small
 * square at the buffer centre is read back asynchronously, and the callback publishes the tagged
 * pixel nearest the centre as lookingAtPipe or lookingAtProp. The next frame's recording waits for
 * that readback first, and PipeVision queues the pass only for its own camera.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Unity.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.RenderGraphModule;
using UnityEngine.Rendering.Universal;

using static SDFUtils;
using Debug = UnityEngine.Debug;
using Random = System.Random;

public class PipeVisionRenderPass : ScriptableRenderPass, IDisposable
{
    /// <summary>
    /// Only the composite pass sets renderBuffer; the drawing pass writes through its colour
    /// attachment and never reads this data.
    /// </summary>
    private class PassData
    {
        public TextureHandle renderBuffer;
    }

    /// <summary>
    /// Set only by the readback callback, so they lag the rendered frame; at most one of the two is
    /// non-Null, because picking a pipe clears the prop and the reverse.
    /// </summary>
    public ConnectionPointHandle lookingAtPipe { get; private set; } = ConnectionPointHandle.Null;
    public PropHandle lookingAtProp { get; private set; } = PropHandle.Null;

    private Camera camera;
    private Material resolveColorsMaterial;
    /// <summary>
    /// Indexed by fluid id as a byte; ids with no enum member keep a zero vector.
    /// </summary>
    private Vector4[] resolveColors;

    private RTHandle renderBufferRTHandle;

    /// <summary>
    /// Issued at the end of renderPipesAndMachines and waited on at the start of the next
    /// RecordRenderGraph, so only one readback is in flight at a time.
    /// </summary>
    private AsyncGPUReadbackRequest currentReadbackRequest;
    /// <summary>
    /// Captured at record time from the depth texture and read later, when the draw pass executes,
    /// to centre the readback region.
    /// </summary>
    private int currentWidth;
    private int currentHeight;
    /// <summary>
    /// Each ray fills at most 64 hits; any further hits on that ray are dropped.
    /// </summary>
    RaycastHit[] hits = new RaycastHit[64];

    RaycastHitComparer raycastHitComparer = new RaycastHitComparer();
    Random random = new Random();

    private ScannerPointsBatch scannerPointsBatch = new ScannerPointsBatch();
    private LinesBatch pipeLinesBatch = new LinesBatch();

    /// <summary>
    /// Built lazily per prototype and kept until Dispose: one cache draws the prototype's wireframe
    /// meshes, the other a box from its bounds.
    /// </summary>
    private Dictionary<PropPrototypeId, WireframeBatch> wireframeBatches = new Dictionary<PropPrototypeId, WireframeBatch>();
    private Dictionary<PropPrototypeId, WireframeBatch> wireframeBoxBatches = new Dictionary<PropPrototypeId, WireframeBatch>();

    /// <summary>
    /// One slot per byte value up to the highest fluid id: ids 0, 1 and 4 would give 5 slots, with
    /// slots 2 and 3 left unset.
    /// </summary>
    private int fluidColourCount = Enum.GetValues(typeof(FluidPrototypeId)).Cast<FluidPrototypeId>().Select(x => (int)((byte)x)).Max() + 1;

    public PipeVisionRenderPass()
    {
        renderPassEvent = RenderPassEvent.AfterRendering;

        resolveColorsMaterial = new Material(Shader.Find("Custom/PipeVisionResolveColours"));

        resolveColors = new Vector4[fluidColourCount];
        for (var i = 0; i < fluidColourCount; i++)
        {
            if (Enum.IsDefined(typeof(FluidPrototypeId), (byte)i))
            {
                Vector3 c = FluidPrototypes.instance[(FluidPrototypeId)(byte)i].color;
                resolveColors[i] = new Vector4(c.x, c.y, c.z, 1.0f);
            }
        }
        // Holds because the ids are bytes, so the highest is 255 and the length at most 256.
        SUtil.ReleaseAssert(resolveColors.Length <= 256);
    }

    public override void RecordRenderGraph(RenderGraph renderGraph, ContextContainer frameData)
    {
        UniversalResourceData resourceData = frameData.Get<UniversalResourceData>();

        camera = frameData.Get<UniversalCameraData>().camera;

        // Readback is done in the render graph so that we disallow any state changes during it
        currentReadbackRequest.WaitForCompletion();

        currentWidth = resourceData.cameraDepthTexture.GetDescriptor(renderGraph).width;
        currentHeight = resourceData.cameraDepthTexture.GetDescriptor(renderGraph).height;

        // One 32-bit float per channel with no sRGB conversion, so the callback can reinterpret
        // channel bits as handle fields and a tag.
        RenderTextureDescriptor renderBufferDescriptor = new RenderTextureDescriptor(currentWidth, currentHeight, RenderTextureFormat.ARGBFloat)
        {
            depthBufferBits = 0,
            msaaSamples = 1,
            sRGB = false,
            useMipMap = false,
            autoGenerateMips = false,
            enableRandomWrite = false,
        };
        // Reallocates only when the descriptor differs, for example after the camera size changes.
        RenderingUtils.ReAllocateHandleIfNeeded(ref renderBufferRTHandle, renderBufferDescriptor, FilterMode.Bilinear, TextureWrapMode.Clamp, name: "_PipeRenderBuffer");
        TextureHandle renderBuffer = renderGraph.ImportTexture(renderBufferRTHandle);

        using (var builder = renderGraph.AddRasterRenderPass<PassData>("PipeVision renderPipesAndMachines", out var passData))
        {
            builder.SetRenderAttachment(renderBuffer, 0, AccessFlags.Write);
            // The camera's active depth is attached and written here, and the clear in
            // renderPipesAndMachines resets it to 1 along with the colour.
            builder.SetRenderAttachmentDepth(resourceData.activeDepthTexture, AccessFlags.Write);

            builder.SetRenderFunc((PassData data, RasterGraphContext context) => renderPipesAndMachines(data, context));
        }

        // Declared after the draw pass and reading its buffer, so the render graph runs it second.
        using (var builder = renderGraph.AddRasterRenderPass<PassData>("PipeVision compositeWithScannerPoints", out var passData))
        {
            passData.renderBuffer = renderBuffer;
            builder.UseTexture(renderBuffer, AccessFlags.Read);

            builder.SetRenderAttachment(resourceData.activeColorTexture, 0, AccessFlags.Write);
            builder.SetRenderAttachmentDepth(resourceData.activeDepthTexture, AccessFlags.Write);

            builder.SetRenderFunc((PassData data, RasterGraphContext context) => compositeWithScannerPoints(data, context));
        }
    }

    private void onReadbackComplete(AsyncGPUReadbackRequest request)
    {
        // Row-major over the requested region, which is at most 64 by 64 pixels.
        var data = request.GetData<Vector4>();

        // Centre of the read region; it matches the screen centre only when the region was not
        // clamped at a screen edge.
        Vector2 middle = new Vector2((float)request.width / 2.0f, (float)request.height / 2.0f);

        var closestPipe = ConnectionPointHandle.Null;
        var closestProp = PropHandle.Null;
        float closestPipeDist = float.MaxValue;
        for (int y = 0; y < request.height; y++)
        {
            for (int x = 0; x < request.width; x++)
            {
                int index = request.width * y + x;

                Vector4 pixel = data[index];
                // Tag 1 marks a pipe pixel and tag 2 a prop pixel; cleared pixels carry tag 0 and
                // fall through both branches.
                uint tag = Utils.reinterpretAsUInt(pixel.w);
                if (tag == 1)
                {
                    var pipeHandle = new ConnectionPointHandle();
                    pipeHandle.real.v = Utils.reinterpretAsInt(pixel.x);
                    pipeHandle.real.generation = Utils.reinterpretAsUInt(pixel.y);
                    if (pipeHandle == null)
                    {
                        continue;
                    }
                    // Squared pixel distance to the centre: in a 64 by 64 region the centre is
                    // (32, 32), so pixel (30, 35) scores 4 + 9 = 13. The strict test keeps the
                    // first pixel found on ties, scanning rows from y = 0.
                    float pipeDist = (new Vector2(x, y) - middle).sqrMagnitude;
                    if (pipeDist < closestPipeDist)
                    {
                        closestPipeDist = pipeDist;
                        closestPipe = pipeHandle;
                        closestProp = PropHandle.Null;
                    }
                }
                else if (tag == 2)
                {
                    var propHandle = new PropHandle();
                    propHandle.real.v = Utils.reinterpretAsInt(pixel.x);
                    propHandle.real.generation = Utils.reinterpretAsUInt(pixel.y);
                    if (propHandle == null)
                    {
                        continue;
                    }
                    // Pipes and props share one best distance, so whichever lies nearest the
                    // centre wins overall.
                    float pipeDist = (new Vector2(x, y) - middle).sqrMagnitude;
                    if (pipeDist < closestPipeDist)
                    {
                        closestPipeDist = pipeDist;
                        closestProp = propHandle;
                        closestPipe = ConnectionPointHandle.Null;
                    }
                }
            }
        }
        if (closestProp != null)
        {
            Debug.Log("GOT PROP " + closestProp.real.v);
        }
        if (closestPipe != null)
        {
            Debug.Log("GOT PIPE " + closestPipe.real.v);
        }
        lookingAtPipe = closestPipe;
        lookingAtProp = closestProp;
    }

    private void compositeWithScannerPoints(PassData data, RasterGraphContext context)
    {
        // Scale (1, 1) and offset (0, 0) copy the whole buffer through pass 0 of the resolve
        // material onto the camera colour.
        Blitter.BlitTexture(context.cmd, data.renderBuffer, new Vector4(1.0f, 1.0f, 0.0f, 0.0f), resolveColorsMaterial, 0);

        // Each frame casts 120 rays from the camera, each direction component drawn uniformly from
        // -1 to 1, out to 100 units against layer 6 only.
        var totalRings = 120;
        for (int i = 0; i < totalRings; i++)
        {
            var direction = new Vector3(
                (float)(random.NextDouble() * 2 - 1),
                (float)(random.NextDouble() * 2 - 1),
                (float)(random.NextDouble() * 2 - 1));
            var hitsCount = Physics.RaycastNonAlloc(new Ray(camera.transform.position, direction), hits, 100.0f, 1 << 6);
            for (int j = 0; j < hitsCount; j++)
            {
                // Points are stored as flat x, y, z floats, so slot 5 uses floats 15 to 17;
                // writing into a random slot replaces an old point, keeping the cloud a fixed size
                // that turns over gradually.
                var slot = random.Next(0, ScannerPointsBatch.POINT_COUNT) * 3;
                scannerPointsBatch.points[slot] = hits[j].point.x;
                scannerPointsBatch.points[slot + 1] = hits[j].point.y;
                scannerPointsBatch.points[slot + 2] = hits[j].point.z;
            }
        }

        scannerPointsBatch.draw(context);
    }

    unsafe private void renderPipesAndMachines(PassData data, RasterGraphContext context)
    {
        // Transparent black leaves tag 0 in every pixel that nothing is drawn to.
        context.cmd.ClearRenderTarget(RTClearFlags.All, new Color(0, 0, 0, 0), 1, 0);

        pipeLinesBatch.start();
        foreach (var connection in SystemHolder.instance.world.directedConnections)
        {
            pipeLinesBatch.strokeLineWorld(connection.a, connection.b);
        }
        pipeLinesBatch.end(context);

        // Every cached batch is started, even ones no prop uses this frame, so each end call below
        // has a matching start.
        foreach (var batch in wireframeBoxBatches)
        {
            batch.Value.start();
        }
        foreach (var batch in wireframeBatches)
        {
            batch.Value.start();
        }
        // The slab is walked by slot index and freed slots are skipped.
        for (int i = 0; i < SystemHolder.instance.world.props.slabs.size; i++)
        {
            Prop* prop = SystemHolder.instance.world.props.slabs.get(i);
            if (!prop->slabHeader.allocated)
            {
                continue;
            }
            if (prop->prototypeId == PropPrototypeId.IntermediatePipeSphere)
            {
                // These do not have visible models in XR, and are not shown
                continue;
            }

            // Only props with at least one connected connection point on any node are drawn; both
            // loops stop at the first one found.
            bool isConnected = false;
            for (int j = 0; j < prop->nodeCount; j++)
            {
                NodeHandle node = prop->getNode(j);
                Node* nodePtr = node.p;
                for (int k = 0; k < nodePtr->connectionPointCount; k++)
                {
                    ConnectionPointHandle connectionPoint = nodePtr->getConnectionPoint(k);
                    if (connectionPoint.p->connectedTo != null)
                    {
                        isConnected = true;
                        break;
                    }
                }
                if (isConnected)
                {
                    break;
                }
            }
            if (!isConnected)
            {
                continue;
            }

            Vector3 position = prop->position;
            Quaternion rotation = Quaternion.Euler(prop->eulerRotation);
            var property = PropPrototypes.instance[prop->prototypeId];

            WireframeBatch wireframeBatch = null;
            // The detailed wireframe is used only when the prototype has one and the prop is
            // within 100 units of the camera; otherwise the prop falls back to its bounds box.
            if (property.wireframeTriangleMesh != null)
            {
                var distToCamera = position - camera.transform.position;
                if (distToCamera.sqrMagnitude < 100 * 100)
                {
                    wireframeBatches.TryGetValue(prop->prototypeId, out wireframeBatch);
                    if (wireframeBatch == null)
                    {
                        wireframeBatch = new WireframeBatch();
                        // The mesh is set once when the batch is created, since batches are keyed
                        // by prototype alone.
                        wireframeBatch.setMesh(property.wireframeComplexMesh, property.wireframeTriangleMesh);
                        wireframeBatches[prop->prototypeId] = wireframeBatch;
                    }
                }
            }
            if (wireframeBatch == null)
            {
                wireframeBoxBatches.TryGetValue(prop->prototypeId, out wireframeBatch);
                if (wireframeBatch == null)
                {
                    wireframeBatch = new WireframeBatch();
                    wireframeBatch.setMeshFromPropBounds(property.bounds);
                    wireframeBoxBatches[prop->prototypeId] = wireframeBatch;
                }
            }

            Color32 colour = new Color32(0, 0, 0, 255);
            Color32 colour2 = (Color32)Color.cyan;

            // Node 0 alone decides whether the prop pulses.
            NodeHandle mainNodeHandle = prop->getNode(0);
            if (!mainNodeHandle.p->satisfied)
            {
                float pulseTiming = 0.5f;
                // t rises from 0 to 1 over each 0.5 second period, so red falls from 1.0 to 0.3
                // and then jumps back: a quarter second in, t is 0.5 and red is 0.65. The 255
                // alpha clamps to full when cast to Color32.
                float t = (float)Utils.fmod(Time.realtimeSinceStartupAsDouble, pulseTiming) / pulseTiming;
                colour = (Color32)(new Color(
                        Mathf.Lerp(0.3f, 1.0f, 1.0f - t),
                        0.0f,
                        0.0f,
                        255.0f));
                colour2 = (Color32)(new Color(
                    Mathf.Lerp(0.3f, 1.0f, 1.0f - t),
                    0.2f,
                    0.2f,
                    255.0f));
            }

            wireframeBatch.add((PropHandle)prop->getHandleToSelf(), Matrix4x4.Translate(position) * Matrix4x4.Rotate(rotation), colour, colour2);
        }
        foreach (var batch in wireframeBatches)
        {
            batch.Value.end(context);
        }
        foreach (var batch in wireframeBoxBatches)
        {
            batch.Value.end(context);
        }

        // Reads back a square of up to 64 pixels at the buffer centre, clamped to its edges: at
        // 1920 by 1080 it spans x 928 to 992 and y 508 to 572, while at width 40 it spans x 0 to
        // 40.
        var readbackResolution = 64;
        {
            Vector2Int middle = new Vector2Int(currentWidth, currentHeight) / 2;

            int minX = Math.Max(middle.x - readbackResolution / 2, 0);
            int maxX = Math.Min(middle.x + readbackResolution / 2, currentWidth);
            int minY = Math.Max(middle.y - readbackResolution / 2, 0);
            int maxY = Math.Min(middle.y + readbackResolution / 2, currentHeight);
            currentReadbackRequest = AsyncGPUReadback.Request(renderBufferRTHandle, 0, minX, maxX - minX, minY, maxY - minY, 0, 1, onReadbackComplete);
        }
    }

    public void Dispose()
    {
        renderBufferRTHandle?.Release();
        UnityEngine.Object.Destroy(resolveColorsMaterial);

        pipeLinesBatch.Dispose();

        scannerPointsBatch.Dispose();

        foreach (var batch in wireframeBatches)
        {
            batch.Value.Dispose();
        }

        foreach (var batch in wireframeBoxBatches)
        {
            batch.Value.Dispose();
        }
    }
}

/// <summary>
/// Needs a Camera on the same GameObject; the pass is created once, survives disable and enable,
/// and is disposed only on destroy.
/// </summary>
public class PipeVision : MonoBehaviour
{
    private PipeVisionRenderPass renderPass;
    private Camera thisCamera;

    public void OnEnable()
    {
        if (renderPass == null)
        {
            renderPass = new PipeVisionRenderPass();
        }
        thisCamera = GetComponent<Camera>();

        // Paired with the removal in OnDisable, so enabling again adds no second handler.
        RenderPipelineManager.beginCameraRendering += InjectRenderPass;
    }

    private void OnDisable()
    {
        RenderPipelineManager.beginCameraRendering -= InjectRenderPass;
    }

    private void OnDestroy()
    {
        renderPass?.Dispose();
    }

    private void InjectRenderPass(ScriptableRenderContext context, Camera camera)
    {
        // Other cameras are ignored; the pass is queued again for each render of this camera.
        if (camera == thisCamera)
        {
            camera.GetUniversalAdditionalCameraData().scriptableRenderer.EnqueuePass(renderPass);
        }
    }
}
