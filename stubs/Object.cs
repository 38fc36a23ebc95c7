// A stand-in for the Unity engine, not the engine: objects, components, transforms and messages,
// written from what the scripts in src/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Comparing with == treats a destroyed object as null, as Unity does, so a test can check for
    /// destruction with enemy == null.
    /// </summary>
    public class Object
    {
        private string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        [NonSerialized] internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Clone(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            clone.name = source.name + "(Clone)";
            clone.transform.localPosition = source.transform.position;
            clone.transform.localRotation = source.transform.rotation;
            clone.SetActive(source.activeSelf);
            return (T)map[original];
        }

        private static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name, false);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.activeSelf = parent != null && source.activeSelf;
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.SetParentRaw(parent);
            foreach (Component component in source.components)
            {
                if (component is Transform) continue;
                map[component] = clone.AddComponentRaw(component.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, clone.transform, map);
            }
            return clone;
        }

        // The engine copies a script's serialized (public) fields; the stand-in's own components,
        // transforms included, copy all of their state but what is marked NonSerialized.
        private static void CopyFields(Component source, Component clone, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                bool stubType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsInitOnly || !(stubType || field.IsPublic)) continue;
                    field.SetValue(clone, Remap(field.GetValue(source), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            if (!ReferenceEquals(obj, null)) return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            Array array = value as Array;
            if (array == null) return value;
            array = (Array)array.Clone();
            for (int i = 0; i < array.Length; i++) array.SetValue(Remap(array.GetValue(i), map), i);
            return array;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        /// <summary>
        /// Destroys the object at the end of the frame in which t scaled seconds have passed.
        /// </summary>
        public static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null)) Engine.destroyQueue.Add((obj, Engine.time + t));
        }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; }
        public Transform transform { get; private set; }

        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            activeSelf = active;
            transform = (Transform)AddComponentRaw(typeof(Transform));
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Finds an active object by name, or by a path below it ("Shapes/Circle"); a host's entry.
        /// </summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            foreach (GameObject obj in Engine.objects.ToArray())
            {
                if (obj.name != parts[0] || !obj.activeInHierarchy) continue;
                Transform found = parts.Length == 1 ? obj.transform : obj.transform.Find(parts[1]);
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }

        internal Component AddComponentRaw(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)AddComponentRaw(typeof(T));
            if (activeInHierarchy) component.Activated();
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found && !component.destroyed) return found;
            }
            return default(T);
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            Engine.HierarchyChanged(this, was);
        }

        /// <summary>
        /// A message that no component takes is dropped silently here, while Unity by default logs
        /// an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour) behaviour.Call(methodName, value);
            }
        }

        internal void Broadcast(string methodName)
        {
            if (!activeInHierarchy) return;
            SendMessage(methodName);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Broadcast(methodName);
        }
    }

    public class Component : Object
    {
        [NonSerialized] private GameObject owner;

        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public Transform transform { get { return owner.transform; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        /// <summary>
        /// This walk also returns components on inactive objects, while Unity by default skips
        /// components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(owner, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject obj, List<T> found)
        {
            if (!obj.activeInHierarchy) return;
            foreach (Component component in obj.components)
            {
                if (component is T item && !component.destroyed) found.Add(item);
            }
            foreach (Transform child in obj.transform.children) Collect(child.gameObject, found);
        }

        public void SendMessage(string methodName, object value = null) { owner.SendMessage(methodName, value); }

        public void BroadcastMessage(string methodName) { owner.Broadcast(methodName); }

        /// <summary>
        /// Called when the component's object becomes active in the hierarchy.
        /// </summary>
        internal virtual void Activated() { }

        internal virtual void Deactivated() { }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        /// <summary>
        /// Setting enabled only stores the flag here, while Unity also calls OnEnable or OnDisable.
        /// </summary>
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        internal override void Activated()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (enabled && gameObject.activeInHierarchy) Call("OnEnable");
        }

        internal override void Deactivated() { StopAllCoroutines(); }

        /// <summary>
        /// Calls the most derived method of that name, of any access; one taking a parameter gets
        /// the value, one without is called all the same.
        /// </summary>
        internal bool Call(string methodName, object value = null)
        {
            MethodInfo method = Find(GetType(), methodName, value != null) ?? Find(GetType(), methodName, false);
            if (method == null || destroyed) return false;
            method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            return true;
        }

        private static MethodInfo Find(Type type, string methodName, bool withValue)
        {
            (Type, string, bool) key = (type, methodName, withValue);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == methodName && method.GetParameters().Length == (withValue ? 1 : 0)) found = method;
                }
            }
            return methods[key] = found;
        }

        /// <summary>
        /// The routine starts even when the object is inactive, while Unity refuses, logs an error
        /// and does not run it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null) coroutine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in Engine.coroutines)
            {
                if (coroutine.owner == this) coroutine.done = true;
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] private Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // Only world position and rotation are kept across the reparenting, while Unity
                // also keeps the world scale.
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                bool was = gameObject.activeInHierarchy;
                SetParentRaw(value);
                position = worldPosition;
                rotation = worldRotation;
                Engine.HierarchyChanged(gameObject, was);
            }
        }

        internal void SetParentRaw(Transform value)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = value;
            if (value != null) value.children.Add(this);
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 scale = parent == null ? Vector3.one : parent.lossyScale;
                return new Vector3(scale.x * localScale.x, scale.y * localScale.y, scale.z * localScale.z);
            }
        }

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localRotation * new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z) + localPosition;
            return parent == null ? local : parent.TransformPoint(local);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(localRotation) * ((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        /// <summary>
        /// Follows a path of child names, inactive children included.
        /// </summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.Find(child => child.gameObject.name == part && !child.destroyed);
                if (current == null) return null;
            }
            return current;
        }

        public Transform FindChild(string path) { return Find(path); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal bool done;
        internal object wait;
        internal int frame;
        internal double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Advance()
        {
            if (!routine.MoveNext()) { done = true; return; }
            wait = routine.Current;
            frame = Engine.frameCount;
            if (wait is WaitForSeconds seconds) until = Engine.time + seconds.seconds;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// Both bounds are dropped here, while Unity keeps them as min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so AddComponent here adds no required component, while Unity adds
        /// it along with the script.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
