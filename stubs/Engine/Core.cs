// Stand-in for the engine (Unity): objects, components, lifecycle, coroutines, scenes and the
// player loop, with the semantics the app's scripts rely on. No rendering, no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Gives the name alone, unlike Unity, whose ToString adds the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        /// <summary>Takes effect at the end of the frame, as in the engine.</summary>
        public static void Destroy(Object obj, float t = 0) => Engine.destroyQueue.Add(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        /// <summary>Copies the hierarchy with its components; references inside it point to the copy.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var copy = Cloner.Clone(source, parent);
            if (original is GameObject) return copy as T;
            return copy.GetComponent(original.GetType()) as T;
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] public readonly Transform transform;
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool keptOnLoad;
        [NonSerialized] private bool active = true;
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, where setting a tag that is not
        /// defined throws.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { owner = this };
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            bool after = activeInHierarchy;
            if (before && !after) Engine.Deactivate(this);
            if (!before && after) Engine.Activate(this);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            Serialization.FillDefaults(c);
            components.Add(c);
            if (!Engine.building && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) =>
            Engine.AllObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public override string name { get => owner.name; set => owner.name = value; }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Transform parent => parentTransform;
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            if (parentTransform != null) parentTransform.children.RemoveAll(t => ReferenceEquals(t, this));
            else Engine.roots.RemoveAll(g => ReferenceEquals(g, gameObject));
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else Engine.roots.Add(gameObject);
        }

        public void SetAsFirstSibling()
        {
            var list = parentTransform != null ? parentTransform.children : null;
            // A root object keeps its place here, unlike Unity, which moves it first among the
            // scene's roots.
            if (list == null) return;
            list.RemoveAll(t => ReferenceEquals(t, this));
            list.Insert(0, this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        internal float resumeAt;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, live;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Resume(c);
            return c;
        }

        /// <summary>Stops only the routine started with this same enumerator object.</summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Engine.coroutines.Where(c => c.owner == this && ReferenceEquals(c.routine, routine))) c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Engine.coroutines.Where(c => c.owner == this)) c.done = true;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always done here, so a coroutine that yields one resumes on the next frame; in Unity
        /// isDone turns true only when the operation finishes.
        /// </summary>
        public virtual bool isDone => true;
    }

    /// <summary>The engine's part that the host (the example or a test) drives: build list, frames, input.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool building;
        internal static int frame;
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static int pendingScene = -1;
        internal static Scene activeScene;

        public static bool QuitRequested { get; set; }
        public static float FrameStep = 0.02f;
        public static IReadOnlyList<GameObject> Roots => roots;

        /// <summary>Destroys everything and sets the build list; a test or the example calls it once per start.</summary>
        public static void Reset(params (string name, Action build)[] buildList)
        {
            foreach (var go in AllObjects().ToList()) MarkDestroyed(go);
            roots.Clear(); destroyQueue.Clear(); coroutines.Clear(); keysDown.Clear();
            scenes.Clear(); scenes.AddRange(buildList);
            pendingScene = -1; QuitRequested = false; frame = 0; Time.time = 0;
            SceneManager.ClearListeners();
            PlayerPrefs.Reload();
        }

        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);
        internal static void RequestLoad(int index) { if (index >= 0 && index < scenes.Count) pendingScene = index; }

        /// <summary>Loads a scene now (the host's first scene); script calls wait for the end of the frame.</summary>
        public static void LoadNow(int index)
        {
            foreach (var go in roots.Where(r => !r.keptOnLoad).ToList()) DestroyNow(go);
            activeScene = new Scene { name = scenes[index].name, buildIndex = index };
            var before = new HashSet<GameObject>(roots);
            building = true;
            try { scenes[index].build(); } finally { building = false; }
            foreach (var go in roots.Where(r => !before.Contains(r)).ToList())
                if (go.activeInHierarchy) Activate(go);
            SceneManager.RaiseLoaded(activeScene);
        }

        public static void PressKey(KeyCode key) => keysDown.Add(key);

        static readonly HashSet<Networking.UnityWebRequestAsyncOperation> noticed = new HashSet<Networking.UnityWebRequestAsyncOperation>();

        /// <summary>Runs frames until no web request is in flight and no routine waits a second or less.</summary>
        public static void Settle(int maxFrames = 20000)
        {
            for (int quiet = 0, n = 0; quiet < 3 && n < maxFrames && !QuitRequested; n++)
            {
                // A request counts until one frame has run after its answer came (its routine may not
                // have read it yet); one whose routine ended is then no longer waited for.
                noticed.IntersectWith(Networking.UnityWebRequest.inFlight);
                var open = Networking.UnityWebRequest.inFlight.Where(o => !noticed.Contains(o)).ToArray();
                var pending = open.Where(o => !o.task.IsCompleted).Select(o => (System.Threading.Tasks.Task)o.task).ToArray();
                if (pending.Length > 0) System.Threading.Tasks.Task.WaitAny(pending, 10000);
                foreach (var o in open) if (o.task.IsCompleted) noticed.Add(o);
                bool waiting = open.Length > 0 || coroutines.Any(c => !c.done && c.routine.Current is WaitForSeconds && c.resumeAt - Time.time <= 1f);
                quiet = waiting ? 0 : quiet + 1;
                Step();
            }
        }

        /// <summary>Runs frames for this many seconds of game time.</summary>
        public static void Wait(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += FrameStep) Step();
        }

        /// <summary>One frame: Start, Update, coroutines, then end-of-frame destroys and scene load.</summary>
        public static void Step()
        {
            frame++;
            // Each frame advances game time by the fixed FrameStep, unlike Unity, where deltaTime
            // is the measured frame time.
            Time.deltaTime = FrameStep;
            Time.time += FrameStep;
            foreach (var b in Behaviours().Where(b => !b.started).ToList())
                if (b.awoken && b.isActiveAndEnabled && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (var b in Behaviours().Where(b => b.started).ToList())
                if (b.isActiveAndEnabled) Call(b, "Update");
            keysDown.Clear();
            foreach (var c in coroutines.ToList())
                if (!c.done && c.frame < frame && Ready(c)) Resume(c);
            coroutines.RemoveAll(c => c.done);
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            if (pendingScene >= 0) { var s = pendingScene; pendingScene = -1; LoadNow(s); }
        }

        static bool Ready(Coroutine routine)
        {
            switch (routine.routine.Current)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= routine.resumeAt - 1e-4f;
                case WaitUntil u: return u.predicate();
                case AsyncOperation op: return op.isDone;
                // Any other yielded value, a Coroutine or a nested IEnumerator included, waits one
                // frame only; Unity waits for a yielded Coroutine to finish and runs a nested
                // IEnumerator to its end.
                default: return true;
            }
        }

        internal static void Resume(Coroutine c)
        {
            if (c.done) return;
            // A disabled behaviour ends its coroutines here, unlike Unity, where only deactivating
            // the object or destroying the behaviour stops them.
            if (!c.owner.isActiveAndEnabled) { c.done = true; return; }
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.done = true;
                return;
            }
            c.frame = frame;
            if (c.routine.Current is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            foreach (var r in roots.ToList())
                foreach (var g in Subtree(r)) yield return g;
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var g in Subtree(child.gameObject)) yield return g;
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>());

        internal static void Wake(Component c)
        {
            if (c is MonoBehaviour m)
            {
                if (!m.awoken) { m.awoken = true; Call(m, "Awake"); }
                if (!m.live && m.enabled && m.gameObject.activeInHierarchy && !m.destroyed) { m.live = true; Call(m, "OnEnable"); }
            }
        }

        internal static void Activate(GameObject go)
        {
            if (building) return;
            foreach (var g in Subtree(go).ToList())
                foreach (var c in g.components.ToList()) if (g.activeInHierarchy) Wake(c);
        }

        internal static void Deactivate(GameObject go)
        {
            if (building) return;
            foreach (var m in go.components.OfType<MonoBehaviour>().ToList())
            {
                foreach (var c in coroutines.Where(c => c.owner == m)) c.done = true;
                if (m.live) { m.live = false; Call(m, "OnDisable"); }
            }
            foreach (var child in go.transform.children.ToList())
                Deactivate(child.gameObject); // also one a parent's OnDisable has just hidden
        }

        /// <summary>
        /// No OnDestroy is called, unlike Unity; a destroyed component only gets its flag and stays
        /// in its object's list, so GetComponent still returns it, as an object that compares equal
        /// to null.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                MarkDestroyed(go);
                go.transform.SetParent(null);
                roots.RemoveAll(g => ReferenceEquals(g, go));
            }
            else o.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (var g in Subtree(go))
            {
                g.destroyed = true;
                foreach (var c in g.components)
                {
                    c.destroyed = true;
                    foreach (var r in coroutines.Where(r => r.owner == c)) r.done = true;
                }
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Call(MonoBehaviour m, string method)
        {
            var key = (m.GetType(), method);
            if (!methods.TryGetValue(key, out var info))
            {
                for (var t = m.GetType(); t != null && info == null; t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = info;
            }
            if (info == null) return;
            // The method's return value is dropped, so a Start written as an IEnumerator never
            // runs its body, unlike Unity, which runs it as a coroutine.
            try { info.Invoke(m, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }
}
