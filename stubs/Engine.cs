// Stand-in for the Unity engine's object model and player loop (no engine exists here): game
// objects, components, transforms, the message lifecycle, coroutines, time, touch input, logging,
// and EngineHost, the part a host program drives (scene builders, frames, touches).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original) => EngineHost.Clone(original, null);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            EngineHost.Clone(original, go => { go.transform.position = position; go.transform.rotation = rotation; });
        /// <summary>
        /// With no delay the object is destroyed at once and OnDestroy is never sent, unlike Unity,
        /// which destroys at the end of the current frame and calls OnDestroy.
        /// </summary>
        public static void Destroy(GameObject obj, float t = 0f)
        {
            if (t <= 0f) EngineHost.Kill(obj);
            else EngineHost.Later(t, () => EngineHost.Kill(obj));
        }
        public static void DontDestroyOnLoad(GameObject obj) => obj.transform.root.gameObject.kept = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed, kept, template;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            EngineHost.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool Live => activeInHierarchy && !destroyed && !transform.root.gameObject.template;

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b) EngineHost.behaviours.Add(b);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            if (c is Behaviour b && Live) EngineHost.Wake(b);
            return c;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Checks the object itself and inactive children too; Unity by default returns only
        /// components on active objects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? transform.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            List<Behaviour> before = EngineHost.Tree(this).Where(b => b.gameObject.Live).ToList();
            activeSelf = value;
            if (value) foreach (Behaviour b in EngineHost.Tree(this).Where(b => b.gameObject.Live)) EngineHost.Wake(b);
            else foreach (Behaviour b in before) EngineHost.Sleep(b);
        }

        /// <summary>
        /// A method name no script has is ignored silently, where Unity's default SendMessage logs
        /// an error for a missing receiver.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (Behaviour b in components.OfType<MonoBehaviour>().ToList()) EngineHost.Call(b, methodName);
        }

        /// <summary>
        /// A tag that was never defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            EngineHost.objects.FirstOrDefault(o => o.tag == tag && o.Live);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awake, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            EngineHost.Step(new EngineHost.Routine { owner = this, body = routine });
            return new Coroutine();
        }
    }

    public class MonoBehaviour : Behaviour { }

    public class Coroutine { }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Position is kept relative to the parent, so a child moves with it; rotation is
    /// the object's own.</summary>
    public class Transform : Component, IEnumerable<Transform>
    {
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }
        public Transform root => parent == null ? this : parent.root;

        public Vector3 position
        {
            // Adds the parent's position only; unlike Unity, the parent's rotation and scale do
            // not move a child.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>
        /// Moves along world axes; Unity's default Translate uses the object's own rotated axes.
        /// </summary>
        public void Translate(Vector3 translation) => position = position + translation;

        /// <summary>
        /// Only the z angle is applied; Unity would also rotate by the x and y angles.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => rotation = rotation * Quaternion.Euler(0f, 0f, zAngle);

        public IEnumerator<Transform> GetEnumerator() => children.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>
        /// A fixed 0.02 s, Unity's default fixed timestep, whatever the project's setting.
        /// </summary>
        public static float fixedUnscaledDeltaTime => 0.02f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static Touch[] touches { get; internal set; } = new Touch[0];
        public static int touchCount => touches.Length;
    }

    public static class Debug
    {
        /// <summary>
        /// A null message throws here; Unity logs it as Null.
        /// </summary>
        public static void Log(object message) => EngineHost.Print(message.ToString());
    }

    public static class Application
    {
        /// <summary>
        /// Prints the link instead of opening it.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Print("open url: " + url);
        /// <summary>
        /// Sets QuitRequested and prints instead of closing the player.
        /// </summary>
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            EngineHost.Print("quit");
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    /// <summary>
    /// Not a Unity class: the engine's part for a host program. Scenes holds one builder per build
    /// index; Frame runs one frame; SetTouches gives the touches of the next frames; Template turns
    /// an object into a prefab that is in no scene and never runs.
    /// </summary>
    public static class EngineHost
    {
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        public static readonly List<string> Log = new List<string>();
        public static bool QuitRequested;
        public static int SceneIndex { get; private set; } = -1;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static int frame;
        internal static bool building;
        internal static int pendingLoad = -1;
        internal static AsyncOperation pendingAsync;
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Routine
        {
            public Behaviour owner;
            public IEnumerator body;
            public float at;
            public int frame;
        }

        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.transform.root.gameObject.template).ToList();

        public static void Print(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }

        public static void Template(GameObject prefab) => prefab.template = true;

        public static void SetTouches(params Touch[] touches) => Input.touches = touches;

        /// <summary>Clears every object, routine, touch, pref and the clock.</summary>
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            Physics2D.contacts.Clear();
            PlayerPrefs.DeleteAll();
            Log.Clear();
            Input.touches = new Touch[0];
            Time.timeScale = 1f;
            Time.time = 0f;
            frame = 0;
            pendingLoad = SceneIndex = -1;
            pendingAsync = null;
            QuitRequested = false;
            Social.Active = null;
        }

        /// <summary>Destroys all that is not kept, builds scene index, then wakes what it made.</summary>
        public static void Load(int index)
        {
            foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.kept && !o.template).ToList()) Kill(o);
            Physics2D.contacts.Clear();
            SceneIndex = index;
            int first = behaviours.Count;
            building = true;
            try { Scenes[index](); }
            finally { building = false; }
            foreach (Behaviour b in behaviours.Skip(first).ToList()) if (b.gameObject.Live) Wake(b);
        }

        public static void Frame(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (Behaviour b in behaviours.ToList())
                if (!b.started && b.enabled && b.gameObject.Live) { b.started = true; Call(b, "Start"); }
            Physics2D.Step(Time.deltaTime);
            foreach (Behaviour b in behaviours.ToList())
                if (b.started && b.enabled && b.gameObject.Live) Call(b, "Update");
            foreach (Routine r in routines.ToList())
                if (routines.Contains(r) && r.frame < frame && Time.time >= r.at) Step(r);
            if (pendingAsync != null)
            {
                pendingAsync.progress = Math.Min(0.9f, pendingAsync.progress + 0.3f);
                if (pendingAsync.allowSceneActivation && pendingAsync.progress >= 0.9f)
                {
                    pendingLoad = pendingAsync.index;
                    pendingAsync.progress = 1f;
                    pendingAsync = null;
                }
            }
            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                pendingLoad = -1;
                Load(index);
            }
        }

        /// <summary>Runs an action after that much scaled time, outside any object.</summary>
        public static void Later(float seconds, Action action)
        {
            Step(new Routine { body = Wait(seconds, action) });
        }

        private static IEnumerator Wait(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        internal static void Step(Routine r)
        {
            routines.Remove(r);
            if (!Invoke(() => r.body.MoveNext())) return;
            r.at = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
            r.frame = frame;
            routines.Add(r);
        }

        internal static IEnumerable<GameObject> Family(GameObject go) =>
            new[] { go }.Concat(go.transform.children.SelectMany(t => Family(t.gameObject)));

        internal static IEnumerable<Behaviour> Tree(GameObject go) =>
            Family(go).SelectMany(o => o.components.OfType<Behaviour>()).ToList();

        internal static void Wake(Behaviour b)
        {
            if (building) return;
            if (!b.awake) { b.awake = true; Call(b, "Awake"); }
            if (b.enabled && b.gameObject.Live) Call(b, "OnEnable");
        }

        internal static void Sleep(Behaviour b)
        {
            if (building || !b.awake) return;
            routines.RemoveAll(r => r.owner == b);
            if (b.enabled) Call(b, "OnDisable");
        }

        internal static void Kill(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Behaviour b in Tree(go).Where(b => b.gameObject.Live)) Sleep(b);
            foreach (GameObject o in Family(go).ToList()) o.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.gameObject.destroyed);
        }

        /// <summary>Copies an object with its children and its components' public fields; a field
        /// that points into the original's hierarchy points into the copy's.</summary>
        internal static GameObject Clone(GameObject original, Action<GameObject> place)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, null, map);
            // Only public fields are carried over; Unity also copies private fields marked
            // SerializeField.
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = f.GetValue(pair.Key);
                    f.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value);
                }
            place?.Invoke(copy);
            if (!building) foreach (Behaviour b in Tree(copy).Where(b => b.gameObject.Live)) Wake(b);
            return copy;
        }

        private static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, without the (Clone) suffix Unity adds.
            var copy = new GameObject(original.name) { tag = original.tag };
            if (!original.activeSelf) copy.SetActive(false);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.rotation = original.transform.rotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(clone);
                map[c] = clone;
            }
            foreach (Transform child in original.transform) Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        internal static void Call(Behaviour b, string name, params object[] args)
        {
            if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m))
                methods[(b.GetType(), name)] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && m.GetParameters().Length == args.Length) Invoke(() => m.Invoke(b, args));
        }

        /// <summary>As in Unity, a script's exception is logged and the frame goes on.</summary>
        private static bool Invoke(Func<object> call)
        {
            try { return call() is bool more && more; }
            catch (Exception e)
            {
                Print("Exception: " + (e is TargetInvocationException t ? t.InnerException : e));
                return false;
            }
        }
    }
}
