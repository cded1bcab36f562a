// Stand-in for Unity's engine, not Unity. Engine holds what Unity keeps inside the engine: the
// host-side members (loading and clearing the scene, running frames, feeding input and clicks) and,
// behind them, the frame loop with its script messages, coroutines, invokes, triggers and destroys.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<SphereCollider> colliders = new List<SphereCollider>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Invoke> invokes = new List<Invoke>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> unstarted = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly HashSet<KeyCode> releasing = new HashSet<KeyCode>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static List<(SphereCollider, SphereCollider)> contacts = new List<(SphereCollider, SphereCollider)>();
        private static bool loading;
        private static int frameCount;
        private static double clock, fixedClock;

        internal class Invoke
        {
            public MonoBehaviour owner;
            public string method;
            public float next, rate;
        }

        /// <summary>
        /// Every LogError line and every exception that a script message threw, in order.
        /// </summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>
        /// The pointer, in screen pixels from the bottom left.
        /// </summary>
        public static Vector3 MousePosition;

        /// <summary>
        /// What EventSystem.IsPointerOverGameObject answers.
        /// </summary>
        public static bool PointerOverUI;

        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// Every live GameObject, active or not, in creation order.
        /// </summary>
        public static IEnumerable<GameObject> AllObjects => objects;

        /// <summary>
        /// Clears the scene, time, input and screen, and seeds Random the same way each time, so
        /// that a run repeats.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }

            objects.Clear();
            colliders.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            behaviours.Clear();
            unstarted.Clear();
            coroutines.Clear();
            contacts.Clear();
            Errors.Clear();
            Input.held.Clear();
            Input.down.Clear();
            releasing.Clear();
            Input.scroll = 0f;
            MousePosition = Vector3.zero;
            PointerOverUI = false;
            QuitRequested = false;
            SetScreen(1920, 1080);
            Time.time = Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            clock = fixedClock = 0;
            frameCount = 0;
            // Random is seeded with 1 at every Reset, so every run draws the same numbers, unlike
            // Unity, which seeds its generator differently at each start.
            Random.generator = new System.Random(1);
        }

        /// <summary>
        /// Builds the scene as Unity loads one: every object and inspector value first, then Awake
        /// on each behaviour of an active object, in the order they were added.
        /// </summary>
        public static void LoadScene(Action build)
        {
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }

            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.awoken && b.gameObject.activeInHierarchy)
                    Awake(b);
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        /// <summary>
        /// Down for the next frame, then released.
        /// </summary>
        public static void Press(KeyCode key)
        {
            Hold(key);
            releasing.Add(key);
        }

        public static void Hold(KeyCode key)
        {
            if (Input.held.Add(key)) Input.down.Add(key);
        }

        public static void Release(KeyCode key) => Input.held.Remove(key);

        /// <summary>
        /// Turns the wheel by that many notches on the next frame.
        /// </summary>
        public static void Scroll(float notches) => Input.scroll = notches;

        public static void Click(Button button) => button.onClick.Invoke();

        /// <summary>
        /// Runs frames of 1/60 s, scaled by Time.timeScale: Start, the fixed steps (FixedUpdate, the
        /// trigger pass, WaitForFixedUpdate), Update, invokes, coroutines, LateUpdate, destroys.
        /// </summary>
        public static void Frame(int count = 1)
        {
            for (int n = 0; n < count; n++)
            {
                frameCount++;
                // Every frame advances game time by exactly 1/60 s times timeScale, whatever the
                // wall clock does, unlike Unity, whose deltaTime follows real elapsed time.
                Time.deltaTime = 1f / 60f * Time.timeScale;
                clock += Time.deltaTime;
                Time.time = (float)clock;
                RunStarts();
                while (fixedClock + Time.fixedDeltaTime <= clock + 1e-7)
                {
                    fixedClock += Time.fixedDeltaTime;
                    RunStarts();
                    Send("FixedUpdate");
                    TriggerPass();
                    Resume(true);
                }

                RunStarts();
                Send("Update");
                RunInvokes();
                Resume(false);
                Send("LateUpdate");
                DestroyPending();
                Input.down.Clear();
                foreach (KeyCode key in releasing) Input.held.Remove(key);
                releasing.Clear();
                Input.scroll = 0f;
            }
        }

        internal static void Added(Component component)
        {
            // Only SphereCollider is registered for the trigger pass, so no other collider shape
            // raises trigger messages here, unlike Unity, where box, capsule and mesh colliders do
            // too.
            if (component is SphereCollider sphere) colliders.Add(sphere);
            if (!(component is MonoBehaviour b)) return;
            behaviours.Add(b);
            unstarted.Add(b);
            if (!loading && b.gameObject.activeInHierarchy) Awake(b);
        }

        private static void Awake(MonoBehaviour b)
        {
            b.awoken = true;
            Call(b, "Awake");
        }

        internal static void ActiveChanged(GameObject go)
        {
            bool active = go.activeInHierarchy;
            if (!active)
                foreach (Coroutine c in coroutines)
                    if (!c.owner.destroyed && !c.owner.gameObject.activeInHierarchy)
                        c.done = true;
            if (active && !loading) AwakeTree(go);
        }

        private static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.awoken && !b.destroyed)
                    Awake(b);
            foreach (Transform child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour b in unstarted.ToArray())
                {
                    if (b.destroyed) unstarted.Remove(b);
                    if (b.destroyed || !b.awoken || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                    b.started = true;
                    unstarted.Remove(b);
                    Call(b, "Start");
                    any = true;
                }
            }
        }

        private static void Send(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
                    Call(b, message);
        }

        /// <summary>
        /// The message is found by name on the most-derived class that declares it, private or not.
        /// </summary>
        private static void Call(MonoBehaviour b, string message, params object[] args)
        {
            if (!messages.TryGetValue((b.GetType(), message), out MethodInfo method))
            {
                for (Type t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = Array.Find(t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance |
                                                     BindingFlags.Public | BindingFlags.NonPublic),
                        m => m.Name == message);
                messages[(b.GetType(), message)] = method;
            }

            if (method == null) return;
            try
            {
                method.Invoke(b, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        private static void LogException(Exception e)
        {
            Errors.Add(e.ToString());
            Console.Error.WriteLine(e);
        }

        private static void RunInvokes()
        {
            foreach (Invoke invoke in invokes.ToArray())
            {
                while (invokes.Contains(invoke) && Time.time >= invoke.next)
                {
                    invoke.next += invoke.rate;
                    if (invoke.rate <= 0f) invokes.Remove(invoke);
                    Call(invoke.owner, invoke.method);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }

            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            Step(coroutine);
            if (!coroutine.done) coroutines.Add(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == owner)
                    c.done = true;
        }

        private static void Step(Coroutine c)
        {
            try
            {
                c.done = !c.routine.MoveNext();
            }
            catch (Exception e)
            {
                c.done = true;
                LogException(e);
            }

            if (c.done) return;
            c.waitsForFixedUpdate = c.routine.Current is WaitForFixedUpdate;
            c.yieldFrame = frameCount;
        }

        /// <summary>
        /// WaitForFixedUpdate resumes after the next trigger pass; anything else on the next frame.
        /// Routines waiting on the same point resume newest first.
        /// </summary>
        private static void Resume(bool fixedStep)
        {
            Coroutine[] waiting = coroutines.ToArray();
            Array.Reverse(waiting);
            foreach (Coroutine c in waiting)
                if (!c.done && c.waitsForFixedUpdate == fixedStep && (fixedStep || c.yieldFrame < frameCount))
                    Step(c);
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>
        /// Enter on the step two spheres first overlap, Stay on the following ones, Exit when they
        /// part, to the behaviours on both objects, enabled or not.
        /// </summary>
        private static void TriggerPass()
        {
            List<SphereCollider> live = colliders.FindAll(c => c.Live);
            Vector3[] centres = live.ConvertAll(c => c.WorldCenter).ToArray();
            float[] radii = live.ConvertAll(c => c.WorldRadius).ToArray();
            List<(SphereCollider, SphereCollider)> now = new List<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < live.Count; i++)
            for (int j = i + 1; j < live.Count; j++)
                if (Vector3.Distance(centres[i], centres[j]) < radii[i] + radii[j])
                    now.Add((live[i], live[j]));

            HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>(now);
            HashSet<(SphereCollider, SphereCollider)> before = new HashSet<(SphereCollider, SphereCollider)>(contacts);
            foreach ((SphereCollider a, SphereCollider b) in now)
                SendTrigger(before.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter", a, b);
            foreach ((SphereCollider a, SphereCollider b) in contacts)
                if (!touching.Contains((a, b)) && a.Live && b.Live)
                    SendTrigger("OnTriggerExit", a, b);
            contacts = now;
        }

        private static void SendTrigger(string message, Collider a, Collider b)
        {
            SendTo(a.gameObject, message, b);
            SendTo(b.gameObject, message, a);
        }

        private static void SendTo(GameObject go, string message, Collider other)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && b.awoken && !b.destroyed)
                    Call(b, message, other);
        }

        private static void DestroyPending()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch)
                {
                    if (o is GameObject go) DestroyObject(go);
                    else if (o is Component c) DestroyComponent(c);
                    else o.destroyed = true;
                }
            }
        }

        private static void DestroyObject(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) DestroyObject(child.gameObject);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.transform.parentTransform?.children.Remove(go.transform);
            go.destroyed = true;
            objects.Remove(go);
        }

        /// <summary>
        /// Ends the component's coroutines and invokes and sends OnDestroy if it was awake.
        /// </summary>
        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b)
            {
                StopCoroutines(b);
                invokes.RemoveAll(i => i.owner == b);
                if (b.awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
                unstarted.Remove(b);
            }

            if (c is SphereCollider sphere) colliders.Remove(sphere);
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        /// <summary>
        /// Copies the object with its children and components: public fields are copied, private
        /// ones keep their initial values. The copy is named "…(Clone)" and wakes if active.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent, Vector3 position, Quaternion rotation)
        {
            GameObject copy = CloneTree(original, null);
            copy.name = original.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            else
            {
                copy.transform.localPosition = position;
                copy.transform.localRotation = rotation;
            }

            copy.SetActive(original.activeSelf);
            return copy;
        }

        private static GameObject CloneTree(GameObject source, Transform parent)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            if (parent == null) go.activeSelf = false;
            else go.transform.SetParent(parent, false);
            if (source.transform is RectTransform) go.Attach(new RectTransform());
            go.transform.CopyPose(source.transform);
            if (parent != null) go.activeSelf = source.activeSelf;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                // Public fields are copied by plain assignment, so a List or array ends up shared
                // by original and copy, and a reference to an object inside the copied tree still
                // points at the original's. Unity's Instantiate instead copies serialized
                // collections, remaps references within the hierarchy to the clone and also copies
                // private fields marked SerializeField.
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public))
                    if (!f.IsInitOnly)
                        f.SetValue(copy, f.GetValue(c));
                go.Attach(copy);
                Added(copy);
            }

            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform);
            return go;
        }
    }
}
