// Stand-in for the Unity engine, written for this project: not Unity.
// The player loop that the host drives: one Frame() at 60 frames a second, the life-cycle messages,
// deferred destruction, scene loading, the keys and mouse of the frame, and the host's scenes and resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Rendering;
using UnityEngine.Rendering.RenderGraphModule;
using UnityEngine.Rendering.Universal;

namespace UnityEngine
{
    public static class StandIn
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        internal static readonly bool[] mouse = new bool[3], lastMouse = new bool[3];
        internal static bool buildingAssets;
        internal static string sceneToLoad;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Scene builders by scene name: what an engine scene file holds, built in code by the host.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        /// <summary>What Resources.Load finds, by path.</summary>
        public static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        /// <summary>Exceptions thrown by life-cycle messages this session (each is logged and the frame goes on).</summary>
        public static readonly List<Exception> errors = new List<Exception>();
        public static Vector2 mouseDelta;
        public static bool quitRequested;

        /// <summary>Builds objects that are assets (prefabs), outside the scene: no life cycle runs on them.</summary>
        public static T Asset<T>(Func<T> build)
        {
            buildingAssets = true;
            try { return build(); }
            finally { buildingAssets = false; }
        }

        public static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }
        public static void SetMouseButton(int button, bool held) => mouse[button] = held;

        /// <summary>Drops every scene object, resource and input: a fresh engine for the next run.</summary>
        public static void Reset()
        {
            foreach (GameObject g in scene.ToList()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            scene.Clear();
            toDestroy.Clear();
            scenes.Clear();
            resources.Clear();
            errors.Clear();
            keys.Clear();
            lastKeys.Clear();
            Array.Clear(mouse);
            Array.Clear(lastMouse);
            mouseDelta = Vector2.zero;
            sceneToLoad = null;
            quitRequested = false;
            Time.reset();
            RenderPipelineManager.reset();
        }

        public static void Frame()
        {
            Time.advance();
            List<MonoBehaviour> pending;
            while ((pending = live().Where(b => !b.started).ToList()).Count > 0)
                foreach (MonoBehaviour b in pending)
                    if (isLive(b) && !b.started) { b.started = true; call(b, "Start"); }
            // FixedUpdate runs exactly once per Frame here. Unity runs it zero or more times per
            // frame on its own fixed timestep.
            foreach (MonoBehaviour b in live()) if (isLive(b) && b.started) call(b, "FixedUpdate");
            foreach (MonoBehaviour b in live()) if (isLive(b) && b.started) call(b, "Update");
            foreach (AudioSource source in find<AudioSource>(false)) source.advance(Time.deltaTime);
            RasterCommandBuffer.recorded.Clear();
            foreach (Camera camera in find<Camera>(false).ToList()) render(camera);

            foreach (Object o in toDestroy.ToList()) destroyNow(o);
            toDestroy.Clear();
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                foreach (GameObject g in scene.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) destroyNow(g);
                // An unknown scene name throws KeyNotFoundException out of Frame after the old
                // scene's objects are already gone. Unity logs an error for a scene it cannot
                // load.
                scenes[name]();
            }
            lastKeys.Clear();
            lastKeys.UnionWith(keys);
            Array.Copy(mouse, lastMouse, mouse.Length);
            mouseDelta = Vector2.zero;
        }

        static void render(Camera camera)
        {
            RenderPipelineManager.raise(camera);
            ScriptableRenderer renderer = camera.GetUniversalAdditionalCameraData().scriptableRenderer;
            var frameData = new ContextContainer();
            frameData.Get<UniversalCameraData>().camera = camera;
            foreach (ScriptableRenderPass pass in renderer.queue.ToList()) pass.RecordRenderGraph(new RenderGraph(), frameData);
            renderer.queue.Clear();
        }

        static bool isLive(Behaviour b) => b && b.enabled && b.awake && b.gameObject.activeInHierarchy;
        static List<MonoBehaviour> live() => scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(isLive).ToList();

        internal static IEnumerable<T> find<T>(bool includeInactive) =>
            scene.Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => includeInactive || !(c is Behaviour b) || b.enabled).OfType<T>();

        internal static GameObject gameObjectOf(Object o) => o as GameObject ?? ((Component)o).gameObject;

        internal static void call(Component c, string name)
        {
            if (!methods.TryGetValue((c.GetType(), name), out MethodInfo method))
            {
                for (Type t = c.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(c.GetType(), name)] = method;
            }
            try { method?.Invoke(c, null); }
            catch (TargetInvocationException e)
            {
                errors.Add(e.InnerException);
                Debug.Log(e.InnerException);
            }
        }

        internal static Component addComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            foreach (FieldInfo f in serializedFields(type))
                if (f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
            if (go.activeInHierarchy) wake(c);
            return c;
        }

        static void wake(Component c)
        {
            c.awake = true;
            call(c, "Awake");
            if (c is Behaviour b && b.enabled && c) call(c, "OnEnable");
        }

        /// <summary>Sends Awake/OnEnable/OnDisable to what became active or inactive under root.</summary>
        internal static void refresh(GameObject root)
        {
            foreach (Transform t in root.transform.subtree())
            {
                GameObject go = t.gameObject;
                bool now = go.activeInHierarchy;
                if (now == go.wasActive) continue;
                go.wasActive = now;
                foreach (Component c in go.components.ToList())
                {
                    if (now && !c.awake) wake(c);
                    else if (c is Behaviour b && b.enabled && c.awake) call(c, now ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal static void destroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.subtree().Reverse())
                {
                    foreach (Component c in t.gameObject.components.ToList()) destroyComponent(c);
                    t.gameObject.destroyed = true;
                    scene.Remove(t.gameObject);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                destroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void destroyComponent(Component c)
        {
            if (c.awake && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) call(c, "OnDisable");
            if (c.awake) call(c, "OnDestroy");
            c.destroyed = true;
        }

        internal static T instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = gameObjectOf(original);
            var map = new Dictionary<Object, Object>();
            GameObject copy(GameObject src)
            {
                bool wasBuilding = buildingAssets;
                buildingAssets = false;
                var dst = new GameObject(src.name) { layer = src.layer, active = src.active, wasActive = false };
                buildingAssets = wasBuilding;
                map[src] = dst;
                map[src.transform] = dst.transform;
                dst.transform.localPosition = src.transform.localPosition;
                dst.transform.localRotation = src.transform.localRotation;
                dst.transform.localScale = src.transform.localScale;
                foreach (Component c in src.components.Where(c => !(c is Transform)))
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.gameObject = dst;
                    if (c is Behaviour b) ((Behaviour)n).on = b.on;
                    dst.components.Add(n);
                    map[c] = n;
                }
                foreach (Transform child in src.transform.children)
                {
                    GameObject d = copy(child.gameObject);
                    d.transform.parentTransform = dst.transform;
                    dst.transform.children.Add(d.transform);
                }
                return dst;
            }
            GameObject root = copy(source);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform))
                    foreach (FieldInfo f in serializedFields(c.GetType())) f.SetValue(pair.Value, remap(f.GetValue(c), map));
            Vector3 position = source.transform.position;
            Quaternion rotation = source.transform.rotation;
            root.transform.SetParent(parent, false);
            if (worldPositionStays)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            refresh(root);
            return original is GameObject ? (T)(Object)root : (T)map[original];
        }

        static IEnumerable<FieldInfo> serializedFields(Type type)
        {
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        static object remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return o && map.TryGetValue(o, out Object m) ? m : value;
            if (value is Array a)
            {
                Array b = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(remap(a.GetValue(i), map), i);
                return b;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(value.GetType());
                foreach (object x in list) n.Add(remap(x, map));
                return n;
            }
            return value;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Each frame counts as a fixed 1/60 second, so Time.time after n frames is exactly n/60.
        /// Unity measures the real frame duration.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        /// <summary>
        /// This returns simulated game time, not wall-clock time as in Unity, so it stands still
        /// between Frame calls.
        /// </summary>
        public static double realtimeSinceStartupAsDouble => time;
        internal static void advance() { frameCount++; time = frameCount * deltaTime; }
        internal static void reset() { frameCount = 0; time = 0; }
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => StandIn.keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => StandIn.keys.Contains(key) && !StandIn.lastKeys.Contains(key);
        public static bool GetMouseButtonDown(int button) => StandIn.mouse[button] && !StandIn.lastMouse[button];
        /// <summary>
        /// Keys give -1, 0 or 1 at once with no smoothing, and an unknown axis name gives 0. Unity
        /// ramps keyboard axes by sensitivity and gravity and throws for an axis that is not set
        /// up.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return StandIn.mouseDelta.x;
                case "Mouse Y": return StandIn.mouseDelta.y;
                case "Horizontal": return (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0);
                case "Vertical": return (GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.S) ? 1 : 0);
            }
            return 0;
        }
    }

    public enum KeyCode
    {
        A, D, S, W, V, LeftControl,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
    }

    public static class Application
    {
        /// <summary>
        /// This only raises quitRequested for the host to read, while Unity closes the player.
        /// </summary>
        public static void Quit() => StandIn.quitRequested = true;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            StandIn.resources.TryGetValue(path, out Object o);
            return o as T ?? (o is GameObject g && typeof(Component).IsAssignableFrom(typeof(T)) ? g.GetComponent<T>() : null);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// This writes to standard output instead of the Unity console and log file.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame: every object not kept with DontDestroyOnLoad goes, then the scene's builder runs.</summary>
        public static void LoadScene(string sceneName) => StandIn.sceneToLoad = sceneName;
    }
}
