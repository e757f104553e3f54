// Stand-in for Unity's core: Object, GameObject, Component, Transform, MonoBehaviour, coroutines, and the Host that runs the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        // Fields marked [NonSerialized] are engine bookkeeping and are not copied by Instantiate.
        [NonSerialized] internal int generation = Host.generation;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // Destroyed, or left over from before the last fresh start.
        internal bool Alive
        {
            get { return !destroyed && generation == Host.generation; }
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || !o.Alive;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && (object)o == null)
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // Deep copy of the hierarchy; references inside it point at the copies; UnityEvents start empty.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            // Only a GameObject is copied in this stub. A component passed here leaves source null
            // and the clone step fails, while Unity copies that component's whole game object and
            // returns the matching component of the copy.
            GameObject source = original as GameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            Host.RunQuietly(() =>
            {
                GameObject clone = Host.Clone(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component)
                    {
                        Host.CopyFields((Component)pair.Key, (Component)pair.Value, map);
                    }
                }
                clone.name = source.name + "(Clone)";
                clone.transform.SetParentRaw(parent);
            }, false);
            return (T)map[original];
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                // Only a GameObject can be destroyed here, because DestroyNow treats every queued
                // object as one, so a queued component fails at the end of the frame. Unity
                // instead removes just that component from its object.
                Host.destroyQueue.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // In this stub, a component passed here is ignored. Unity applies the call to the
            // component's game object.
            GameObject go = target as GameObject;
            if (go != null)
            {
                go.keepOnLoad = true;
            }
        }

        // Active objects only, in creation order.
        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            // Only components are searched, so asking for GameObject finds nothing in this stub.
            // Unity returns the active game objects for that type.
            foreach (Component c in Host.components)
            {
                if (c.Alive && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform transformValue;
        [NonSerialized] internal bool activeSelfValue = true;
        [NonSerialized] internal bool keepOnLoad;
        // A prefab loaded by Resources: outside the scene, never sent messages.
        [NonSerialized] internal bool template;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool template)
        {
            this.name = name;
            this.template = template;
            if (!template)
            {
                Host.objects.Add(this);
            }
            Attach(new Transform());
        }

        public Transform transform
        {
            get { return transformValue; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (template || !activeSelfValue)
                {
                    return false;
                }
                Transform parent = transformValue.parentValue;
                return (object)parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            activeSelfValue = value;
            Host.HierarchyChanged(this);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transformValue is RectTransform))
                {
                    UseRectTransform();
                }
                return transformValue;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObjectValue = this;
            components.Add(c);
            if (c is Transform)
            {
                transformValue = (Transform)c;
            }
            if (template)
            {
                return;
            }
            Host.components.Add(c);
            if (c is Behaviour)
            {
                if (Host.quiet > 0)
                {
                    Host.fresh.Add((Behaviour)c);
                }
                else
                {
                    Host.Refresh((Behaviour)c);
                }
            }
        }

        // Adding a RectTransform replaces the plain Transform in place, keeping parent, children and values.
        void UseRectTransform()
        {
            Transform old = transformValue;
            RectTransform rt = new RectTransform();
            rt.gameObjectValue = this;
            rt.localPosition = old.localPosition;
            rt.localScale = old.localScale;
            rt.localEulerAngles = old.localEulerAngles;
            rt.parentValue = old.parentValue;
            if ((object)old.parentValue != null)
            {
                List<Transform> siblings = old.parentValue.children;
                siblings[Host.IndexOf(siblings, old)] = rt;
            }
            rt.children = old.children;
            foreach (Transform child in rt.children)
            {
                child.parentValue = rt;
            }
            components[Host.IndexOf(components, old)] = rt;
            transformValue = rt;
            if (!template)
            {
                Host.components[Host.IndexOf(Host.components, old)] = rt;
            }
            old.destroyed = true;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectValue;

        public GameObject gameObject
        {
            get { return gameObjectValue; }
        }

        public Transform transform
        {
            get { return gameObjectValue.transform; }
        }

        public override string name
        {
            get { return gameObjectValue.name; }
            set { gameObjectValue.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObjectValue.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool live;      // between OnEnable and OnDisable
        [NonSerialized] internal bool started;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (!gameObject.template && Host.quiet == 0)
                {
                    Host.Refresh(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        // Runs to the first yield at once; logs an error and runs nothing on an inactive object.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                Host.Finish(c);
            }
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentValue;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);
        public Vector3 localEulerAngles { get; set; }

        public Vector3 position
        {
            // Only the parents' positions are added. Unity also applies each parent's rotation and
            // scale, so the two agree only when no parent is rotated or scaled.
            get { return (object)parentValue == null ? localPosition : parentValue.position + localPosition; }
            set { localPosition = (object)parentValue == null ? value : value - parentValue.position; }
        }

        public Vector3 eulerAngles
        {
            // Angles are summed per axis. Unity composes rotations, which equals a plain sum only
            // for turns about a single axis.
            get { return (object)parentValue == null ? localEulerAngles : parentValue.eulerAngles + localEulerAngles; }
            set { localEulerAngles = (object)parentValue == null ? value : value - parentValue.eulerAngles; }
        }

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value); }
        }

        // As in Unity, the world position and rotation stay as they were.
        public void SetParent(Transform parent)
        {
            Vector3 worldPosition = position;
            Vector3 worldAngles = eulerAngles;
            SetParentRaw(parent);
            position = worldPosition;
            eulerAngles = worldAngles;
            Host.HierarchyChanged(gameObject);
        }

        // Keeps the local values; no messages.
        internal void SetParentRaw(Transform parent)
        {
            if ((object)parentValue != null)
            {
                parentValue.children.RemoveAll(x => ReferenceEquals(x, this));
            }
            parentValue = parent;
            if ((object)parent != null)
            {
                parent.children.Add(this);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // "a/b": child a, then its child b; inactive children too.
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if ((object)next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray())
            {
                child.SetParent(null);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        // The xy of localPosition.
        public Vector2 anchoredPosition
        {
            // Unity measures anchoredPosition from the anchor reference point. It equals the xy of
            // localPosition only when that point sits at the parent's pivot.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool finished;
        internal object wait;
        internal float resumeAt;
        internal int steppedFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public static class Host   // the host's controls; not a Unity API
    {
        public const float FrameTime = 1f / 30f;
        const float Epsilon = 1e-4f;

        internal static int generation;
        internal static int frameCount;
        internal static int quiet;          // > 0 while messages are held back (scene builders, Instantiate)
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Behaviour> fresh = new List<Behaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Func<Uri, Dictionary<string, string>, byte[]>> routes =
            new Dictionary<string, Func<Uri, Dictionary<string, string>, byte[]>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;

        // Never cleared: static stand-in state resets here.
        public static event Action Restarted;

        // Fresh start, as a new app start: every object of the last run is gone (== null, no OnDestroy).
        public static void Start(string persistentDataPath, int seed = 1)
        {
            generation++;
            frameCount = 0;
            quiet = 0;
            objects.Clear();
            components.Clear();
            fresh.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            routes.Clear();
            scenes.Clear();
            pendingScene = null;
            Time.time = 0f;
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load();
            Resources.cache.Clear();
            SetScreen(750, 1334);
            Random.InitState(seed);
            if (Restarted != null)
            {
                Restarted();
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        // A handler per URL host. form is null for a GET, else the POST fields. Null body: 404.
        public static void Route(string host, Func<Uri, Dictionary<string, string>, byte[]> handler)
        {
            routes[host] = handler;
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static IEnumerable<GameObject> Roots
        {
            get
            {
                List<GameObject> roots = new List<GameObject>();
                foreach (GameObject go in objects)
                {
                    if (go.Alive && (object)go.transform.parent == null)
                    {
                        roots.Add(go);
                    }
                }
                return roots;
            }
        }

        // One frame: clock, Start, Update, coroutines, then end of frame (destroys, scene load).
        public static void Frame()
        {
            frameCount++;
            Time.time = (float)(frameCount * (double)FrameTime);

            bool pending = true;
            while (pending)
            {
                pending = false;
                foreach (Component c in components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.live && !b.started && b.Alive)
                    {
                        b.started = true;
                        pending = true;
                        Send(b, "Start");
                    }
                }
            }

            // Only Start and Update are sent in a frame. This stub never sends LateUpdate or
            // FixedUpdate, which Unity also calls.
            foreach (Component c in components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.live && b.started && b.Alive)
                {
                    Send(b, "Update");
                }
            }

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.finished)
                {
                    continue;
                }
                if (!c.owner.Alive || !c.owner.gameObject.activeInHierarchy)
                {
                    Finish(c);
                }
                else if (c.steppedFrame != frameCount && Due(c))
                {
                    Step(c);
                }
            }

            while (destroyQueue.Count > 0)
            {
                Object[] queued = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queued)
                {
                    DestroyNow(o);
                }
            }

            if (pendingScene != null)
            {
                LoadScene();
            }
        }

        // Frames until that much game time has passed.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        // The app goes to the background (true) or comes back (false).
        public static void Pause(bool paused)
        {
            foreach (Component c in components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.live && b.Alive)
                {
                    Send(b, "OnApplicationPause", paused);
                }
            }
        }

        // By reference: a destroyed object equals null, so List.IndexOf could find the wrong one.
        internal static int IndexOf<T>(List<T> list, T item) where T : class
        {
            return list.FindIndex(x => ReferenceEquals(x, item));
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        static void LoadScene()
        {
            string name = pendingScene;
            pendingScene = null;
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered");
                return;
            }
            foreach (GameObject root in Roots)
            {
                if (!root.keepOnLoad)
                {
                    DestroyNow(root);
                }
            }
            RunQuietly(build, true);
        }

        // Runs action with messages held back, then gives every component it added Awake/OnEnable, in order.
        internal static void RunQuietly(Action action, bool refreshAll)
        {
            quiet++;
            try
            {
                action();
            }
            finally
            {
                quiet--;
            }
            if (quiet > 0)
            {
                return;
            }
            Behaviour[] added = fresh.ToArray();
            fresh.Clear();
            foreach (Behaviour b in added)
            {
                Refresh(b);
            }
            if (refreshAll)
            {
                foreach (Component c in components.ToArray())
                {
                    if (c is Behaviour)
                    {
                        Refresh((Behaviour)c);
                    }
                }
            }
        }

        // Brings a behaviour's messages in line with its state: Awake once active, OnEnable/OnDisable.
        internal static void Refresh(Behaviour b)
        {
            if (!b.Alive || b.gameObject.template)
            {
                return;
            }
            if (!b.awoken && b.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool live = b.Alive && b.enabled && b.gameObject.activeInHierarchy;
            if (live && !b.live)
            {
                b.live = true;
                Send(b, "OnEnable");
            }
            else if (!live && b.live)
            {
                b.live = false;
                Send(b, "OnDisable");
            }
        }

        internal static void HierarchyChanged(GameObject go)
        {
            if (go.template || quiet > 0)
            {
                return;
            }
            if (!go.activeInHierarchy)
            {
                foreach (GameObject g in Subtree(go))
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour)
                        {
                            ((MonoBehaviour)c).StopAllCoroutines();
                        }
                    }
                }
            }
            RefreshTree(go);
        }

        static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour)
                {
                    Refresh((Behaviour)c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshTree(child.gameObject);
            }
        }

        static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            list.Add(go);
            for (int i = 0; i < list.Count; i++)
            {
                foreach (Transform child in list[i].transform.children)
                {
                    list.Add(child.gameObject);
                }
            }
            return list;
        }

        static void DestroyNow(Object o)
        {
            if (!o.Alive)
            {
                return;
            }
            GameObject go = o as GameObject;
            List<GameObject> tree = Subtree(go);
            List<Component> all = new List<Component>();
            foreach (GameObject g in tree)
            {
                all.AddRange(g.components);
            }
            Retire(all);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
            }
            objects.RemoveAll(x => x.destroyed);
            go.transform.SetParentRaw(null);
        }

        // OnDisable, then OnDestroy, then gone.
        static void Retire(List<Component> list)
        {
            foreach (Component c in list)
            {
                if (c is MonoBehaviour)
                {
                    ((MonoBehaviour)c).StopAllCoroutines();
                }
                Behaviour b = c as Behaviour;
                if (b != null && b.live)
                {
                    b.live = false;
                    Send(b, "OnDisable");
                }
            }
            foreach (Component c in list)
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.awoken && !c.gameObject.template)
                {
                    Send(b, "OnDestroy");
                }
            }
            foreach (Component c in list)
            {
                c.destroyed = true;
            }
            components.RemoveAll(x => x.destroyed);
        }

        // A copy of the hierarchy (components made, fields not yet copied), recorded in map.
        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    map[c] = copy.AddComponent(c.GetType());
                }
                else
                {
                    Component added = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(added);
                    map[c] = added;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, map).transform.SetParentRaw(copy.transform);
            }
            return copy;
        }

        // Public fields, and the stand-in's own non-bookkeeping fields; references into the copied
        // hierarchy are remapped, and events start empty.
        internal static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = source.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    // Private fields of game scripts are skipped here even when marked
                    // SerializeField, while Unity copies them. Persistent listeners of a
                    // UnityEvent, which Unity keeps in the copy, are lost too.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(f.IsPublic || t.Assembly == typeof(Object).Assembly))
                    {
                        continue;
                    }
                    object value = f.GetValue(source);
                    Object mapped;
                    if (value is Object && map.TryGetValue((Object)value, out mapped))
                    {
                        value = mapped;
                    }
                    else if (value is Events.UnityEvent)
                    {
                        value = Activator.CreateInstance(value.GetType());
                    }
                    f.SetValue(target, value);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.Alive || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            owner.coroutines.Add(c);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.steppedFrame = frameCount;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                more = false;
            }
            if (c.finished)
            {
                return;
            }
            if (!more)
            {
                Finish(c);
                return;
            }
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds)
            {
                c.resumeAt = Time.time + ((WaitForSeconds)c.wait).seconds;
            }
        }

        static bool Due(Coroutine c)
        {
            if (c.wait is WaitForSeconds)
            {
                return Time.time + Epsilon >= c.resumeAt;
            }
            if (c.wait is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)c.wait).keepWaiting;
            }
            // Any other yielded value resumes on the next frame, and that includes a Coroutine.
            // Unity waits for a yielded coroutine to finish first.
            return true;
        }

        internal static void Finish(Coroutine c)
        {
            c.finished = true;
            coroutines.Remove(c);
            c.owner.coroutines.Remove(c);
        }

        // Messages are found by name on the class or its bases, private ones too. Exceptions are
        // logged, as Unity does, and the loop goes on.
        static void Send(Behaviour b, string message, params object[] args)
        {
            MethodInfo m = FindMessage(b.GetType(), message, args.Length);
            if (m == null)
            {
                return;
            }
            try
            {
                // The return value is dropped, so a Start declared as IEnumerator never runs its
                // body here. Unity runs such a Start as a coroutine.
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
            }
        }

        static MethodInfo FindMessage(Type type, string message, int argCount)
        {
            (Type, string) key = (type, message);
            MethodInfo found;
            if (messages.TryGetValue(key, out found))
            {
                return found;
            }
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == message && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            messages[key] = found;
            return found;
        }
    }
}
