// Stand-in for the Unity engine, written for this project: not Unity.
// The render pipeline as far as the game records into it: passes are recorded and their functions run at once,
// command buffers keep what they were asked to draw, render targets keep their pixels (nothing is rasterised).
using System;
using System.Collections.Generic;
using Unity.Collections;
using UnityEngine.Rendering.RenderGraphModule;

namespace UnityEngine.Rendering
{
    public struct ScriptableRenderContext { }

    public static class RenderPipelineManager
    {
        public static event Action<ScriptableRenderContext, Camera> beginCameraRendering;
        internal static void raise(Camera camera) => beginCameraRendering?.Invoke(default, camera);
        internal static void reset() => beginCameraRendering = null;
    }

    public class ContextItem { }

    public class ContextContainer
    {
        readonly Dictionary<Type, ContextItem> items = new Dictionary<Type, ContextItem>();
        public T Get<T>() where T : ContextItem, new()
        {
            if (!items.TryGetValue(typeof(T), out ContextItem item)) items[typeof(T)] = item = new T();
            return (T)item;
        }
    }

    [Flags] public enum RTClearFlags { All = 7 }

    /// <summary>A render target: width × height RGBA float pixels, row by row.</summary>
    public class RTHandle
    {
        public readonly int width, height;
        public readonly Vector4[] pixels;
        public RTHandle(int width, int height) { this.width = width; this.height = height; pixels = new Vector4[width * height]; }
        public static implicit operator Texture(RTHandle handle) => new RenderTarget { handle = handle };
        public void Release() { } // no GPU memory here to free
    }

    internal class RenderTarget : Texture { public RTHandle handle; }

    public class RasterCommandBuffer
    {
        public readonly RTHandle target;
        /// <summary>The procedural draws asked of this buffer: material and its arguments buffer; `recorded` holds this frame's buffers.</summary>
        public readonly List<(Material material, GraphicsBuffer args)> draws = new List<(Material, GraphicsBuffer)>();
        public static readonly List<RasterCommandBuffer> recorded = new List<RasterCommandBuffer>();
        public RasterCommandBuffer(RTHandle target) { this.target = target; recorded.Add(this); }
        public void ClearRenderTarget(RTClearFlags clearFlags, Color backgroundColor, float depth, uint stencil)
        {
            // Fills colour whatever the flags, and ignores depth and stencil, unlike Unity.
            if (target != null) Array.Fill(target.pixels, new Vector4(backgroundColor.r, backgroundColor.g, backgroundColor.b, backgroundColor.a));
        }
        public void DrawProceduralIndirect(Matrix4x4 matrix, Material material, int shaderPass, MeshTopology topology, GraphicsBuffer bufferWithArgs, int argsOffset) =>
            draws.Add((material, bufferWithArgs));
    }

    public static class Blitter
    {
        /// <summary>
        /// Does nothing: no pixels are copied and the material never runs, while Unity's Blitter
        /// draws the source into the target.
        /// </summary>
        public static void BlitTexture(RasterCommandBuffer cmd, RTHandle source, Vector4 scaleBias, Material material, int pass) { }
    }

    public struct AsyncGPUReadbackRequest
    {
        internal Array data;
        public int width { get; internal set; }
        public int height { get; internal set; }
        public NativeArray<T> GetData<T>(int layer = 0) where T : struct => new NativeArray<T>((T[])data);
        public void WaitForCompletion() { }
    }

    public static class AsyncGPUReadback
    {
        /// <summary>Copies the region at once and calls back with it.</summary>
        public static AsyncGPUReadbackRequest Request(Texture src, int mipIndex, int x, int width, int y, int height, int z, int depth, Action<AsyncGPUReadbackRequest> callback = null)
        {
            RTHandle rt = ((RenderTarget)src).handle;
            var pixels = new Vector4[width * height];
            for (int row = 0; row < height; row++) Array.Copy(rt.pixels, (y + row) * rt.width + x, pixels, row * width, width);
            var request = new AsyncGPUReadbackRequest { data = pixels, width = width, height = height };
            callback?.Invoke(request);
            return request;
        }
    }
}

namespace UnityEngine.Rendering.RenderGraphModule
{
    [Flags] public enum AccessFlags { Read = 1, Write = 2 }

    public delegate void BaseRenderFunc<PassData, ContextType>(PassData data, ContextType renderGraphContext) where PassData : class, new();

    public struct TextureDesc { public int width, height; }

    public struct TextureHandle
    {
        internal RTHandle handle;
        public TextureDesc GetDescriptor(RenderGraph renderGraph) => new TextureDesc { width = handle.width, height = handle.height };
        public static implicit operator RTHandle(TextureHandle texture) => texture.handle;
    }

    public struct RasterGraphContext
    {
        public RasterCommandBuffer cmd { get; internal set; }
    }

    public interface IRasterRenderGraphBuilder : IDisposable
    {
        void SetRenderAttachment(TextureHandle tex, int index, AccessFlags flags = AccessFlags.Write);
        void SetRenderAttachmentDepth(TextureHandle tex, AccessFlags flags = AccessFlags.Write);
        void UseTexture(in TextureHandle input, AccessFlags flags = AccessFlags.Read);
        void SetRenderFunc<PassData>(BaseRenderFunc<PassData, RasterGraphContext> renderFunc) where PassData : class, new();
    }

    public class RenderGraph
    {
        public TextureHandle ImportTexture(RTHandle rt) => new TextureHandle { handle = rt };

        public IRasterRenderGraphBuilder AddRasterRenderPass<PassData>(string passName, out PassData passData) where PassData : class, new()
        {
            var builder = new Builder<PassData>();
            passData = builder.data;
            return builder;
        }

        /// <summary>Runs its pass's render function when the pass is recorded (disposed).</summary>
        class Builder<PassData> : IRasterRenderGraphBuilder where PassData : class, new()
        {
            public readonly PassData data = new PassData();
            RTHandle target;
            Action<RasterGraphContext> render;
            /// <summary>
            /// The index is ignored, so a later attachment replaces an earlier one; Unity keeps one
            /// per index.
            /// </summary>
            public void SetRenderAttachment(TextureHandle tex, int index, AccessFlags flags = AccessFlags.Write) => target = tex.handle;
            public void SetRenderAttachmentDepth(TextureHandle tex, AccessFlags flags = AccessFlags.Write) { }
            public void UseTexture(in TextureHandle input, AccessFlags flags = AccessFlags.Read) { }
            public void SetRenderFunc<T>(BaseRenderFunc<T, RasterGraphContext> renderFunc) where T : class, new() => render = c => renderFunc((T)(object)data, c);
            public void Dispose() => render?.Invoke(new RasterGraphContext { cmd = new RasterCommandBuffer(target) });
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public enum RenderPassEvent { AfterRendering = 1000 }

    public abstract class ScriptableRenderPass
    {
        public RenderPassEvent renderPassEvent { get; set; }
        public virtual void RecordRenderGraph(RenderGraph renderGraph, ContextContainer frameData) { }
    }

    public class ScriptableRenderer
    {
        internal readonly List<ScriptableRenderPass> queue = new List<ScriptableRenderPass>();
        public void EnqueuePass(ScriptableRenderPass pass) => queue.Add(pass);
    }

    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        public ScriptableRenderer scriptableRenderer { get; } = new ScriptableRenderer();
    }

    public static class CameraExtensions
    {
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera) =>
            camera.GetComponent<UniversalAdditionalCameraData>() ?? camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
    }

    public class UniversalCameraData : ContextItem
    {
        public Camera camera;
    }

    /// <summary>The camera's screen targets: 320 × 180 pixels.</summary>
    public class UniversalResourceData : ContextItem
    {
        /// <summary>
        /// Static, so every camera and frame shares these two targets.
        /// </summary>
        static readonly RTHandle color = new RTHandle(320, 180), depth = new RTHandle(320, 180);
        public TextureHandle activeColorTexture => new TextureHandle { handle = color };
        public TextureHandle activeDepthTexture => new TextureHandle { handle = depth };
        public TextureHandle cameraDepthTexture => activeDepthTexture;
    }

    public static class RenderingUtils
    {
        public static bool ReAllocateHandleIfNeeded(ref RTHandle handle, in RenderTextureDescriptor descriptor, FilterMode filterMode = FilterMode.Point,
            TextureWrapMode wrapMode = TextureWrapMode.Repeat, bool isShadowMap = false, int anisoLevel = 1, float mipMapBias = 0, string name = "")
        {
            // Only width and height are compared; the filter, wrap and other arguments are
            // ignored, while Unity also reallocates when those change.
            if (handle != null && handle.width == descriptor.width && handle.height == descriptor.height) return false;
            handle = new RTHandle(descriptor.width, descriptor.height);
            return true;
        }
    }
}

namespace Unity.Collections
{
    public struct NativeArray<T> where T : struct
    {
        readonly T[] items;
        /// <summary>
        /// Keeps the given array itself, so writes reach it; Unity's NativeArray copies the array
        /// into native memory that must be disposed.
        /// </summary>
        public NativeArray(T[] items) { this.items = items; }
        public T this[int index] { get => items[index]; set => items[index] = value; }
    }
}
