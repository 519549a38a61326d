// Stand-in for the Unity engine: the player loop, on simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    // The host's side of the stand-in: what Unity's player loop does.
    public static class EngineHost
    {
        internal class PendingInvoke
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
            internal float rate;
        }

        // Allows for the rounding of summed frame lengths.
        private const double Epsilon = 1e-6;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _keysNextFrame = new HashSet<KeyCode>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double time;
        private static int _frame;
        private static bool _inFrame;

        public static bool QuitRequested { get; internal set; }
        public static string LastOpenedUrl { get; internal set; }
        public static List<Exception> Errors { get; } = new List<Exception>();

        // The player: each frame also sleeps its length in real time.
        public static bool RealTime { get; set; }

        // Simulated seconds.
        public static float Time => (float)time;

        /// <summary>
        /// With no target rate set, every frame lasts a fixed 1/30 second, whereas Unity's -1 lets
        /// the platform choose its rate.
        /// </summary>
        private static double FrameLength => 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);

        // What SceneManager.LoadSceneAsync builds for that scene name.
        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Starts afresh: no objects, scenes, invokes, coroutines or key presses, time 0, the settings as
        /// at program start, and PlayerPrefs read again from their (possibly new) folder.
        /// </summary>
        public static void Reset()
        {
            foreach (var o in objects)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            operations.Clear();
            scenes.Clear();
            keysDown.Clear();
            _keysNextFrame.Clear();
            time = 0;
            _frame = 0;
            Application.targetFrameRate = -1;
            QuitRequested = false;
            LastOpenedUrl = null;
            Errors.Clear();
            GUIUtility.systemCopyBuffer = "";
            EventSystems.EventSystem.current = null;
            PlayerPrefs.Load();
        }

        /// <summary>
        /// One frame: Start for new behaviours, Update, coroutines, due invokes, end-of-frame
        /// destroys, the layout pass, then time advances.
        /// </summary>
        public static void RunFrame()
        {
            var watch = Stopwatch.StartNew();
            _inFrame = true;
            keysDown = _keysNextFrame;
            _keysNextFrame = new HashSet<KeyCode>();

            foreach (var b in Behaviours())
            {
                if (b.live && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // Only Start, Update, OnEnable and OnDisable are ever sent here. Awake, LateUpdate,
            // FixedUpdate and OnDestroy, which Unity also calls, never run.
            foreach (var b in Behaviours())
            {
                if (b.live && b.started)
                    Send(b, "Update");
            }

            foreach (var c in coroutines.ToList())
            {
                if (!c.owner)
                    coroutines.Remove(c);
                else if (!c.done && Ready(c))
                    Step(c);
            }

            foreach (var i in invokes.ToList())
            {
                if (!i.owner)
                {
                    invokes.Remove(i);
                    continue;
                }
                if (i.due > time + Epsilon)
                    continue;
                if (i.rate > 0)
                    i.due += i.rate;
                else
                    invokes.Remove(i);
                var method = FindMethod(i.owner.GetType(), i.method);
                if (method == null)
                    Debug.Log("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else
                    Call(i.owner, method);
            }

            foreach (var o in toDestroy.ToList())
                DestroyNow(o);
            toDestroy.Clear();

            // The layout pass, for what is shown.
            foreach (var o in objects.ToList())
            {
                if (o.activeInHierarchy)
                    o.GetComponent<RectTransform>().Layout();
            }

            foreach (var op in operations.ToList())
            {
                op.Advance();
                if (op.isDone)
                    operations.Remove(op);
            }

            keysDown.Clear();
            _inFrame = false;
            _frame++;
            time += FrameLength;
            if (RealTime)
            {
                var rest = FrameLength * 1000 - watch.Elapsed.TotalMilliseconds;
                if (rest > 0)
                    Thread.Sleep(TimeSpan.FromMilliseconds(rest));
            }
        }

        // Frames for that much simulated time.
        public static void RunSeconds(float seconds)
        {
            var end = time + seconds;
            while (time < end - Epsilon)
                RunFrame();
        }

        // Frames until the condition holds (checked before each frame); returns whether it held.
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            var end = time + maxSeconds;
            while (!condition())
            {
                if (time >= end - Epsilon)
                    return false;
                RunFrame();
            }
            return true;
        }

        // Key down during the next frame only.
        public static void PressKey(KeyCode key)
        {
            _keysNextFrame.Add(key);
        }

        private static List<Behaviour> Behaviours()
        {
            return objects.SelectMany(o => o.components).OfType<Behaviour>().ToList();
        }

        private static bool Ready(Coroutine c)
        {
            if (c.frame == _frame)
                return false;
            switch (c.waitFor)
            {
                case WWW w:
                    // Simulated time must not outrun the network, so the frame waits for it.
                    if (!RealTime)
                        w.Wait();
                    return w.isDone;
                // Any other yielded value waits just one frame, so a yielded Coroutine or nested
                // IEnumerator is not waited on or run as it would be in Unity.
                default:
                    return true;
            }
        }

        internal static void Step(Coroutine c)
        {
            var more = false;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
            }
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            c.waitFor = c.routine.Current;
            // A yield between frames counts as made in the last one.
            c.frame = _inFrame ? _frame : _frame - 1;
        }

        /// <summary>
        /// Sends OnEnable or OnDisable to the object's and its descendants' behaviours whose state
        /// changed, parents first.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToList())
                UpdateLive(b);
            foreach (var child in go.transform.children.ToList())
                Refresh(child.gameObject);
        }

        internal static void UpdateLive(Behaviour b)
        {
            if (b.gameObject == null)
                return;
            var live = !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
            if (live == b.live)
                return;
            b.live = live;
            if (live)
            {
                Send(b, "OnEnable");
            }
            else
            {
                Send(b, "OnDisable");
                // Coroutines end with the object's activity, not with the script's enabled flag.
                if (!b.gameObject.activeInHierarchy)
                {
                    foreach (var c in coroutines.Where(c => c.owner == b).ToList())
                    {
                        c.done = true;
                        coroutines.Remove(c);
                    }
                }
            }
        }

        private static void DestroyNow(Object o)
        {
            if (!o)
                return;
            if (o is GameObject go)
            {
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                go.transform.parentTransform = null;
                go.active = false;
                Refresh(go);
                foreach (var t in go.transform.GetComponentsInChildren<Transform>(true))
                {
                    t.gameObject.destroyed = true;
                    t.gameObject.components.ForEach(c => c.destroyed = true);
                    objects.Remove(t.gameObject);
                }
            }
            else if (o is Component c)
            {
                if (c is Behaviour b)
                {
                    b.enabled = false;
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            if (!_methods.TryGetValue((type, name), out var method))
            {
                // Private methods of base classes count too, as in Unity.
                for (var t = type; method == null && t != typeof(Behaviour); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                _methods[(type, name)] = method;
            }
            return method;
        }

        private static void Send(Behaviour b, string message)
        {
            var method = FindMethod(b.GetType(), message);
            if (method != null)
                Call(b, method);
        }

        private static void Call(Behaviour b, MethodInfo method)
        {
            try
            {
                // The return value is dropped, so a Start written as an IEnumerator never runs its
                // body, whereas Unity starts it as a coroutine.
                method.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        // Printed like Unity's console and kept for the tests.
        private static void Report(Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
            Errors.Add(e);
        }
    }
}
