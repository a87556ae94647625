// Stand-in for the Unity engine (UnityEngine): the objects, components, maths and frame loop that the
// scripts call, with no renderer, physics engine or audio device behind them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null and tests false, as in Unity.
        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Destruction happens at once here, and the object reads as null immediately; Unity waits
        /// until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                GameObject.all.Remove(gameObject);
                foreach (Transform child in gameObject.transform.children.ToArray())
                    Destroy(child.gameObject);
                foreach (Component component in gameObject.components.ToArray())
                    Destroy(component);
            }
            else if (obj is Component component)
            {
                Frames.Call(component, "OnDestroy");
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        public static Object FindObjectOfType(Type type) =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        private bool activeSelf = true;
        public int layer;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// This only flips the flag and sends no OnEnable or OnDisable, as Unity would.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>())
            {
                if (!components.Exists(require.m_Type0.IsInstanceOfType))
                    AddComponent(require.m_Type0);
            }
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            // While the scene is being built Awake waits for the first frame; at run time it comes at once.
            if (Frames.running && activeInHierarchy)
                Frames.Awake(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);

        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                MethodInfo method = behaviour.GetType().GetMethod(methodName, Frames.Flags);
                if (method != null)
                {
                    received = true;
                    Frames.Invoke(behaviour, method, method.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so changing it calls no OnEnable or OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Frames.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => Frames.coroutines.Remove(routine);

        public void Invoke(string methodName, float time) => Frames.invokes.Add((this, methodName, Time.now + time));
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame = -1;
        internal float due;

        // One step a frame at most; null waits a frame, WaitForSeconds that long; an inactive object stops it.
        internal void Step()
        {
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Frames.coroutines.Remove(this);
            }
            else if (Frames.coroutines.Contains(this) && frame != Frames.count && Time.time >= due)
            {
                frame = Frames.count;
                if (!routine.MoveNext())
                    Frames.coroutines.Remove(this);
                else
                    due = routine.Current is WaitForSeconds wait ? Time.now + wait.m_Seconds : 0f;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>
    /// The frame loop of this stand-in, no Unity API: Awake for new components of active objects,
    /// Start, Update, due Invoke calls and coroutines, then LateUpdate. Time is real time.
    /// </summary>
    public static class Frames
    {
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour behaviour, string methodName, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static int count;
        internal static bool running;

        public static void Run()
        {
            running = true;
            count++;
            Time.Tick();
            foreach (MonoBehaviour behaviour in Live())
                Awake(behaviour);
            foreach (MonoBehaviour behaviour in Live().Where(b => b.enabled && !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Live().Where(b => b.enabled && b.started))
                Call(behaviour, "Update");
            foreach (var invoke in invokes.FindAll(i => i.time <= Time.time))
            {
                invokes.Remove(invoke);
                Call(invoke.behaviour, invoke.methodName);
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
                coroutine.Step();
            foreach (MonoBehaviour behaviour in Live().Where(b => b.enabled && b.started))
                Call(behaviour, "LateUpdate");
            running = false;
        }

        public static void RunFor(float seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < seconds)
            {
                Run();
                Thread.Sleep(15);
            }
        }

        // Destroys every object, as loading a new scene does.
        public static void Unload()
        {
            foreach (GameObject gameObject in GameObject.all.ToArray())
                Object.Destroy(gameObject);
        }

        static List<MonoBehaviour> Live() =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static void Awake(Component component)
        {
            if (component is MonoBehaviour behaviour && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
        }

        internal static void Call(Component component, string methodName)
        {
            MethodInfo method = component.GetType().GetMethod(methodName, Flags, null, Type.EmptyTypes, null);
            if (component && method != null)
                Invoke(component, method, null);
        }

        // As in Unity, an exception in a script is logged and the frame goes on.
        internal static void Invoke(Component component, MethodInfo method, object[] args)
        {
            try
            {
                method.Invoke(component, args);
            }
            catch (TargetInvocationException e)
            {
                // The error is logged as LogType.Error with no stack trace, where Unity reports an
                // uncaught script exception as LogType.Exception.
                Debug.LogError(e.InnerException);
            }
        }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }

        // Real time now, for waits that start between two frames.
        internal static float now => (float)clock.Elapsed.TotalSeconds;

        /// <summary>
        /// Unscaled real time is used, not clamped by maximumDeltaTime or scaled by timeScale as in
        /// Unity; the first deltaTime counts from the clock's start.
        /// </summary>
        internal static void Tick()
        {
            deltaTime = now - time;
            time = now;
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get => m_Parent;
            // Setting the parent keeps localPosition, so the world position moves; Unity's parent
            // setter keeps the world position instead.
            set
            {
                m_Parent?.children.Remove(this);
                m_Parent = value;
                value?.children.Add(this);
            }
        }

        /// <summary>
        /// Only local positions are summed here, and parent rotation and scale are ignored;
        /// rotation is also never combined with the parents', unlike Unity.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 forward
        {
            get => rotation * new Vector3(0f, 0f, 1f);
            set => rotation = Quaternion.LookRotation(value);
        }

        /// <summary>
        /// This matches only a direct child by exact name; Unity's Find also accepts a path such as
        /// "a/b".
        /// </summary>
        public Transform FindChild(string name) => children.Find(child => child.gameObject.name == name);

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class RectTransform : Transform
    {
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float this[int index] => index == 0 ? x : index == 1 ? y : z;

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        /// <summary>
        /// Only an exact zero vector skips normalising here; Unity returns the zero vector for any
        /// magnitude below 1e-5.
        /// </summary>
        public Vector3 normalized => magnitude > 0f ? this * (1f / magnitude) : this;

        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
        public static Vector3 operator -(Vector3 a) => a * -1f;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        // Yaw about y, then pitch about x; no roll.
        public static Quaternion LookRotation(Vector3 forward)
        {
            forward = forward.normalized;
            float yaw = MathF.Atan2(forward.x, forward.z) / 2f, pitch = -MathF.Asin(forward.y) / 2f;
            float sy = MathF.Sin(yaw), cy = MathF.Cos(yaw), sp = MathF.Sin(pitch), cp = MathF.Cos(pitch);
            return new Quaternion(cy * sp, sy * cp, -sy * sp, cy * cp);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            Vector3 axis = new Vector3(rotation.x, rotation.y, rotation.z);
            Vector3 twice = Vector3.Cross(axis, point) * 2f;
            return point + twice * rotation.w + Vector3.Cross(axis, twice);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black => new Color(0f, 0f, 0f, 1f);
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Transform transform;
    }

    public class BoxCollider : Component
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);
    }

    public static class Physics
    {
        // The nearest BoxCollider of an active object, each an axis-aligned box at its object's position.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (GameObject gameObject in GameObject.all.Where(g => g.activeInHierarchy))
            {
                BoxCollider box = gameObject.GetComponent<BoxCollider>();
                if (box == null)
                    continue;
                Vector3 center = gameObject.transform.position;
                float near = 0f, far = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float low = center[i] - box.size[i] / 2f - ray.origin[i], high = center[i] + box.size[i] / 2f - ray.origin[i];
                    if (ray.direction[i] == 0f)
                    {
                        if (low > 0f || high < 0f)
                            far = -1f;
                        continue;
                    }
                    near = Math.Max(near, Math.Min(low / ray.direction[i], high / ray.direction[i]));
                    far = Math.Min(far, Math.Max(low / ray.direction[i], high / ray.direction[i]));
                }
                // A ray that starts inside a box hits it at distance 0, and layers are ignored;
                // Unity skips colliders that contain the origin and, by default, the Ignore
                // Raycast layer.
                if (near <= far && near < hitInfo.distance)
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, distance = near, transform = gameObject.transform };
            }
            return hitInfo.transform != null;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        private Material m_Material;

        // Each renderer gets its own copy of the material the first time it is read.
        public Material material => m_Material ?? (m_Material = new Material { name = gameObject.name });
    }

    public class Material : Object
    {
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2
    }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor;
        public int cullingMask = -1;
    }

    public class Canvas : Behaviour
    {
    }

    public struct LayerMask
    {
        /// <summary>
        /// Only Unity's built-in layer names are known; a layer defined by a project gives -1 here.
        /// </summary>
        public static int NameToLayer(string layerName) =>
            layerName switch { "Default" => 0, "TransparentFX" => 1, "Ignore Raycast" => 2, "Water" => 4, "UI" => 5, _ => -1 };
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        private float m_PlayTime = float.NegativeInfinity;

        /// <summary>
        /// This only times the clip's length from the last Play, whatever enabled or the object's
        /// activity say; in Unity, disabling the source stops it.
        /// </summary>
        public bool isPlaying => clip != null && Time.now < m_PlayTime + clip.length;

        public void Play() => m_PlayTime = Time.now;
    }

    public class Animator : Behaviour
    {
        // Not a Unity member: the state last played, for the host to read.
        public string state { get; private set; }

        public void Play(string stateName) => state = stateName;
    }

    public static class Resources
    {
        // A file of that name, any extension, under Resources/ in the program's folder.
        public static T Load<T>(string path) where T : Object, new()
        {
            // Files are looked up under Resources beside the program, and the result is an empty
            // object carrying only the name; Unity loads the asset itself from the project's
            // Resources folders.
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            bool found = Directory.Exists(folder) && Directory.GetFiles(folder, Path.GetFileName(path) + ".*").Length > 0;
            return found ? new T { name = Path.GetFileName(path) } : null;
        }
    }

    public enum LogType
    {
        Error = 0,
        Log = 3
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);

        public static void LogError(object message) => Write(message, LogType.Error);

        static void Write(object message, LogType type)
        {
            string condition = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine(condition);
            Application.Raise(condition, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath =>
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "InCallScene")).FullName;

        /// <summary>
        /// Listeners always get an empty stack trace here, where Unity supplies one.
        /// </summary>
        internal static void Raise(string condition, LogType type) => logMessageReceived?.Invoke(condition, string.Empty, type);
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Font font;
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1f;
        public Color color = new Color(1f, 1f, 1f, 1f);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private UnityAction<T0> m_Calls;

        public void AddListener(UnityAction<T0> call) => m_Calls += call;

        public void Invoke(T0 arg0) => m_Calls?.Invoke(arg0);
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerClick = 4
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : Events.UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback;
        }

        public List<Entry> triggers = new List<Entry>();

        public void OnPointerEnter(BaseEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);

        public void OnPointerExit(BaseEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);

        public void OnPointerClick(BaseEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == id)
                    entry.callback.Invoke(eventData);
            }
        }
    }
}
