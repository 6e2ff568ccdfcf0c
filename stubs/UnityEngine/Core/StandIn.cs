// Stand-in for Unity's player loop: the host's StandIn API (frames, loading mode, prefabs, scene list, keys, logs)
// and the reflection message dispatch, coroutine scheduler, Invokes and end-of-frame destruction behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StandIn
    {
        // ---- host API ----

        public static Action<string> OnLog = Console.WriteLine;
        public static int ErrorCount;
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static int ExceptionCount => Exceptions.Count;

        // ---- state ----

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        internal static readonly List<Component> pending = new List<Component>();
        internal static readonly Dictionary<string, GameObject> resources = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static int loading, frame;
        internal static double time, unscaledTime, fixedTime, accumulator;
        internal static float deltaTime, unscaledDeltaTime, timeScale = 1f, fixedDeltaTime = 0.02f;
        internal static bool inFixed;
        internal static int? nextScene;
        internal static Scene activeScene = new Scene(-1, "");

        internal sealed class Call
        {
            internal readonly MonoBehaviour owner;
            internal readonly string name;
            internal readonly float repeat;
            internal double at;
            internal bool dead;

            internal Call(MonoBehaviour owner, string name, float delay, float repeat)
            {
                this.owner = owner;
                this.name = name;
                this.repeat = repeat;
                at = time + delay;
            }
        }

        public static void Reset()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                g.comps.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            comps.Clear();
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            pending.Clear();
            resources.Clear();
            scenes.Clear();
            held.Clear();
            loading = frame = 0;
            time = unscaledTime = fixedTime = accumulator = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            inFixed = false;
            nextScene = null;
            activeScene = new Scene(-1, "");
            Physics2D.Clear();
            Screen.width = 1920;
            Screen.height = 1080;
            ErrorCount = 0;
            Exceptions.Clear();
        }

        public static void Run(float seconds, float dt = 0.02f)
        {
            double end = unscaledTime + seconds;
            while (unscaledTime < end - 1e-6)
            {
                Step(dt);
            }
        }

        // One frame: Start, fixed steps (FixedUpdate + physics), Update, coroutines, Invokes, LateUpdate,
        // destruction, then a pending scene load.
        public static void Step(float dt = 0.02f)
        {
            frame++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            foreach (var c in comps.ToArray())
            {
                if (c.live && !c.started && !c.destroyed)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            }
            accumulator += deltaTime;
            while (accumulator >= fixedDeltaTime - 1e-6 && fixedDeltaTime > 0f)
            {
                accumulator -= fixedDeltaTime;
                fixedTime += fixedDeltaTime;
                inFixed = true;
                try
                {
                    Message("FixedUpdate");
                    Physics2D.Simulate(fixedDeltaTime);
                }
                finally
                {
                    inFixed = false;
                }
            }
            Message("Update");
            Resume();
            RunInvokes();
            Message("LateUpdate");
            for (int n = 0; n < 10 && doomed.Exists(d => d.at <= time + 1e-6); n++)
            {
                var due = doomed.FindAll(d => d.at <= time + 1e-6);
                doomed.RemoveAll(d => d.at <= time + 1e-6);
                due.ForEach(d => DestroyNow(d.obj));
            }
            Compact();
            if (nextScene is int next)
            {
                nextScene = null;
                LoadScene(next);
            }
        }

        static void Message(string msg)
        {
            foreach (var c in comps.ToArray())
            {
                if (c.live && c.started && !c.destroyed)
                {
                    Send(c, msg);
                }
            }
        }

        // Loading mode: components made inside get Awake (all), then OnEnable, when build returns.
        public static void Build(Action build)
        {
            loading++;
            try
            {
                build();
            }
            finally
            {
                if (--loading == 0)
                {
                    var list = pending.ToArray();
                    pending.Clear();
                    Array.ForEach(list, c => c.pending = false);
                    // In this stub, loading mode gives Awake to every pending component before any
                    // of them gets OnEnable; Unity, when it loads a scene, calls Awake and then
                    // OnEnable on each script in turn.
                    foreach (var c in list)
                    {
                        if (!c.destroyed && !c.awoken && c.go.activeInHierarchy && c.go.InScene)
                        {
                            c.awoken = true;
                            Send(c, "Awake");
                        }
                    }
                    foreach (var c in list)
                    {
                        RefreshComp(c);
                    }
                }
            }
        }

        public static GameObject Prefab(string name, bool resource = true)
        {
            var g = new GameObject(name) { assetRoot = true };
            if (resource)
            {
                resources[name.Substring(name.LastIndexOf('/') + 1)] = g;
            }
            return g;
        }

        public static void RegisterScene(int index, string name, Action build) => scenes[index] = (name, build);

        // Loads at once: destroys the scene's objects (not DontDestroyOnLoad ones), then builds the scene.
        public static void LoadScene(int index)
        {
            if (!scenes.TryGetValue(index, out var s))
            {
                Debug.LogError("Scene with build index " + index + " is not in the build list.");
                return;
            }
            foreach (var g in objects.ToArray())
            {
                if (!g.destroyed && g.tr.par is null && !g.assetRoot && !g.ddol)
                {
                    DestroyNow(g);
                }
            }
            Compact();
            activeScene = new Scene(index, s.name);
            Build(s.build);
        }

        internal static void RequestScene(int index) => nextScene = index;

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                held.Add(key);
            }
            else
            {
                held.Remove(key);
            }
        }

        internal static void Log(string s) => OnLog?.Invoke(s);

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Exceptions.Add(e);
            Log("EXCEPTION: " + e);
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // The most derived method of that name (private too), preferring argc parameters, else 0 or 1.
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out var found))
            {
                return found;
            }
            MethodInfo best = null;
            for (var t = type; t != null && best is null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && n <= 1 && !m.IsGenericMethodDefinition && (best is null || n == argc))
                    {
                        best = m;
                    }
                }
            }
            return methods[(type, name, argc)] = best;
        }

        // Calls a message on one component; an IEnumerator result runs as a coroutine. False when it has none.
        internal static bool Send(Component c, string msg, object arg = null, bool hasArg = false)
        {
            var m = FindMethod(c.GetType(), msg, hasArg ? 1 : 0);
            if (m is null)
            {
                return false;
            }
            try
            {
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    var pt = ps[0].ParameterType;
                    args = new[] { hasArg || !pt.IsValueType ? arg : Activator.CreateInstance(pt) };
                }
                if (m.Invoke(c, args) is IEnumerator e && c is MonoBehaviour mb)
                {
                    mb.StartCoroutine(e);
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
            return true;
        }

        // ---- activation ----

        // After a change of active state, parent or asset-ness: Awake / OnEnable / OnDisable down the tree, and
        // coroutines stop on objects that went inactive.
        internal static void Refresh(GameObject go)
        {
            foreach (var g in go.Tree(true))
            {
                foreach (var c in g.comps.ToArray())
                {
                    RefreshComp(c);
                }
            }
        }

        internal static void RefreshComp(Component c)
        {
            if (c.pending || c.destroyed)
            {
                return;
            }
            bool act = c.go.activeInHierarchy && c.go.InScene;
            if (act && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                act = !c.destroyed && c.go.activeInHierarchy && c.go.InScene;
            }
            bool want = act && c.On;
            if (want != c.live)
            {
                c.live = want;
                Send(c, want ? "OnEnable" : "OnDisable");
            }
            if (c is MonoBehaviour && !act)
            {
                StopRoutines(r => ReferenceEquals(r.owner, c));
            }
        }

        // New components (AddComponent, Instantiate): pending in loading mode, else Awake/OnEnable now.
        internal static void Activate(Component c)
        {
            if (loading > 0)
            {
                c.pending = true;
                pending.Add(c);
            }
            else
            {
                RefreshComp(c);
            }
        }

        internal static void Activate(GameObject root)
        {
            if (loading > 0)
            {
                foreach (var g in root.Tree(true))
                {
                    g.comps.ForEach(c => Activate(c));
                }
            }
            else
            {
                Refresh(root);
            }
        }

        // ---- destruction ----

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed)
            {
                return;
            }
            if (o is GameObject go)
            {
                var all = new List<GameObject>(go.Tree(true));
                foreach (var g in all)
                {
                    foreach (var c in g.comps.ToArray())
                    {
                        if (c.live)
                        {
                            c.live = false;
                            Send(c, "OnDisable");
                        }
                    }
                }
                foreach (var g in all)
                {
                    foreach (var c in g.comps.ToArray())
                    {
                        if (c.awoken && !c.destroyed)
                        {
                            Send(c, "OnDestroy");
                        }
                        Forget(c);
                    }
                    g.destroyed = true;
                }
                go.tr.Attach(null);
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (o is Component c)
            {
                if (c.live)
                {
                    c.live = false;
                    Send(c, "OnDisable");
                }
                if (c.awoken)
                {
                    Send(c, "OnDestroy");
                }
                Forget(c);
                c.go.comps.RemoveAll(x => ReferenceEquals(x, c));
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            c.live = false;
            if (c is MonoBehaviour mb)
            {
                StopRoutines(r => ReferenceEquals(r.owner, mb));
                CancelInvokes(mb, null);
            }
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            comps.RemoveAll(c => c.destroyed);
            routines.RemoveAll(r => r.done || r.stopped);
        }

        // ---- coroutines ----

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine is null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (owner.destroyed || !owner.go.activeInHierarchy || !owner.go.InScene)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var r = new Coroutine { owner = owner, name = name };
            r.stack.Push(routine);
            routines.Add(r);
            Advance(r);
            return r;
        }

        internal static void StopRoutines(Predicate<Coroutine> which)
        {
            foreach (var r in routines)
            {
                if (which(r))
                {
                    r.stopped = true;
                }
            }
        }

        // Runs the coroutine to its next wait (into nested IEnumerators at once).
        static void Advance(Coroutine r)
        {
            while (!r.stopped)
            {
                var top = r.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    r.done = true;
                    return;
                }
                if (r.stopped)
                {
                    return;
                }
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0)
                    {
                        r.done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                r.frame = frame;
                // Any yielded value other than WaitForSeconds, a Coroutine or an IEnumerator waits
                // one frame here, so a yielded WaitForFixedUpdate or WaitForEndOfFrame resumes in
                // the next frame's pass after Update; Unity resumes those after the fixed step or
                // at the end of the frame.
                r.wait = y switch
                {
                    WaitForSeconds w => Coroutine.Wait.Time,
                    Coroutine => Coroutine.Wait.Routine,
                    _ => Coroutine.Wait.Frame
                };
                r.until = y is WaitForSeconds s ? time + s.seconds : 0;
                r.waitFor = y as Coroutine;
                return;
            }
        }

        // The pass after Update.
        static void Resume()
        {
            foreach (var r in routines.ToArray())
            {
                if (r.done || r.stopped)
                {
                    continue;
                }
                bool ready = r.wait switch
                {
                    Coroutine.Wait.Time => frame > r.frame && time >= r.until - 1e-6,
                    Coroutine.Wait.Routine => frame > r.frame && r.waitFor.done,
                    _ => frame > r.frame
                };
                if (ready)
                {
                    Advance(r);
                }
            }
        }

        // ---- Invoke ----

        static void RunInvokes()
        {
            foreach (var c in invokes.ToArray())
            {
                if (c.dead || c.at > time + 1e-6)
                {
                    continue;
                }
                if (c.repeat < 0f)
                {
                    c.dead = true;
                    invokes.Remove(c);
                }
                else
                {
                    c.at = c.repeat > 0f ? c.at + c.repeat : time + 1e-5;
                }
                var m = FindMethod(c.owner.GetType(), c.name, 0);
                if (m is null || m.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + c.owner.GetType().Name + "." + c.name + " couldn't be called.");
                }
                else
                {
                    Send(c.owner, c.name);
                }
            }
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name)
        {
            invokes.RemoveAll(c =>
            {
                bool hit = ReferenceEquals(c.owner, owner) && (name is null || c.name == name);
                c.dead |= hit;
                return hit;
            });
        }
    }
}
