// A plain stand-in for the Unity engine, not the engine: the objects, components, frame loop,
// coroutines, input and sphere trigger physics that src/ calls, so that its scripts run. There is
// no rendering. A transform keeps its world position and rotation; a parent only groups children.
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
        internal bool destroyed;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Clone();
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy.Wake();
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = original.Clone();
            // The copy keeps the prefab's position as its world position; Unity's Instantiate with
            // a parent treats the prefab's position as local to that parent.
            copy.transform.parent = parent;
            return copy.Wake();
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);

        /// <summary>There is only one scene here, so nothing is unloaded.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindAnyObjectByType<T>() where T : Object =>
            Engine.objects.Where(o => o.Live).SelectMany(o => o.components).OfType<T>().FirstOrDefault();

        /// <summary>As in the engine, a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = Attach(new Transform());
            this.inScene = inScene;
            if (inScene) Engine.objects.Add(this);
        }

        internal bool Live => inScene && activeSelf && (transform.parent == null || transform.parent.gameObject.Live);

        /// <summary>Activating runs OnEnable again (and Awake the first time).</summary>
        public void SetActive(bool value)
        {
            // Turning an object off calls no OnDisable, and turning one on wakes only its own
            // components, not its children's; Unity calls OnDisable and OnEnable down the
            // hierarchy.
            bool waking = value && !activeSelf;
            activeSelf = value;
            if (waking) Wake();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            foreach (RequireComponent need in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(need.type.IsInstanceOfType)) Attach((Component)Activator.CreateInstance(need.type));
            }
            T added = Attach(new T());
            if (Engine.started && Live) Engine.Wake(added);
            return added;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public bool CompareTag(string value) => tag == value;
        public static GameObject FindWithTag(string value) => Engine.objects.FirstOrDefault(o => o.Live && o.tag == value);

        T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal GameObject Wake()
        {
            if (Engine.started && Live)
            {
                foreach (Component c in components.ToArray()) Engine.Wake(c);
            }
            return this;
        }

        /// <summary>Copies this object and its components, field values included, into the scene.</summary>
        internal GameObject Clone()
        {
            // Only this object and its components are copied, not its child objects, and
            // references to other objects are copied as they are; Unity copies the whole hierarchy
            // and points references inside it at the new copies.
            GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components.Where(c => !(c is Transform))) copy.Attach(c.Copy());
            return copy;
        }

        internal void Kill()
        {
            foreach (Transform child in transform) child.gameObject.Kill();
            transform.parent = null;
            destroyed = true;
            inScene = false;
            components.ForEach(c => c.destroyed = true);
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal bool awoken, started;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string value) => gameObject.CompareTag(value);
        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: changing it calls neither OnEnable nor OnDisable, which Unity calls
        /// when enabled changes.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the body at once up to its first yield; the frame loop runs the rest.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(routine);
            c.Resume();
            // The coroutine is not tied to its object, so it keeps running after the object is
            // destroyed or deactivated; Unity stops it then.
            if (!c.done) Engine.coroutines.Add(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;
    }

    public sealed class Coroutine
    {
        readonly IEnumerator routine;
        internal bool done;
        int frame;

        internal Coroutine(IEnumerator routine) { this.routine = routine; }

        /// <summary>null waits for the next frame; a CustomYieldInstruction while it keeps waiting.</summary>
        internal bool Waiting => routine.Current is CustomYieldInstruction wait ? wait.keepWaiting : frame == Engine.frame;

        /// <summary>
        /// Any yielded value other than a CustomYieldInstruction, a yielded Coroutine included,
        /// waits one frame here; Unity waits for a yielded Coroutine to finish.
        /// </summary>
        internal void Resume()
        {
            frame = Engine.frame;
            done = done || !routine.MoveNext();
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    /// <summary>Waits on scaled time.</summary>
    public sealed class WaitForSeconds : CustomYieldInstruction
    {
        readonly double end;
        public WaitForSeconds(float seconds) { end = Time.scaledTime + seconds; }
        public override bool keepWaiting => Time.scaledTime < end;
    }

    /// <summary>Waits on unscaled time.</summary>
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double end;
        public WaitForSecondsRealtime(float time) { end = Time.realTime + time; }
        public override bool keepWaiting => Time.realTime < end;
    }

    public sealed class Transform : Component, IEnumerable
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        internal static double scaledTime, realTime;
    }

    public enum KeyCode { Space, M, JoystickButton1, Joystick1Button1 }

    /// <summary>The host presses a key for one frame and holds an axis value (Engine.Press, Engine.Hold).</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>"joystick button 1" names KeyCode.JoystickButton1.</summary>
        public static bool GetKeyDown(string name) => down.Any(k => k.ToString().ToLowerInvariant() == name.Replace(" ", ""));

        /// <summary>
        /// The held value is returned at once, with none of the smoothing toward it that Unity
        /// applies to keyboard axes.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
    }

    /// <summary>
    /// The host's side of the stand-in: a new scene, prefabs, typed input and the frame loop.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>(), doomed = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool started;
        internal static int frame;
        static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();
        static double fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Starts an empty scene: no objects, time, input, coroutines or tweens are left.</summary>
        public static void NewScene()
        {
            foreach (GameObject o in objects.ToArray()) o.Kill();
            doomed.Clear();
            coroutines.Clear();
            touching.Clear();
            started = false;
            frame = 0;
            fixedTime = Time.scaledTime = Time.realTime = 0;
            Time.timeScale = 1f;
            Time.deltaTime = 0f;
            Input.pressed.Clear();
            Input.down.Clear();
            Input.axes.Clear();
            DG.Tweening.DOTween.active.Clear();
        }

        /// <summary>A GameObject that is not in the scene, to Instantiate from.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, false);

        /// <summary>The key goes down in the next frame.</summary>
        public static void Press(KeyCode key) => Input.pressed.Add(key);

        public static void Hold(string axisName, float value) => Input.axes[axisName] = value;

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / FrameTime); n > 0; n--) Frame();
        }

        public static void Frame()
        {
            frame++;
            Input.down.Clear();
            Input.down.UnionWith(Input.pressed);
            Input.pressed.Clear();
            if (!started)
            {
                started = true;
                foreach (GameObject o in objects.ToArray()) o.Wake();
            }
            foreach (Component c in Components())
            {
                if (c.awoken && !c.started && c.gameObject.Live && Enabled(c))
                {
                    c.started = true;
                    Send(c, "Start");
                }
            }

            float scaled = FrameTime * Time.timeScale;
            Time.deltaTime = scaled;
            Time.scaledTime += scaled;
            Time.realTime += FrameTime;
            for (fixedTime += scaled; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                // Time.deltaTime keeps the frame's value during FixedUpdate here, where Unity
                // gives fixedDeltaTime.
                Broadcast("FixedUpdate");
                StepPhysics();
            }
            Broadcast("Update");
            DG.Tweening.DOTween.Advance(scaled, FrameTime);
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && !c.Waiting) c.Resume();
            }
            coroutines.RemoveAll(c => c.done);
            Broadcast("LateUpdate");
            foreach (GameObject o in doomed) o.Kill();
            doomed.Clear();
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            Send(c, "OnEnable");
        }

        static IEnumerable<Component> Components() => objects.ToArray().SelectMany(o => o.components.ToArray());
        static bool Enabled(Component c) => !(c is Behaviour b) || b.enabled;

        static void Broadcast(string message)
        {
            foreach (Component c in Components())
            {
                if (c.started && c.gameObject.Live && Enabled(c)) Send(c, message);
            }
        }

        /// <summary>Calls the message method, private or not, by name as the engine does.</summary>
        static void Send(Component c, string message, object argument = null)
        {
            if (!messages.TryGetValue((c.GetType(), message), out MethodInfo method))
            {
                for (Type t = c.GetType(); method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                }
                messages[(c.GetType(), message)] = method;
            }
            object[] arguments = method?.GetParameters().Length == 1 ? new[] { argument } : null;
            method?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        /// <summary>
        /// Rigidbodies move by their velocity and take the rotation given to MoveRotation; a trigger
        /// sphere that starts to overlap another sphere, one of them on a Rigidbody, sends
        /// OnTriggerEnter to both objects.
        /// </summary>
        static void StepPhysics()
        {
            List<GameObject> live = objects.Where(o => o.Live).ToList();
            foreach (Rigidbody body in live.Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null))
            {
                body.transform.position += body.linearVelocity * Time.fixedDeltaTime;
                body.transform.rotation = body.nextRotation ?? body.transform.rotation;
                body.nextRotation = null;
            }

            List<SphereCollider> spheres = live.SelectMany(o => o.components.OfType<SphereCollider>()).ToList();
            bool[] moving = spheres.Select(s => s.GetComponent<Rigidbody>() != null).ToArray();
            HashSet<(SphereCollider, SphereCollider)> now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < spheres.Count; i++)
            {
                for (int j = 0; moving[i] && j < spheres.Count; j++)
                {
                    SphereCollider a = spheres[i], b = spheres[j];
                    if ((j < i && moving[j]) || a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    if ((a.transform.position - b.transform.position).magnitude < a.Reach + b.Reach) now.Add((a, b));
                }
            }
            // Only entering is reported: there is no OnTriggerStay or OnTriggerExit as in Unity,
            // and spheres that are not triggers never push each other apart.
            foreach ((SphereCollider a, SphereCollider b) in now.Where(pair => !touching.Contains(pair)))
            {
                foreach (Component c in a.gameObject.components.ToArray()) Send(c, "OnTriggerEnter", b);
                foreach (Component c in b.gameObject.components.ToArray()) Send(c, "OnTriggerEnter", a);
            }
            touching = now;
        }
    }
}
