// Stand-in for Unity's player loop (UnityEngine): the stand-in-only Engine (frames, taps, reset),
// plus Time, Input and Application. Messages are found by name via reflection. Plain C#.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        const double Eps = 1e-6;

        // Live objects and components, in creation order.
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static double time;
        internal static bool tapNow;
        static bool tapPending;

        // Exceptions thrown by scripts inside engine calls (also printed to stderr), as Unity logs them.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public double repeat;
        }

        // Input.GetMouseButtonDown(0) is true during the next frame only.
        public static void Tap()
        {
            tapPending = true;
        }

        // One frame: Start, physics, Update, invokes, coroutines, destroys, then a pending load.
        public static void Step(float dt)
        {
            Time.frameCount++;
            tapNow = tapPending;
            tapPending = false;
            // Unity measures the frame's real duration; here the caller's dt, scaled by timeScale,
            // becomes deltaTime, so Step(0.02f) at timeScale 0.5 advances time by 0.01.
            Time.deltaTime = dt * Time.timeScale;
            time += Time.deltaTime;

            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.started && mb.isOn && !mb.destroyed && !mb.dying)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            Physics2D.Step(Time.deltaTime);
            // This loop sends only Start and Update; Unity also sends FixedUpdate and LateUpdate
            // each frame.
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.started && mb.isOn && !mb.destroyed && !mb.dying)
                {
                    Send(mb, "Update");
                }
            }
            RunInvokes();
            RunCoroutines();
            FlushDestroys();
            SceneManager.RunPendingLoad();
            tapNow = false;
        }

        // For tests: drops everything silently; registered scene builders stay.
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
            }
            foreach (Component c in components)
            {
                c.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            pendingDestroys.Clear();
            invokes.Clear();
            foreach (Coroutine c in coroutines)
            {
                c.done = true;
            }
            coroutines.Clear();
            time = 0;
            Time.timeScale = 1f;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            tapNow = tapPending = false;
            SceneManager.ResetState();
            Physics2D.ResetState();
            Application.quitRequested = false;
            Exceptions.Clear();
        }

        internal static void Report(Exception e, string where)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Exceptions.Add(e);
            Console.Error.WriteLine("error: exception in " + where + ": " + e);
        }

        // A message method by name, any access, on the script's type chain; 0 parameters, or 1
        // taking argType when argType is given.
        internal static MethodInfo FindMethod(Type type, string name, Type argType)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && argType != null && ps[0].ParameterType.IsAssignableFrom(argType)))
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, arg?.GetType());
            if (m != null)
            {
                Call(mb, m, arg);
            }
        }

        static void Call(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine)
                {
                    StartCoroutine(mb, routine);
                }
            }
            catch (Exception e)
            {
                Report(e, mb.GetType().Name + "." + m.Name);
            }
        }

        // Wakes or puts to sleep a hierarchy after an activation change, top-down, components in
        // the order they were added.
        internal static void Propagate(GameObject g)
        {
            if (g.destroyed)
            {
                return;
            }
            foreach (Component c in g.components.ToArray())
            {
                c.Refresh();
            }
            foreach (Transform child in g.rect.children.ToArray())
            {
                if (child.go.activeFlag)
                {
                    Propagate(child.go);
                }
            }
        }

        internal static void StopAll(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines)
            {
                if (ReferenceEquals(c.owner, mb))
                {
                    c.done = true;
                }
            }
            invokes.RemoveAll(e => ReferenceEquals(e.owner, mb));
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
        {
            if (mb.destroyed)
            {
                return;
            }
            invokes.Add(new InvokeEntry { owner = mb, method = method, due = time + delay, repeat = repeat });
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (time + Eps < e.due || !invokes.Contains(e))
                {
                    continue;
                }
                if (e.owner.destroyed || !e.owner.go.activeInHierarchy)
                {
                    invokes.Remove(e);
                    continue;
                }
                if (e.repeat >= 0)
                {
                    e.due += Math.Max(e.repeat, 0.0);
                }
                else
                {
                    invokes.Remove(e);
                }
                MethodInfo m = FindMethod(e.owner.GetType(), e.method, null);
                if (m == null)
                {
                    Console.Error.WriteLine("error: Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                    continue;
                }
                Call(e.owner, m, null);
            }
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (mb.destroyed || mb.dying || !mb.go.activeInHierarchy)
            {
                Console.Error.WriteLine("error: Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(mb, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        // Runs to the next yield and records what it waits for.
        static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e, "coroutine of " + c.owner.GetType().Name);
                more = false;
            }
            if (!more || c.done)
            {
                c.done = true;
                return;
            }
            object y = c.routine.Current;
            c.yieldedFrame = Time.frameCount;
            c.resumeAt = 0;
            // Only WaitForSeconds delays a coroutine here; any other yielded value, such as a
            // nested IEnumerator or Coroutine, resumes it on the next frame, whereas Unity waits
            // for a nested routine to finish.
            if (y is WaitForSeconds w)
            {
                c.resumeAt = time + w.seconds;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.yieldedFrame == Time.frameCount || time + Eps < c.resumeAt)
                {
                    continue;
                }
                Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Destroy ----

        internal static void RequestDestroy(Object obj)
        {
            if (!(obj is null) && !obj.destroyed && !pendingDestroys.Contains(obj))
            {
                pendingDestroys.Add(obj);
            }
        }

        // Destroys everything requested so far (and whatever those destroys request).
        internal static void FlushDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                Object[] batch = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        // OnDisable (if enabled and active), then OnDestroy (if awoken), then gone.
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            var comps = new List<Component>();
            GameObject root = obj as GameObject;
            if (root is object)
            {
                var gos = new List<GameObject>();
                CollectObjects(root, gos);
                foreach (GameObject g in gos)
                {
                    comps.AddRange(g.components);
                }
                Die(comps);
                foreach (GameObject g in gos)
                {
                    g.destroyed = true;
                }
                if (root.rect.parentT is object)
                {
                    root.rect.parentT.children.Remove(root.rect);
                }
            }
            else if (obj is Transform)
            {
                Console.Error.WriteLine("error: Destroying the transform component is not permitted.");
            }
            else if (obj is Component c)
            {
                comps.Add(c);
                Die(comps);
                c.go.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Die(List<Component> comps)
        {
            foreach (Component c in comps)
            {
                c.dying = true;
            }
            foreach (Component c in comps)
            {
                c.Refresh();
            }
            foreach (Component c in comps)
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    Send(mb, "OnDestroy");
                }
            }
            foreach (Component c in comps)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    StopAll(mb);
                }
            }
        }

        static void CollectObjects(GameObject g, List<GameObject> list)
        {
            list.Add(g);
            foreach (Transform child in g.rect.children)
            {
                CollectObjects(child.go, list);
            }
        }
    }

    /// <summary>
    /// Holds only these members; Unity's Time also has unscaled and fixed-step values.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        // Scaled time since start; stands still while timeScale is 0.
        public static float time
        {
            get { return (float)Engine.time; }
        }
    }

    public static class Input
    {
        // Button 0 is down during the frame after Engine.Tap().
        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 can read as down, and only after Engine.Tap; Unity reads the real
            // mouse for every button.
            return button == 0 && Engine.tapNow;
        }
    }

    public static class Application
    {
        // Set by Quit(); the host ends the program.
        public static bool quitRequested;

        public static string loadedLevelName
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        /// <summary>
        /// Only sets quitRequested and returns; Unity shuts the player down.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Prints the address to standard output; Unity hands it to the system to open.
            Console.Out.WriteLine("open url: " + url);
        }
    }
}
