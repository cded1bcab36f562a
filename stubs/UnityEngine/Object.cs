// Stand-in for Unity's engine, not Unity: objects, game objects and their components. A destroyed
// object compares equal to null, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b) =>
            IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) Engine.destroyQueue.Add(obj);
        }

        public static GameObject Instantiate(GameObject original) =>
            Engine.Clone(original, null, original.transform.position, original.transform.rotation);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            Engine.Clone(original, null, position, rotation);

        public static GameObject Instantiate(GameObject original, Transform parent) =>
            Engine.Clone(original, parent, Vector3.zero, Quaternion.identity);

        public static T FindFirstObjectByType<T>() where T : Object
        {
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy) continue;
                T found = go.GetComponent<T>();
                if (found != null) return found;
            }

            return null;
        }

        /// <summary>
        /// There is one scene here and it is never unloaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>
        /// Any string is accepted here, and FindGameObjectWithTag then gives null for an unknown
        /// tag. Unity throws when an undefined tag is set or searched for.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; }

        public bool activeInHierarchy =>
            activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Becoming active runs the pending Awakes below; becoming inactive ends the coroutines.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this);
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            if (component is Transform t)
            {
                if (transform != null)
                {
                    // A RectTransform replaces the plain Transform in place, keeping pose and family.
                    t.CopyPose(transform);
                    t.parentTransform = transform.parentTransform;
                    t.children.AddRange(transform.children);
                    foreach (Transform child in t.children) child.parentTransform = t;
                    if (t.parentTransform != null)
                        t.parentTransform.children[t.parentTransform.children.IndexOf(transform)] = t;
                    components[0] = t;
                }
                else
                {
                    components.Add(t);
                }

                transform = t;
                return;
            }

            components.Add(component);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Adds what [RequireComponent] names first; Awake runs at once on an active object.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true))
            foreach (Type required in need.types)
            {
                if (required == typeof(RectTransform) && !(transform is RectTransform)) Attach(new RectTransform());
                else if (required != typeof(RectTransform) && GetComponent(required) == null) AddComponent(required);
            }

            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            Engine.Added(component);
            return component;
        }

        internal Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        /// <summary>
        /// Used by the host, to show an object.
        /// </summary>
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeSelf) return;
            foreach (Component c in go.components)
                if (c is T t)
                    found.Add(t);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, found);
        }

        /// <summary>
        /// A name containing slashes is matched whole here, while Unity reads it as a path down the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.objects.Find(go => go.name == name && go.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.Find(go => go.tag == tag && go.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        /// <summary>
        /// Throws once the component is destroyed, as Unity does.
        /// </summary>
        public T GetComponent<T>() =>
            destroyed ? throw new MissingReferenceException($"{GetType().Name} is destroyed") : gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        /// <summary>
        /// Inactive parents are searched too here, whereas Unity's default call skips components on
        /// inactive game objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }

            return default;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so toggling it calls no OnEnable or OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        /// <summary>
        /// Calls the named method after time seconds of scaled time, then every repeatRate seconds.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invoke
                { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });

        public bool IsInvoking(string methodName) =>
            Engine.invokes.Exists(i => i.owner == this && i.method == methodName);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs here. Unity's CreateInstance also calls Awake and OnEnable on
        /// the new instance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        internal bool done, waitsForFixedUpdate;
        internal int yieldFrame;
    }

    public sealed class WaitForFixedUpdate
    {
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
