// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour, ScriptableObject): plain managed objects, no native side, no scene or frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        /// <summary>Like the engine: a destroyed object compares equal to null and is false.</summary>
        public static implicit operator bool(Object? obj) => obj is not null && !obj.destroyed;

        public static bool operator ==(Object? a, Object? b) =>
            (a is null || a.destroyed) ? (b is null || b.destroyed) : ReferenceEquals(a, b);

        public static bool operator !=(Object? a, Object? b) => !(a == b);
        public override bool Equals(object? other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Copies a game object with its components; the plugin instantiates nothing else.</summary>
        public static T Instantiate<T>(T original) where T : Object =>
            original is GameObject go ? (T)(Object)go.Clone() : throw new NotSupportedException($"Instantiating a {original.GetType()}");

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform transform = ((GameObject)(Object)copy).transform;
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Destruction is immediate here, including the OnDestroy call; Unity only marks the object
        /// and destroys it at the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Component c in go.components.ToList()) Destroy(c);
            }
            else if (obj is Component c)
            {
                MonoBehaviour.Call(c, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        public override string ToString() => name;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        private bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        /// <summary>Adds a component; on an active object its Awake, then its Start run at once.</summary>
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type)!;
            component.gameObject = this;
            components.Add(component);
            if (active) MonoBehaviour.Wake(component);
            return component;
        }

        public T? GetComponent<T>() where T : class => GetComponent(typeof(T)) as T;

        public Component? GetComponent(Type type) =>
            type == typeof(Transform) ? transform : components.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>Activating an object wakes the components that have not woken yet.</summary>
        public void SetActive(bool value)
        {
            // No OnDisable runs on deactivation and no OnEnable on activation here, though Unity
            // calls both.
            active = value;
            if (value)
                foreach (Component c in components.ToList()) MonoBehaviour.Wake(c);
        }

        internal GameObject Clone()
        {
            GameObject copy = new(name + "(Clone)");
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            foreach (Component c in components)
            {
                // Like the engine, a copy takes the public (serialized) fields; the others start anew.
                Component cc = (Component)Activator.CreateInstance(c.GetType())!;
                // Unlike Unity, private fields marked SerializeField are not copied, and reference
                // fields such as lists are shared with the original rather than copied.
                foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    field.SetValue(cc, field.GetValue(c));
                cc.gameObject = copy;
                copy.components.Add(cc);
            }
            copy.SetActive(active);
            return copy;
        }
    }

    public class Component : Object
    {
        internal bool awake;
        public GameObject gameObject { get; internal set; } = null!;
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject?.name ?? base.name;
            set { if (gameObject != null) gameObject.name = value; else base.name = value; }
        }

        public T? GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Start follows Awake at once here; Unity defers it until just before the component's
        /// first Update.
        /// </summary>
        internal static void Wake(Component component)
        {
            if (component.awake) return;
            component.awake = true;
            Call(component, "Awake");
            Call(component, "Start");
        }

        /// <summary>Calls the engine message of that name (Awake, Start, OnDestroy) the way the engine does.</summary>
        internal static void Call(Component component, string message)
        {
            for (Type? t = component.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo? method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method == null) continue;
                try
                {
                    method.Invoke(component, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
                return;
            }
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// No Awake or OnEnable runs here, though Unity calls both when it creates a
        /// ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }
}
