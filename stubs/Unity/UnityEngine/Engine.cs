// Stand-in for Unity's player loop, which a host program drives one frame at a time: scenes are
// built by the host's builders, coroutines (Unity's and MEC's) and Update run in each frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static bool building;
        internal static int requestsInFlight;
        internal static int requestsSent;
        internal static Thread mainThread;
        static readonly MainThreadContext context = new MainThreadContext();

        public static bool IsRunning { get; private set; }

        public static bool RequestInFlight
        {
            get { return requestsInFlight > 0; }
        }

        public static int RequestsSent
        {
            get { return requestsSent; }
        }

        public static IReadOnlyList<GameObject> Roots
        {
            get { return roots; }
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Sets the app's version and calls the app's [RuntimeInitializeOnLoadMethod] methods once.
        /// </summary>
        public static void Start(Assembly app, string version)
        {
            Application.version = version;
            IsRunning = true;
            mainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(context);
            // Each such method runs here when the host calls Start, which the Player does before
            // its first scene is built; Unity by default calls them after the first scene has
            // loaded.
            foreach (MethodInfo method in app.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
                {
                    method.Invoke(null, null);
                }
            }
        }

        public static void RunFrame()
        {
            Time.NextFrame();
            Input.NextFrame();
            context.RunPosted();

            if (pendingScene != null)
            {
                LoadScene();
            }

            List<MonoBehaviour> behaviours = roots.ToArray().SelectMany(Live).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.live))
            {
                behaviour.Send("Update");
            }

            foreach (Routine routine in routines.ToArray())
            {
                routine.Step();
            }
            routines.RemoveAll(r => r.done);
        }

        internal static void Stop()
        {
            IsRunning = false;
            PlayerPrefs.Save();
        }

        static IEnumerable<MonoBehaviour> Live(GameObject gameObject)
        {
            return gameObject.components.OfType<MonoBehaviour>().Where(b => b.live)
                .Concat(gameObject.transform.children.ToArray().SelectMany(c => Live(c.gameObject)));
        }

        static void LoadScene()
        {
            Action build = scenes[pendingScene];
            pendingScene = null;
            foreach (GameObject root in roots.Where(r => !r.kept).ToArray())
            {
                root.DestroyNow();
            }

            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }

            foreach (GameObject root in roots.ToArray())
            {
                root.Refresh();
            }
        }
    }

    /// <summary>
    /// The main thread's context: what other threads post to it runs at the start of the next frame.
    /// </summary>
    internal sealed class MainThreadContext : SynchronizationContext
    {
        readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();

        public override void Post(SendOrPostCallback callback, object state)
        {
            posted.Enqueue(() => callback(state));
        }

        internal void RunPosted()
        {
            while (posted.TryDequeue(out Action action))
            {
                action();
            }
        }
    }

    /// <summary>
    /// A running coroutine: it runs at once to its first yield, then on in later frames once what it
    /// yielded lets it.
    /// </summary>
    internal sealed class Routine
    {
        readonly IEnumerator body;
        Func<bool> hold;
        internal bool done;

        internal Routine(IEnumerator body)
        {
            this.body = body;
            Engine.routines.Add(this);
            Step();
        }

        internal void Step()
        {
            if (done || (hold != null && !hold()))
            {
                return;
            }

            try
            {
                done = !body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e);
                done = true;
            }

            object yielded = done ? null : body.Current;
            if (yielded is AsyncOperation operation)
            {
                hold = () => operation.isDone;
            }
            else
            {
                hold = yielded is float value && float.IsNaN(value) ? MEC.Timing.TakeWait() : null;
            }
        }
    }

    public class AsyncOperation
    {
        /// <summary>
        /// This base operation reports itself done at once, so a coroutine that yields it goes on
        /// in the next frame; Unity's isDone turns true only once the operation has finished.
        /// </summary>
        public virtual bool isDone
        {
            get { return true; }
        }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static float lastFrame;

        public static float deltaTime { get; private set; }

        public static float realtimeSinceStartup
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }

        internal static void NextFrame()
        {
            float now = realtimeSinceStartup;
            deltaTime = now - lastFrame;
            lastFrame = now;
        }
    }

    /// <summary>
    /// Only None and Tab exist here, and Tab is 1, where Unity's KeyCode.Tab is 9.
    /// </summary>
    public enum KeyCode
    {
        None,
        Tab
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>
        /// The host's key press: GetKeyDown tells it during the next frame.
        /// </summary>
        public static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }
    }
}
