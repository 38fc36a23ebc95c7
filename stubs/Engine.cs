// A stand-in for the Unity engine, not the engine: the frame loop, time, input, layers and the
// other static services that the scripts in src/ call, with the entries a host needs to drive them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop a host drives: Start, fixed steps, Update, coroutines, animation events,
    /// end of frame, then the objects whose destruction is due are removed.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        private const double FrameSeconds = 0.02, Epsilon = 1e-6;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Animator animator, double due, Action<Animator> action)> animationEvents = new List<(Animator, double, Action<Animator>)>();
        internal static double time;
        internal static int frameCount;
        private static double fixedTime;

        /// <summary>
        /// Forgets every object and restores time and input, for a new scene.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject obj in objects) obj.destroyed = true;
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            animationEvents.Clear();
            Physics2D.ignored.Clear();
            Physics2D.contacts.Clear();
            Input.Clear();
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.Clear();
            Application.HasQuit = false;
            Time.timeScale = 1f;
            time = fixedTime = 0;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Step();
        }

        public static void Step()
        {
            frameCount++;
            time += FrameSeconds * Time.timeScale;
            ForEachBehaviour(behaviour =>
            {
                if (behaviour.started) return;
                behaviour.started = true;
                behaviour.Call("Start");
            }, true);
            while (fixedTime + FrameSeconds <= time + Epsilon)
            {
                fixedTime += FrameSeconds;
                ForEachBehaviour(behaviour => behaviour.Call("FixedUpdate"), false);
                Physics2D.Simulate();
            }
            ForEachBehaviour(behaviour => behaviour.Call("Update"), false);
            Resume(coroutine => coroutine.frame < frameCount && !(coroutine.wait is WaitForEndOfFrame) && (!(coroutine.wait is WaitForSeconds) || time + Epsilon >= coroutine.until));
            foreach (var animationEvent in animationEvents.ToArray())
            {
                if (animationEvent.due > time + Epsilon) continue;
                animationEvents.Remove(animationEvent);
                if (animationEvent.animator.gameObject.activeInHierarchy) animationEvent.action(animationEvent.animator);
            }
            Resume(coroutine => coroutine.wait is WaitForEndOfFrame);
            foreach (var queued in destroyQueue.ToArray())
            {
                if (queued.due > time + Epsilon) continue;
                destroyQueue.Remove(queued);
                Remove(queued.obj);
            }
            Input.Clear();
        }

        /// <summary>
        /// Start reaches each behaviour found awake in the pass; the other calls go to the
        /// behaviours due at the start of the pass, unless one is switched off before its turn, so
        /// one switched on during the pass waits for the next.
        /// </summary>
        private static void ForEachBehaviour(Action<MonoBehaviour> call, bool starting)
        {
            List<MonoBehaviour> due = new List<MonoBehaviour>();
            foreach (GameObject obj in objects.ToArray())
            {
                foreach (Component component in obj.components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && Due(behaviour))
                    {
                        if (starting) call(behaviour);
                        else if (behaviour.started) due.Add(behaviour);
                    }
                }
            }
            foreach (MonoBehaviour behaviour in due)
            {
                if (Due(behaviour)) call(behaviour);
            }
        }

        private static bool Due(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.awoken && behaviour.gameObject.activeInHierarchy;
        }

        private static void Resume(Predicate<Coroutine> ready)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && ready(coroutine)) coroutine.Advance();
            }
            coroutines.RemoveAll(coroutine => coroutine.done);
        }

        private static void Remove(Object obj)
        {
            if (obj is Component component)
            {
                component.Deactivated();
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            GameObject gameObject = (GameObject)obj;
            if (gameObject.destroyed) return;
            gameObject.transform.SetParentRaw(null);
            RemoveTree(gameObject);
        }

        private static void RemoveTree(GameObject obj)
        {
            foreach (Component component in obj.components)
            {
                component.Deactivated();
                component.destroyed = true;
            }
            obj.destroyed = true;
            objects.Remove(obj);
            foreach (Transform child in obj.transform.children) RemoveTree(child.gameObject);
        }

        /// <summary>
        /// Wakes or puts to sleep what an activation, deactivation or new parent changed.
        /// </summary>
        internal static void HierarchyChanged(GameObject obj, bool wasActive)
        {
            bool active = obj.activeInHierarchy;
            if (active && !wasActive) Activate(obj);
            if (!active && wasActive) Deactivate(obj);
        }

        private static void Activate(GameObject obj)
        {
            foreach (Component component in obj.components.ToArray())
            {
                if (!obj.activeInHierarchy) return;
                component.Activated();
            }
            foreach (Transform child in obj.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
            }
        }

        private static void Deactivate(GameObject obj)
        {
            foreach (Component component in obj.components) component.Deactivated();
            foreach (Transform child in obj.transform.children)
            {
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
    }

    public static class Input
    {
        private static readonly HashSet<string> released = new HashSet<string>();

        /// <summary>
        /// Keys and buttons released in the next frame; a host's entry.
        /// </summary>
        public static void Press(params string[] names)
        {
            foreach (string name in names) released.Add(name);
        }

        internal static void Clear() { released.Clear(); }

        public static bool GetButtonUp(string name) { return released.Contains(name); }

        public static bool GetKeyUp(string name) { return released.Contains(name); }

        public static bool anyKey { get { return released.Count > 0; } }
    }

    public static class Application
    {
        /// <summary>
        /// Whether the game asked to quit; read by the host.
        /// </summary>
        public static bool HasQuit { get; internal set; }

        public static void Quit() { HasQuit = true; }
    }

    public static class Debug
    {
        public static void DrawLine(Vector3 start, Vector3 end) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public struct LayerMask
    {
        private static readonly string[] names = new string[32];

        /// <summary>
        /// Names a layer, as the project settings would; a host's entry.
        /// </summary>
        public static void SetLayerName(int layer, string name) { names[layer] = name; }

        public static string LayerToName(int layer) { return names[layer] ?? ""; }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = Array.IndexOf(names, name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed) { generator = new System.Random(seed); }

        /// <summary>
        /// Both ends included.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * (generator.Next(0, (1 << 24) + 1) / (float)(1 << 24));
        }

        /// <summary>
        /// The top is left out.
        /// </summary>
        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red { get { return new Color(1, 0, 0); } }

        public static Color green { get { return new Color(0, 1, 0); } }
    }
}
