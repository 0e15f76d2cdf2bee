// Stand-in for Unity: the player loop that the host drives one frame at a time, the messages it
// sends by name, coroutines, and time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// What the host calls: Reset for a fresh engine, Frame to run one frame of 1/60 s.
    /// </summary>
    public static class Engine
    {
        public const float frameTime = 1f / 60f;
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Routine> routines = new List<Routine>();
        internal static bool running;
        static int frame;
        static HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator enumerator;
            public int wakeFrame;
            public double wakeTime;
        }

        public static void Reset(string prefsPath)
        {
            Unload();
            frame = 0;
            Time.timeScale = 1f;
            Time.time = 0f;
            Time.realtimeSinceStartup = 0f;
            Input.touches.Clear();
            Input.keysHeld.Clear();
            Input.keysDown.Clear();
            Advertisement.isInitialized = false;
            Advertisement.nextResult = ShowResult.Finished;
            PlayerPrefs.Open(prefsPath);
        }

        /// <summary>
        /// One frame: scene switch if a load is due, physics, Start and Update, coroutines, each
        /// active camera's OnPostRender, then the destroys.
        /// </summary>
        public static void Frame()
        {
            frame++;
            // Every frame lasts exactly 1/60 s times timeScale in this stub, unlike Unity, where
            // deltaTime follows the real length of each frame; at timeScale 0.5 each frame adds
            // 1/120 s.
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            // This advances by the fixed frame length, ignoring timeScale, rather than by
            // wall-clock time as in Unity.
            Time.realtimeSinceStartup += frameTime;
            SceneManager.Tick();
            Physics2D.Step();
            List<MonoBehaviour> scripts = Live<MonoBehaviour>();
            foreach (MonoBehaviour b in scripts)
            {
                // Start reaches a script whose enabled flag is off too in this stub, while Unity
                // holds Start back until the script is enabled.
                if (!b.started && b.awoken && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in scripts)
            {
                if (b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    Send(b, "Update");
                }
            }
            foreach (Routine r in routines.ToArray())
            {
                if (routines.Contains(r) && frame >= r.wakeFrame && Time.time >= r.wakeTime - 1e-5)
                {
                    Step(r);
                }
            }
            foreach (Camera cam in Live<Camera>())
            {
                SendToObject(cam.gameObject, "OnPostRender", null);
            }
            foreach (Object o in destroyQueue.ToArray())
            {
                DestroyNow(o);
            }
            destroyQueue.Clear();
            Input.touches.Clear();
            Input.keysDown.Clear();
        }

        /// <summary>
        /// The enabled components of type T on active objects.
        /// </summary>
        public static List<T> Live<T>() where T : Component
        {
            var found = new List<T>();
            foreach (GameObject o in objects.ToArray())
            {
                if (o.activeInHierarchy)
                {
                    foreach (Component c in o.components)
                    {
                        if (c is T t && (!(c is Behaviour b) || b.enabled))
                        {
                            found.Add(t);
                        }
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Sends a message by name, private methods too, with or without its one argument.
        /// </summary>
        public static void Send(MonoBehaviour target, string message, object argument = null)
        {
            if (!messages.TryGetValue((target.GetType(), message), out MethodInfo method))
            {
                method = Array.Find(target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), m => m.Name == message && m.GetParameters().Length <= 1);
                messages[(target.GetType(), message)] = method;
            }
            method?.Invoke(target, method.GetParameters().Length == 1 ? new[] { argument } : null);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled)
            {
                Send(b, "OnEnable");
            }
        }

        /// <summary>
        /// Wakes or enables, or disables and stops the coroutines of, each script below an object
        /// whose state in the hierarchy changed.
        /// </summary>
        internal static void Activation(GameObject o, bool on)
        {
            foreach (Component c in o.components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    if (on)
                    {
                        Wake(b);
                    }
                    else
                    {
                        Send(b, "OnDisable");
                        routines.RemoveAll(r => r.owner == b);
                    }
                }
            }
            if (!on)
            {
                // A collider switched off ends its overlaps, so switched on again it enters anew.
                overlaps.RemoveWhere(pair => pair.Item1.gameObject == o || pair.Item2.gameObject == o);
            }
            foreach (Transform child in o.transform.children.ToArray())
            {
                if (child.gameObject.active)
                {
                    Activation(child.gameObject, on);
                }
            }
        }

        /// <summary>
        /// Builds a scene with the host's builder, then wakes its active objects.
        /// </summary>
        internal static void Load(Action build)
        {
            Unload();
            build();
            running = true;
            foreach (GameObject o in objects.ToArray())
            {
                if (o.transform.parent == null && o.active)
                {
                    Activation(o, true);
                }
            }
        }

        static void Unload()
        {
            running = false;
            foreach (GameObject o in objects.ToArray())
            {
                DestroyNow(o);
            }
            objects.Clear();
            routines.Clear();
            overlaps.Clear();
        }

        static void DestroyNow(Object target)
        {
            if (target is GameObject o)
            {
                foreach (Transform child in o.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in o.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour b && b.awoken)
                    {
                        Send(b, "OnDestroy");
                    }
                    routines.RemoveAll(r => r.owner == c);
                }
                o.transform.parentTransform?.children.Remove(o.transform);
                objects.Remove(o);
            }
            else if (target is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            target.destroyed = true;
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator enumerator)
        {
            var r = new Routine { owner = owner, enumerator = enumerator };
            routines.Add(r);
            Step(r);
        }

        /// <summary>
        /// Runs a routine to its next yield: null waits one frame, WaitForSeconds scaled time.
        /// </summary>
        static void Step(Routine r)
        {
            if (!r.enumerator.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.wakeFrame = frame + 1;
            r.wakeTime = Time.time + (r.enumerator.Current is WaitForSeconds w ? w.seconds : 0f);
        }

        internal static void TriggerStep(List<BoxCollider2D> colliders)
        {
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    Vector3 d = a.transform.position - b.transform.position;
                    // Overlap uses unrotated, unscaled boxes centred on the object positions, and
                    // trigger messages need no Rigidbody2D in this stub, unlike Unity's 2D
                    // physics.
                    if ((a.isTrigger || b.isTrigger) && Math.Abs(d.x) * 2 < a.size.x + b.size.x && Math.Abs(d.y) * 2 < a.size.y + b.size.y)
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in now)
            {
                if (!overlaps.Contains((a, b)))
                {
                    SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                    SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                }
            }
            foreach ((Collider2D a, Collider2D b) in overlaps)
            {
                if (!now.Contains((a, b)) && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    SendToObject(a.gameObject, "OnTriggerExit2D", b);
                    SendToObject(b.gameObject, "OnTriggerExit2D", a);
                }
            }
            overlaps = now;
        }

        static void SendToObject(GameObject o, string message, object argument)
        {
            foreach (Component c in o.components.ToArray())
            {
                if (c is MonoBehaviour b && o.activeInHierarchy)
                {
                    Send(b, message, argument);
                }
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime;
        public static float time;
        public static float realtimeSinceStartup;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
