// Stand-in for the Unity engine, written for this project (not Unity's code): the running scene, the
// frame loop with its messages, coroutines and invokes, a plain physics step with trigger messages,
// and the engine's small services that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What Unity does around the scripts: the start (example/) registers the scenes, opens the
    /// first one and runs frames with the player's input.
    /// </summary>
    public static class Engine
    {
        public const float TimeStep = 0.02f;
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static string SceneName;

        internal static int _Frame;
        internal static string _NextScene;
        internal static ICollection<KeyCode> _Held = new KeyCode[0];
        internal static ICollection<KeyCode> _Pressed = new KeyCode[0];
        internal static IDictionary<string, float> _Axes = new Dictionary<string, float>();

        static bool _Building;
        static readonly List<Routine> _Routines = new List<Routine>();
        static readonly List<Timer> _Timers = new List<Timer>();
        static readonly Dictionary<(Type, string), MethodInfo> _Methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider, Collider)> _Touching = new HashSet<(Collider, Collider)>();

        internal class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Steps;
            public float ResumeAt;
        }

        class Timer
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Repeat;
        }

        /// <summary>
        /// Makes a GameObject outside the scene, for Instantiate to copy.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            Objects.Remove(prefab);
            prefab._InScene = false;
            return prefab;
        }

        /// <summary>
        /// Ends the running scene and builds the one registered under name; its scripts wake once
        /// all its objects are made, as when a scene file loads.
        /// </summary>
        public static void Open(string name)
        {
            Objects.ForEach(Kill);
            Objects.Clear();
            _Routines.Clear();
            _Timers.Clear();
            _Touching.Clear();
            _NextScene = null;
            SceneName = name;
            _Building = true;
            Scenes[name]();
            _Building = false;
            foreach (var component in Objects.SelectMany(o => o._Components).ToList())
            {
                Wake(component);
            }
        }

        /// <summary>
        /// Runs frames while the player holds the keys and axes given; a press is seen on the first.
        /// </summary>
        public static void Run(int frames, ICollection<KeyCode> held, IDictionary<string, float> axes)
        {
            for (var i = 0; i < frames; i++)
            {
                (_Held, _Pressed, _Axes) = (held, i == 0 ? held : new KeyCode[0], axes);
                Frame();
            }
            (_Held, _Pressed, _Axes) = (new KeyCode[0], new KeyCode[0], new Dictionary<string, float>());
        }

        static void Frame()
        {
            _Frame++;
            Physics();

            var scripts = Objects.Where(o => o.activeInHierarchy).SelectMany(o => o._Components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (var script in scripts.Where(b => !b._Started))
            {
                script._Started = true;
                Send(script, "Start");
            }
            scripts.ForEach(b => Send(b, "Update"));

            foreach (var timer in _Timers.Where(t => Time.time + TimeStep / 2 >= t.Due).ToList())
            {
                timer.Due += timer.Repeat;
                if (timer.Repeat <= 0)
                {
                    _Timers.Remove(timer);
                }
                if (timer.Owner != null)
                {
                    Send(timer.Owner, timer.Method);
                }
            }
            foreach (var routine in _Routines.Where(r => Time.time + TimeStep / 2 >= r.ResumeAt).ToList())
            {
                _Routines.Remove(routine);
                if (routine.Owner != null)
                {
                    Resume(routine);
                }
            }

            foreach (var gameObject in Objects.Where(Doomed).ToList())
            {
                Kill(gameObject);
                Objects.Remove(gameObject);
            }
            if (_NextScene != null)
            {
                Open(_NextScene);
            }
        }

        /// <summary>
        /// Moves each Rigidbody by its velocity and the forces added to it, then sends
        /// OnTriggerEnter to both objects where a collider on a moving body starts to overlap another
        /// (spheres of radius 0.5 about each transform, swept along the step).
        /// </summary>
        static void Physics()
        {
            var live = Objects.Where(o => o.activeInHierarchy && !Doomed(o)).ToList();
            var colliders = live.Select(o => o.GetComponent<Collider>()).Where(c => c != null).ToList();
            foreach (var body in live.Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null))
            {
                body.velocity += body._Force * TimeStep;
                body._Force = Vector3.zero;
                body.transform.position += body.velocity * TimeStep;
            }

            var touching = new HashSet<(Collider, Collider)>();
            var entered = new List<(float At, Collider A, Collider B)>();
            foreach (var a in colliders.Where(c => c.GetComponent<Rigidbody>() != null))
            {
                var from = a._Last ?? a.transform.position;
                var step = a.transform.position - from;
                foreach (var b in colliders.Where(c => c != a && !touching.Contains((c, a))))
                {
                    var along = step.magnitude < 1e-5f ? 0 : Math.Clamp(Dot(b.transform.position - from, step) / Dot(step, step), 0f, 1f);
                    if (Vector3.Distance(from + step * along, b.transform.position) < 1)
                    {
                        touching.Add((a, b));
                        if (!_Touching.Contains((a, b)) && !_Touching.Contains((b, a)))
                        {
                            entered.Add((along, a, b));
                        }
                    }
                }
            }
            colliders.ForEach(c => c._Last = c.transform.position);
            _Touching = touching;

            foreach (var (_, a, b) in entered.OrderBy(e => e.At))
            {
                if (!Doomed(a.gameObject) && !Doomed(b.gameObject))
                {
                    a.gameObject._Components.OfType<MonoBehaviour>().ToList().ForEach(s => Send(s, "OnTriggerEnter", b));
                    b.gameObject._Components.OfType<MonoBehaviour>().ToList().ForEach(s => Send(s, "OnTriggerEnter", a));
                }
            }
        }

        static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        static bool Doomed(GameObject gameObject) => gameObject._Doomed || gameObject.transform.parent != null && Doomed(gameObject.transform.parent.gameObject);

        static void Kill(GameObject gameObject)
        {
            gameObject._Destroyed = true;
            gameObject._Components.ForEach(c => c._Destroyed = true);
        }

        internal static void Add(GameObject gameObject)
        {
            Objects.Add(gameObject);
            gameObject._InScene = true;
        }

        /// <summary>
        /// Sends Awake and OnEnable to a script of the running scene's that is made or added.
        /// </summary>
        internal static void Wake(Component component)
        {
            if (component is MonoBehaviour script && script.gameObject._InScene && !_Building && script.gameObject.activeInHierarchy)
            {
                Send(script, "Awake");
                if (script.enabled)
                {
                    Send(script, "OnEnable");
                }
            }
        }

        /// <summary>
        /// Calls a script's method by name, whatever its access, as Unity sends its messages; what it
        /// throws is logged, and the frame goes on.
        /// </summary>
        static void Send(MonoBehaviour script, string message, params object[] args)
        {
            var key = (script.GetType(), message);
            if (!_Methods.TryGetValue(key, out var method))
            {
                _Methods[key] = method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        /// <summary>
        /// Runs a coroutine to its next yield, then waits: the seconds of a WaitForSeconds, else a frame.
        /// </summary>
        internal static void Resume(Routine routine)
        {
            if (routine.Steps.MoveNext())
            {
                routine.ResumeAt = Time.time + (routine.Steps.Current is WaitForSeconds wait ? wait.Seconds : TimeStep);
                _Routines.Add(routine);
            }
        }

        internal static void Schedule(MonoBehaviour owner, string method, float delay, float repeat)
        {
            _Timers.Add(new Timer { Owner = owner, Method = method, Due = Time.time + delay, Repeat = repeat });
        }
    }

    public static class Time
    {
        public static float time => Engine._Frame * Engine.TimeStep;
        public static float deltaTime => Engine.TimeStep;
    }

    public class WaitForSeconds
    {
        public readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public enum KeyCode
    {
        W,
        A,
        S,
        D,
        Space,
        LeftControl,
        LeftShift,
        Escape,
        Mouse0
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine._Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Engine._Pressed.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => Engine._Axes.TryGetValue(axisName, out var value) ? value : 0;
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>
    /// Kept in a file, one "key TAB value" line each, so that they outlive the program.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BCB Asteroids", "playerprefs.txt");

        public static string GetString(string key) => Read().TryGetValue(key, out var value) ? value : "";

        public static void SetString(string key, string value)
        {
            var all = Read();
            all[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, all.Select(p => p.Key + "\t" + p.Value));
        }

        static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.Objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public enum ForceMode
    {
        Acceleration
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        internal Vector3 _Force;

        public void AddForce(Vector3 force, ForceMode mode) => _Force += force;
    }

    public class Collider : Component
    {
        // Where the physics step last saw it.
        internal Vector3? _Last;
    }

    public class SpriteRenderer : Component
    {
    }

    public class RectTransform : Component
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 sizeDelta;

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
            {
                sizeDelta.x = size;
            }
            else
            {
                sizeDelta.y = size;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Ends the running scene at the end of the frame and builds the one registered as sceneName.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine._NextScene = sceneName;
    }
}
