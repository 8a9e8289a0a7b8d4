// Stand-in for the Unity engine: objects, components, the scene and its frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        internal bool destroyed;

        public virtual string name { get; set; }
        public int GetInstanceID() => id;
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => id;

        // A destroyed object equals null and converts to false.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj)
            {
                Engine.pending.Add((obj, Engine.time + t));
            }
        }

        public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();

        // References to the original's own parts point at the copy's.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original as GameObject ?? (original as Component).gameObject, null, map);
            // Every instance field is copied, private and unserialized ones too, unlike Unity,
            // which copies only serialized fields.
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (var type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(pair.Key);
                        field.SetValue(pair.Value, value is Object && map.ContainsKey((Object)value) ? map[(Object)value] : value);
                    }
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // The copy is made active even from an inactive original, unlike Unity, where the
            // clone keeps the original's active state.
            copy.SetActive(true);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { activeSelf = source.activeSelf };
            copy.transform.parent = parent;
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                component.gameObject = copy;
                copy.components.Add(component);
                map[c] = component;
            }
            foreach (var child in source.transform.children)
            {
                Copy(child.gameObject, copy.transform, map);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        /// <summary>
        /// Inactive children are searched as well, unlike Unity's GetComponentInChildren and
        /// GetComponentsInChildren without includeInactive, which skip them.
        /// </summary>
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => gameObject.InChildren().OfType<T>().ToArray();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour { }
    public class Animator : Behaviour { }
    public class Renderer : Component { }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first camera on an active object, enabled or not and with no tag check, unlike
        /// Unity, which wants an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        internal IEnumerable<Component> InChildren() => components.Concat(transform.children.SelectMany(c => c.gameObject.InChildren()));

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Awaken(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Engine.Awaken(this);
            return component;
        }
    }

    public class Transform : Component
    {
        Vector3 _position;
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// Changing rotation neither turns nor moves children, unlike Unity.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        // Children move along with their parent.
        public Vector3 position
        {
            get => _position;
            set
            {
                children.ForEach(c => c.position += value - _position);
                _position = value;
            }
        }

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
            }
        }

        public Transform root => _parent is null ? this : _parent.root;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
    }

    // Plays the engine's frames.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float due)> pending = new List<(Object, float)>();
        internal static float time;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Step(float dt)
        {
            Time.deltaTime = dt;
            time += dt;
            Each("Start");
            // FixedUpdate runs once per step whatever dt is, unlike Unity, which runs it zero or
            // more times per frame on a fixed timestep.
            Each("FixedUpdate");
            Physics.Step(dt);
            Each("Update");
            foreach (var p in pending.Where(p => p.due <= time).ToList())
            {
                pending.Remove(p);
                Kill(p.obj);
            }
        }

        public static void Clear()
        {
            objects.Clear();
            pending.Clear();
            Physics.touching.Clear();
            time = 0;
            Random.rng = new System.Random(1);
        }

        internal static IEnumerable<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>();

        // On enabled behaviours of active objects; Start once, before the first Update.
        static void Each(string method)
        {
            foreach (var b in objects.ToList().SelectMany(o => o.components.ToList()).OfType<Behaviour>())
            {
                if (b && b.enabled && b.gameObject.activeInHierarchy && (method == "Start") != b.started)
                {
                    b.started = true;
                    Call(b, method);
                }
            }
        }

        // Called by name, private ones too.
        internal static void Call(Component c, string method, params object[] args)
        {
            MethodInfo m;
            if (!methods.TryGetValue((c.GetType(), method), out m))
            {
                methods[(c.GetType(), method)] = m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        // Awake once on every component of an active object, enabled or not.
        internal static void Awaken(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (var c in go.components.Where(c => !c.awoken).ToList())
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            go.transform.children.ToList().ForEach(c => Awaken(c.gameObject));
        }

        static void Kill(Object obj)
        {
            obj.destroyed = true;
            if (obj is Component)
            {
                ((Component)obj).gameObject.components.Remove((Component)obj);
                return;
            }
            var go = (GameObject)obj;
            objects.Remove(go);
            go.transform.parent = null;
            go.components.ForEach(c => c.destroyed = true);
            go.transform.children.ToList().ForEach(c => Kill(c.gameObject));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public class SceneManager { }
}
