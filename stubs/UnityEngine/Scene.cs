// Stand-in for the Unity engine: the scene, the MonoBehaviour lifecycle and the frame loop that
// runs src/'s scripts, written from src/'s calls. Not Unity's code. "Host side" marks what a host
// (the example, the tests) uses to build a scene and drive it in Unity's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        /// <summary>
        /// A destroyed object equals null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null ? b.destroyed : b is null && a.destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        /// <summary>
        /// Clones the object's GameObject with its children and components; references inside the
        /// copied hierarchy point to the copies, lists are copied.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject clone = source.Clone(null, map);
            clone.name = source.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            // Every instance field from the concrete type down to MonoBehaviour or Component is
            // copied, private unserialized ones included, whereas Unity's Instantiate copies only
            // serialized fields; an array also stays shared with the original here, where Unity
            // gives the clone its own copy.
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        field.SetValue(pair.Value, Copy(field.GetValue(pair.Key), map));
            clone.Wake();
            return (T)map[original];
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object copy))
                return copy;
            if (!(value is IList list) || !value.GetType().IsGenericType)
                return value;
            var copies = (IList)Activator.CreateInstance(value.GetType());
            foreach (var item in list)
                copies.Add(Copy(item, map));
            return copies;
        }

        /// <summary>
        /// At the end of the frame, or t seconds from now.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f) => Host.destroys.Add((obj, Time.time + t));

        /// <summary>
        /// sortMode is ignored and results follow the scene list's order, while Unity sorts by
        /// instance ID when FindObjectsSortMode.InstanceID is passed.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object =>
            GameObject.scene.Where(g => findObjectsInactive == FindObjectsInactive.Include || g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public enum FindObjectsInactive { Exclude, Include }
    public enum FindObjectsSortMode { None, InstanceID }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public string tag = "Untagged";
        public int layer;

        /// <summary>
        /// Host side: a new active object at the origin.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            scene.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Deactivating sends OnDisable; activating sends OnEnable and wakes the behaviours not yet
        /// awake.
        /// </summary>
        public void SetActive(bool value)
        {
            var wasActive = Tree().Where(g => g.activeInHierarchy).ToList();
            active = value;
            foreach (var g in Tree().Where(g => wasActive.Contains(g) != g.activeInHierarchy))
                g.Send(g.activeInHierarchy ? "OnEnable" : "OnDisable");
            Wake();
        }

        /// <summary>
        /// Adds first what the type's RequireComponent names.
        /// </summary>
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(required.requiredComponent.IsInstanceOfType))
                    AddComponent(required.requiredComponent);
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            Wake();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        /// <summary>
        /// A tag that no active object carries gives null here whether or not it is defined; Unity
        /// throws when the tag is not defined in the project.
        /// </summary>
        public static GameObject FindWithTag(string tag) => scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

        internal IEnumerable<MonoBehaviour> Behaviours() => components.OfType<MonoBehaviour>().Where(b => b.awake);

        internal void Send(string message)
        {
            foreach (var b in Behaviours().ToList())
                b.Send(message);
        }

        internal void Wake()
        {
            foreach (var b in Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                if (!b.awake)
                {
                    b.awake = true;
                    b.Send("Awake");
                    b.Send("OnEnable");
                }
        }

        internal GameObject Clone(Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(name) { tag = tag, layer = layer, active = active };
            map[this] = clone;
            map[transform] = clone.transform;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            clone.transform.localScale = transform.localScale;
            clone.transform.Attach(parent);
            foreach (var c in components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in transform.children)
                child.gameObject.Clone(clone.transform, map);
            return clone;
        }

        /// <summary>
        /// Removes the object, its children and components from the scene, with OnDisable.
        /// </summary>
        internal void Remove()
        {
            foreach (var g in Tree().ToList())
            {
                if (g.activeInHierarchy)
                    g.Send("OnDisable");
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                scene.Remove(g);
            }
            transform.Attach(null);
        }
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

        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        /// <summary>
        /// Inactive parents are searched here too; Unity's GetComponentInParent without
        /// includeInactive skips inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T found)
                    return found;
            return default;
        }
    }

    /// <summary>
    /// Messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnApplicationQuit and
    /// Invoke's) are found by name, public or private; a Start that returns IEnumerator runs as a
    /// coroutine.
    /// </summary>
    public class MonoBehaviour : Component
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool awake, started;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.invokes.Add(new Host.Call { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });

        /// <summary>
        /// Runs the routine to its first yield at once.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Host.Resume(this, routine);

        internal void Send(string message)
        {
            if (!methods.TryGetValue((GetType(), message), out MethodInfo method))
            {
                for (Type t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(GetType(), message)] = method;
            }
            if (method?.Invoke(this, null) is IEnumerator routine)
                StartCoroutine(routine);
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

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

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, position);
            return parent == null ? p : parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(localRotation) * ((parent == null ? position : parent.InverseTransformPoint(position)) - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

        /// <summary>
        /// Keeps the world position and rotation.
        /// </summary>
        public void SetParent(Transform p)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Attach(p);
            position = worldPosition;
            rotation = worldRotation;
        }

        internal void Attach(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    /// <summary>
    /// Host side: runs the frames, quits and clears the scene.
    /// </summary>
    public static class Host
    {
        internal class Call
        {
            public MonoBehaviour owner;
            public string method;
            public IEnumerator routine;
            public float due, rate;
            public int frame;
        }

        internal static readonly List<Call> invokes = new List<Call>(), routines = new List<Call>();
        internal static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
        static int frame;

        /// <summary>
        /// True once the player quit (Application.Quit).
        /// </summary>
        public static bool quit { get; private set; }

        static List<MonoBehaviour> Live() => GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.Behaviours()).ToList();

        static void Broadcast(string message, IEnumerable<MonoBehaviour> behaviours)
        {
            foreach (var b in behaviours.ToList())
                if (b && b.gameObject.activeInHierarchy)
                    b.Send(message);
        }

        /// <summary>
        /// One frame of deltaTime unscaled seconds: pending Starts, physics, Update, due Invokes
        /// and coroutines, LateUpdate, then due Destroys.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var b in Live().Where(b => !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            foreach (var body in Object.FindObjectsByType<Rigidbody>(FindObjectsInactive.Exclude, FindObjectsSortMode.None))
                body.Step();
            var started = Live().Where(b => b.started).ToList();
            Broadcast("Update", started);
            foreach (var call in invokes.ToList())
            {
                if (!call.owner)
                    invokes.Remove(call);
                else if (Time.time >= call.due)
                {
                    if (call.rate > 0f)
                        call.due += call.rate;
                    else
                        invokes.Remove(call);
                    call.owner.Send(call.method);
                }
            }
            foreach (var call in routines.ToList())
                if (!call.owner || call.frame < frame && Time.time >= call.due)
                {
                    routines.Remove(call);
                    if (call.owner)
                        Resume(call.owner, call.routine);
                }
            Broadcast("LateUpdate", started);
            foreach (var d in destroys.Where(d => Time.time >= d.due).ToList())
            {
                destroys.Remove(d);
                if (d.target is GameObject g && g)
                    g.Remove();
                else if (d.target is Component c && c)
                {
                    if (c is MonoBehaviour b && b.awake && c.gameObject.activeInHierarchy)
                        b.Send("OnDisable");
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            Input.EndFrame();
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add(new Call { owner = owner, routine = routine, frame = frame, due = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0f) });
        }

        /// <summary>
        /// What Application.Quit does: OnApplicationQuit to every behaviour, then quit is set.
        /// </summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit", Live());
            quit = true;
        }

        /// <summary>
        /// Removes every object and resets time and input, for a new scene.
        /// </summary>
        public static void Clear()
        {
            foreach (var g in GameObject.scene.Where(g => g.transform.parent == null).ToList())
                g.Remove();
            invokes.Clear();
            routines.Clear();
            destroys.Clear();
            Time.time = 0f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Input.Reset();
            quit = false;
        }
    }

    public static class Application
    {
        public static void Quit() => Host.Quit();
    }

    public static class Debug
    {
        /// <summary>
        /// The log goes to standard error, apart from what the host prints.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

        /// <summary>
        /// The renderer is not rebuilt: debug lines draw nothing.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }

    /// <summary>
    /// Editor drawing; nothing is drawn.
    /// </summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    /// <summary>
    /// The members here are numbered 0 to 6, not with Unity's key codes, so a cast to or from int
    /// differs from Unity.
    /// </summary>
    public enum KeyCode { None, Escape, A, D, S, W, Mouse0 }

    public struct Touch
    {
        public Vector2 deltaPosition;
    }

    /// <summary>
    /// Press, Release, Scroll, mousePosition and touches are the host's device.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static float wheel;
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;

        public static bool GetKey(KeyCode key) => held.Contains(key);

        /// <summary>
        /// True only in the frame the key went down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Only "Mouse ScrollWheel" reads anything here; any other name, Horizontal included, gives
        /// 0, while Unity returns that axis's value and throws for a name not set up in its Input
        /// Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? wheel : 0f;

        public static void Press(KeyCode key)
        {
            if (held.Add(key))
                down.Add(key);
        }

        public static void Release(KeyCode key) => held.Remove(key);

        /// <summary>
        /// Turns the wheel for the next frame.
        /// </summary>
        public static void Scroll(float delta) => wheel += delta;

        internal static void EndFrame()
        {
            down.Clear();
            wheel = 0f;
        }

        internal static void Reset()
        {
            EndFrame();
            held.Clear();
            mousePosition = Vector3.zero;
            touches = new Touch[0];
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values; Unity reports the actual screen or window size.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public class ScriptableObject : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class Gradient
    {
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class RangeAttribute : PropertyAttribute
    {
        /// <summary>
        /// Both bounds are dropped; Unity's RangeAttribute keeps them in its min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class SerializeField : Attribute
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        public readonly Type requiredComponent;

        public RequireComponent(Type requiredComponent)
        {
            this.requiredComponent = requiredComponent;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        event UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}
