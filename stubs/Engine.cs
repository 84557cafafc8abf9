// Stand-in for Unity's engine core: objects, components, and the frame loop that Unity runs a scene with.
// It prints, with the game time, each change a player would see or hear, in place of the screen and speakers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        public string name = "";
    }

    public class Component : Object {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;

        public void Invoke(string methodName, float time) => Engine.Later(this, methodName, time);
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
    }

    public class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class GameObject : Object {
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name) {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            if (active == value) return;
            // Unlike Unity, changing activity here calls no OnEnable or OnDisable.
            active = value;
            Engine.Show(this, value ? "shown" : "hidden");
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this, name = name };
            if (component is Transform t) {
                // A UI object's RectTransform takes the place of its plain Transform.
                components.Remove(transform);
                transform = t;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    }

    public class Transform : Component {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Transform parent {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
    }

    public class RectTransform : Transform {
        public Vector2 anchoredPosition;
        public Rect rect;
    }

    /// <summary>The frame loop: one fixed step of Time.deltaTime a frame, run by the host.</summary>
    public static class Engine {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(double due, Action action)> pending = new List<(double, Action)>();
        static readonly Dictionary<Object, string> settled = new Dictionary<Object, string>(), shown = new Dictionary<Object, string>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static int frame;
        static string lastLine;

        /// <summary>Clears the scene, the clock, the input and the random sequence, for a new run.</summary>
        public static void Reset() {
            objects.Clear();
            pending.Clear();
            touching.Clear();
            settled.Clear();
            shown.Clear();
            frame = 0;
            Time.time = 0;
            lastLine = null;
            Random.state = new System.Random(0);
            Input.axes.Clear();
            Input.released.Clear();
            Audio.AudioMixerSnapshot.current = null;
        }

        public static void Run(float seconds) {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--) Frame();
        }

        public static void Frame() {
            Time.time = (float)(++frame * (double)Time.deltaTime);
            foreach (MonoBehaviour b in Live().Where(b => !b.started).ToList()) {
                b.started = true;
                Call(b, "Start");
            }
            // FixedUpdate runs exactly once a frame, before Update; Unity may run it zero or more
            // times in a frame, depending on frame time.
            foreach (MonoBehaviour b in Live()) Call(b, "FixedUpdate");
            Physics();
            foreach (MonoBehaviour b in Live()) Call(b, "Update");
            var due = pending.Where(p => p.due <= Time.time + 1e-4).ToList();
            pending.RemoveAll(due.Contains);
            foreach (var p in due.OrderBy(p => p.due)) p.action();
            foreach (tk2dSpriteAnimator a in Live().OfType<tk2dSpriteAnimator>()) a.Advance(Time.deltaTime);
            foreach (AudioSource s in Active<AudioSource>()) s.Advance();
            foreach (var (who, state) in settled.Where(s => !shown.TryGetValue(s.Key, out string was) || was != s.Value).ToList()) {
                Show(who, state);
                shown[who] = state;
            }
            settled.Clear();
            Input.released.Clear();
        }

        static IEnumerable<MonoBehaviour> Live() =>
            Active<MonoBehaviour>().Where(b => b.enabled && b.gameObject.activeInHierarchy);

        static IEnumerable<T> Active<T>() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        static void Physics() {
            foreach (Rigidbody2D body in Active<Rigidbody2D>()) body.Step();
            var colliders = Active<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Any overlapping pair that includes a trigger counts here, even with no
                    // Rigidbody2D on either object; Unity sends trigger messages only when at
                    // least one of them has a Rigidbody2D.
                    if ((a.isTrigger || b.isTrigger) && a.Overlaps(b)) now.Add((a, b));
                }
            // Only OnTriggerStay2D and OnTriggerExit2D are sent here; Unity also sends
            // OnTriggerEnter2D on the first frame of contact.
            foreach (var (a, b) in now) {
                Send(a.gameObject, "OnTriggerStay2D", b);
                Send(b.gameObject, "OnTriggerStay2D", a);
            }
            foreach (var (a, b) in touching.Except(now)) {
                Send(a.gameObject, "OnTriggerExit2D", b);
                Send(b.gameObject, "OnTriggerExit2D", a);
            }
            touching = now;
        }

        static void Send(GameObject to, string message, Collider2D other) {
            if (!to.activeInHierarchy) return;
            foreach (MonoBehaviour b in to.components.OfType<MonoBehaviour>().ToList()) Call(b, message, other);
        }

        static void Call(MonoBehaviour b, string method, params object[] args) {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
        }

        internal static void Later(MonoBehaviour b, string method, float delay) =>
            pending.Add((Time.time + delay, () => Call(b, method)));

        internal static void Resume(MonoBehaviour b, IEnumerator routine) {
            if (routine.MoveNext())
                pending.Add((Time.time + (routine.Current is WaitForSeconds w ? w.seconds : Time.deltaTime), () => Resume(b, routine)));
        }

        /// <summary>A state that a frame's scripts may set more than once: shown once the frame has settled it.</summary>
        internal static void Settle(Object who, string state) => settled[who] = state;

        /// <summary>One line for the screen or speakers; a line that repeats the last one is left out.</summary>
        internal static void Show(Object who, string what) {
            string line = who.name + ": " + what;
            if (line == lastLine) return;
            lastLine = line;
            Console.WriteLine($"[{Time.time,7:0.00}] {line}");
        }
    }
}
