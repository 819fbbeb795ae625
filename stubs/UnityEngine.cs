// Stand-in for the Unity engine: only the parts of UnityEngine that the game's scripts call, a player
// loop that runs in simulated time (no wall clock), and a screen print that stands in for the renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal bool destroyed;

        public virtual string name { get; set; }

        internal virtual bool Dead => destroyed;

        static bool IsDead(Object o) => o is null || o.Dead;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => IsDead(a) || IsDead(b) ? IsDead(a) && IsDead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && IsDead(this);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Copies the whole hierarchy of a GameObject (or of a component's GameObject) with its
        /// components' serialized fields; references inside the copy point at the copy.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CopyTree(map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from)
                    CopyFields(from, (Component)pair.Value, map);
            }
            if (copy.activeSelf)
                copy.Walk(true);
            return (T)map[original];
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        /// <summary>
        /// Unity defers destruction to the end of the frame and calls OnDisable and OnDestroy. This
        /// stub destroys at once and calls no OnDestroy, so the object compares equal to null on
        /// the very next line.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g)
                g.Kill();
            else if (obj is Component c)
                c.gameObject.components.Remove(c);
            obj.destroyed = true;
        }

        // There is one scene and it is never unloaded, so nothing needs keeping.
        public static void DontDestroyOnLoad(Object target) { }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject g in all)
            {
                if (!g.activeInHierarchy)
                    continue;
                foreach (Component c in g.components)
                {
                    if (type.IsInstanceOfType(c))
                        return c;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            all.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Awake, then OnEnable, run at once on an active object, else at its first activation.</summary>
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy)
                c.Activate(true);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                    return found;
            }
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            // Unity's GetComponentInChildren skips inactive children by default. This stub also
            // searches inactive children, depth first, and returns the first match.
            for (int i = 0; found == null && i < transform.children.Count; i++)
                found = transform.children[i].gameObject.GetComponentInChildren<T>();
            return found;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
                Walk(value);
        }

        /// <summary>Calls the named method on every script of this object that has it.</summary>
        public void SendMessage(string methodName)
        {
            // Unity logs an error by default when no component has the method. This stub ignores a
            // missing receiver and also calls the method on disabled scripts.
            foreach (Component c in components.ToArray())
                (c as MonoBehaviour)?.Call(methodName);
        }

        // Turns this object's components and its active children on or off in the hierarchy.
        internal void Walk(bool on)
        {
            foreach (Component c in components.ToArray())
                c.Activate(on);
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                    child.gameObject.Walk(on);
            }
        }

        internal GameObject CopyTree(Dictionary<Object, Object> map)
        {
            // Unity names an instantiated copy with a "(Clone)" suffix. This stub keeps the
            // original name.
            var copy = new GameObject(name) { activeSelf = activeSelf };
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component c in components)
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.children)
                child.gameObject.CopyTree(map).transform.Attach(copy.transform);
            return copy;
        }

        internal void Kill()
        {
            if (activeInHierarchy)
                Walk(false);
            transform.Attach(null);
            Bury();
        }

        void Bury()
        {
            destroyed = true;
            all.Remove(this);
            foreach (Transform child in transform.children)
                child.gameObject.Bury();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal override bool Dead => destroyed || gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal virtual void Activate(bool on) { }
        internal virtual void Tick() { }
        internal virtual string Describe() => null;
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (gameObject.activeInHierarchy)
                    Enable(value);
            }
        }

        internal virtual void Enable(bool on) { }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;
        internal readonly List<Transform> children = new List<Transform>();
        Transform m_Parent;

        public Transform parent { get => m_Parent; set => SetParent(value); }

        // Positions are local only, so the world position is not kept either way.
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            bool was = gameObject.activeInHierarchy;
            Attach(newParent);
            if (was != gameObject.activeInHierarchy)
                gameObject.Walk(!was);
        }

        internal void Attach(Transform newParent)
        {
            m_Parent?.children.Remove(this);
            m_Parent = newParent;
            newParent?.children.Add(this);
        }

        public void Rotate(Vector3 eulers) => localEulerAngles = localEulerAngles + eulers;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal float wakeAt;
        internal int frame;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        bool awoken, started;
        readonly List<Coroutine> coroutines = new List<Coroutine>();
        readonly List<(string method, float at, int frame)> invokes = new List<(string, float, int)>();

        internal bool Call(string method)
        {
            if (!methods.TryGetValue((GetType(), method), out MethodInfo m))
            {
                for (Type t = GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                methods[(GetType(), method)] = m;
            }
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            return m != null;
        }

        internal override void Activate(bool on)
        {
            if (on && !awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (enabled)
                Enable(on);
            if (!on)
                coroutines.Clear();
        }

        internal override void Enable(bool on) => Call(on ? "OnEnable" : "OnDisable");

        internal override void Tick()
        {
            if (enabled && !started)
            {
                started = true;
                Call("Start");
            }
            if (enabled)
                Call("Update");
            foreach (var invoke in invokes.ToArray())
            {
                if (Due(invoke.at, invoke.frame) && invokes.Remove(invoke))
                    Call(invoke.method);
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (Due(c.wakeAt, c.frame) && coroutines.Contains(c))
                    Step(c);
            }
        }

        static bool Due(float at, int frame) => Time.frameCount > frame && Time.time >= at - 0.0001f;

        void Step(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                coroutines.Remove(c);
                return;
            }
            c.frame = Time.frameCount;
            // Any yielded value other than WaitForSeconds waits one frame here. In Unity, a
            // yielded Coroutine makes the caller wait until that routine finishes.
            c.wakeAt = Time.time + ((c.routine.Current as WaitForSeconds)?.seconds ?? 0f);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) => coroutines.Remove(routine);

        public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.time + time, Time.frameCount));

        public void CancelInvoke() => invokes.Clear();
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float deltaTime => PlayerLoop.FrameTime;
    }

    /// <summary>The host's side of the engine: frames in simulated time, and unloading the scene.</summary>
    public static class PlayerLoop
    {
        public const float FrameTime = 0.02f;
        internal static event Action<float> frame;

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
                Frame();
        }

        /// <summary>One frame: Start where due, Update, invokes and coroutines, then the tweens.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time = Time.frameCount * FrameTime;
            foreach (GameObject g in Object.all.ToArray())
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (g.activeInHierarchy && !g.destroyed)
                        c.Tick();
                }
            }
            frame?.Invoke(FrameTime);
        }

        public static void Clear()
        {
            foreach (GameObject g in Object.all.ToArray())
            {
                if (g.transform.parent == null)
                    Object.Destroy(g);
            }
        }
    }

    /// <summary>The renderer's stand-in: the active hierarchy, what each visible part shows, and the
    /// positions, rotations and scales that moved.</summary>
    public static class ScreenPrint
    {
        public static string Take()
        {
            var sb = new StringBuilder();
            foreach (GameObject g in Object.all)
            {
                if (g.transform.parent == null)
                    Print(g, 0, sb);
            }
            return sb.ToString();
        }

        static void Print(GameObject g, int depth, StringBuilder sb)
        {
            if (!g.activeSelf)
                return;
            Transform t = g.transform;
            sb.Append(' ', depth * 2).Append(g.name);
            if (t.localPosition != Vector3.zero)
                sb.Append(" pos ").Append(t.localPosition);
            if (t.localEulerAngles != Vector3.zero)
                sb.Append(" rot ").Append(t.localEulerAngles);
            if (t.localScale != Vector3.one)
                sb.Append(" scale ").Append(t.localScale);
            foreach (Component c in g.components)
            {
                string d = c.Describe();
                if (d != null)
                    sb.Append(" | ").Append(d);
            }
            sb.AppendLine();
            foreach (Transform child in t.children)
                Print(child.gameObject, depth + 1, sb);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + new Vector3(b.x - a.x, b.y - a.y, b.z - a.z) * Math.Clamp(t, 0f, 1f);

        public override string ToString() => FormattableString.Invariant($"({MathF.Round(x, 2) + 0f:0.##}, {MathF.Round(y, 2) + 0f:0.##}, {MathF.Round(z, 2) + 0f:0.##})");
    }

    public static class Mathf
    {
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) => rng = new System.Random(seed);

        /// <summary>
        /// System.Random.NextDouble never reaches 1, so unlike Unity's float Range, maxInclusive
        /// itself is never returned.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);

        public static int Range(int minInclusive, int maxExclusive) => maxExclusive > minInclusive ? rng.Next(minInclusive, maxExclusive) : minInclusive;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogError(object message) => Write(message, LogType.Error);

        static void Write(object message, LogType type)
        {
            Console.WriteLine("[" + type + "] " + message);
            Application.Raise(message?.ToString(), type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        internal static void Raise(string condition, LogType type) => logMessageReceived?.Invoke(condition, "", type);

        public static void Quit() => quitting?.Invoke();
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static void SetString(string key, string value) => values[key] = value;
        public static string GetString(string key) => values.TryGetValue(key, out string v) ? v : "";
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }

    /// <summary>Reads Resources/&lt;path&gt;.txt as a TextAsset and Resources/&lt;path&gt;.wav as an AudioClip
    /// from beside the running program.</summary>
    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (systemTypeInstance == typeof(TextAsset) && File.Exists(file + ".txt"))
                return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
            if (systemTypeInstance == typeof(AudioClip) && File.Exists(file + ".wav"))
                return new AudioClip { name = Path.GetFileName(path) };
            return null;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;

        internal override string Describe() => sprite == null ? null : "sprite " + sprite.name;
    }

    /// <summary>The sound device: it records what it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public readonly List<string> played = new List<string>();

        public void Play() => played.Add(clip?.name);

        internal override string Describe() => played.Count == 0 ? null : "sound " + played[played.Count - 1];
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash;
        public float length;
    }

    /// <summary>A clip of the animator as the scene gives it: a state with a condition plays while that
    /// bool is set, and the clip's end event is a method called by SendMessage.</summary>
    public class AnimatorState
    {
        public string name;
        public float length = 1f;
        public string condition;
        public string endEvent;
    }

    public class Animator : Behaviour
    {
        /// <summary>The first state is the default one.</summary>
        public AnimatorState[] states;
        AnimatorState current;
        float startTime;
        bool ended;

        /// <summary>
        /// string.GetHashCode is randomized per process on .NET Core, so these hashes differ
        /// between runs, unlike Unity's fixed hash. They only match each other within one run.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();

        void Enter(AnimatorState state)
        {
            current = state;
            startTime = Time.time;
            ended = false;
        }

        internal override void Activate(bool on)
        {
            if (on)
                Enter(states[0]);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { shortNameHash = StringToHash(current.name), length = current.length };

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            Enter(Array.Find(states, s => StringToHash(s.name) == stateNameHash));
            startTime -= normalizedTime * current.length;
        }

        public void SetBool(string name, bool value)
        {
            if (value)
                Enter(Array.Find(states, s => s.condition == name) ?? current);
            else if (current.condition == name)
                Enter(states[0]);
        }

        internal override void Tick()
        {
            if (enabled && !ended && current.endEvent != null && Time.time - startTime >= current.length - 0.0001f)
            {
                ended = true;
                gameObject.SendMessage(current.endEvent);
            }
        }

        internal override string Describe() => "animator " + current?.name;
    }

    public class ParticleSystem : Component
    {
        float duration = 5f, startLifetime = 5f, startDelay;
        int plays;

        public MainModule main => new MainModule(this);

        public void Play() => plays++;

        internal override string Describe() => FormattableString.Invariant($"particles played {plays}, delay {startDelay:0.##}");

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration { get => system.duration; set => system.duration = value; }
            public MinMaxCurve startLifetime { get => system.startLifetime; set => system.startLifetime = value.constant; }
            public MinMaxCurve startDelay { get => system.startDelay; set => system.startDelay = value.constant; }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is ignored here. Unity adds the required component when a component
        /// with this attribute is added.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }
}
