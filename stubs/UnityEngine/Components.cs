// Stand-in for the Unity engine, written for this project: not Unity.
// Components that keep what is set on them: no renderer, no animation system, no audio engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour { }
    public class Light : Behaviour { }
    public class Mesh : Object { }
    public class Texture : Object { }
    public class Sprite : Object { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        readonly MaterialPropertyBlock block = new MaterialPropertyBlock();
        public Material material { get; set; }
        public void GetPropertyBlock(MaterialPropertyBlock properties) => properties.copyFrom(block);
        public void SetPropertyBlock(MaterialPropertyBlock properties) => block.copyFrom(properties);
    }

    public class MeshRenderer : Renderer { }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out Vector4 v) ? v : default;
        internal void copyFrom(MaterialPropertyBlock other)
        {
            vectors.Clear();
            foreach (KeyValuePair<string, Vector4> pair in other.vectors) vectors[pair.Key] = pair.Value;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Returns a new Shader for any name, unlike Unity, which gives null when no shader of that
        /// name is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public readonly Shader shader;
        public readonly Dictionary<string, GraphicsBuffer> buffers = new Dictionary<string, GraphicsBuffer>();
        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// Drops the value, unlike Unity, which stores it on the material for GetFloat and
        /// rendering.
        /// </summary>
        public void SetFloat(string name, float value) { }
        public void SetBuffer(string name, GraphicsBuffer value) => buffers[name] = value;
    }

    public class GraphicsBuffer : IDisposable
    {
        [Flags] public enum Target { Structured = 16, IndirectArguments = 256 }
        public struct IndirectDrawIndexedArgs
        {
            public const int size = 20;
            /// <summary>
            /// Declares only two of the five fields Unity has, yet size stays Unity's 20 bytes.
            /// </summary>
            public uint indexCountPerInstance, instanceCount;
        }

        /// <summary>What was uploaded last: the elements, as set.</summary>
        public Array data;
        /// <summary>
        /// Ignores target, count and stride, so SetData here never throws for overrunning the
        /// buffer as Unity's does.
        /// </summary>
        public GraphicsBuffer(Target target, int count, int stride) { }
        public void SetData(Array data) => this.data = (Array)data.Clone();
        public void SetData<T>(List<T> data, int managedBufferStartIndex, int graphicsBufferStartIndex, int count) where T : struct =>
            this.data = data.GetRange(managedBufferStartIndex, count).ToArray();
        public void Dispose() => data = null;
    }

    public enum MeshTopology { Triangles }
    public enum FilterMode { Point, Bilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum RenderTextureFormat { ARGBFloat }

    public struct RenderTextureDescriptor
    {
        public int width { get; set; }
        public int height { get; set; }
        public RenderTextureFormat colorFormat { get; set; }
        public int depthBufferBits { get; set; }
        public int msaaSamples { get; set; }
        public bool sRGB { get; set; }
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; }
        public bool enableRandomWrite { get; set; }
        public RenderTextureDescriptor(int width, int height, RenderTextureFormat colorFormat) : this()
        {
            this.width = width;
            this.height = height;
            this.colorFormat = colorFormat;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>Plays by the clock only: it is playing until its time passes the clip's length, unless it loops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { time = 0; isPlaying = clip != null; }
        public void Stop() { isPlaying = false; time = 0; }
        internal void advance(float seconds)
        {
            if (!isPlaying) return;
            time += seconds;
            if (time < clip.length) return;
            if (loop && clip.length > 0) time %= clip.length;
            else Stop();
        }
    }
}
