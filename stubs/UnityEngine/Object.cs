// Stand-in for the Unity engine's core (UnityEngine): objects, game objects, components and the
// transform hierarchy. Not the engine; only the members the scripts, the example and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o) => o is null || o.destroyed;

        // As in the engine, a destroyed object compares equal to null and tests false.
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj)
        {
            // The engine refuses this while a component is being constructed.
            if (GameObject.constructing) { throw new InvalidOperationException("Destroy cannot be called from a constructor; use Awake or Start."); }
            if (IsNull(obj)) { return; }
            // Destruction takes effect at once here, so the object tests null and leaves the scene
            // straight after the call; Unity defers it until after the current frame's update
            // loop.
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                foreach (var c in go.components) { c.destroyed = true; }
                foreach (var child in go.transform.children.ToList()) { Destroy(child.gameObject); }
                go.transform.parent?.children.Remove(go.transform);
                EngineHost.scene.Remove(go);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal static bool constructing;

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            EngineHost.scene.Add(this);
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            // Only a change to active reaches the host; turning an object off calls nothing here,
            // whereas Unity calls OnDisable on its enabled behaviours.
            if (!was && activeInHierarchy) { EngineHost.Activate(this); }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (var required in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (components.All(c => !required.type.IsInstanceOfType(c))) { AddComponent(required.type); }
            }
            // The object exists and knows its game object before its constructor runs, as in the
            // engine. A class with no parameterless constructor still gets its field initialisers,
            // run through its first constructor with default arguments.
            var component = (Component)RuntimeHelpers.GetUninitializedObject(type);
            component.gameObject = this;
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var ctor = type.GetConstructor(any, Type.EmptyTypes) ?? type.GetConstructors(any)[0];
            constructing = true;
            try { ctor.Invoke(component, ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray()); }
            finally { constructing = false; }
            components.Add(component);
            if (activeInHierarchy) { EngineHost.Wake(component); }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        /// <summary>
        /// Inactive game objects are searched too, unlike Unity, whose overloads without
        /// includeInactive skip components on inactive game objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => Subtree().SelectMany(g => g.components.OfType<T>()).ToArray();

        // Itself first, then its children depth-first.
        internal IEnumerable<GameObject> Subtree() => new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Subtree()));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: setting it runs no callback, whereas Unity's enabled property calls
        /// OnEnable or OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    /// <summary>Position and rotation only; the stand-in has no scale.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, Vector3.one);

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) { position = p; rotation = r; }
        }

        public Vector3 TransformPoint(Vector3 point) => position + rotation * point;
        public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);
    }
}
