// Stand-in for Unity's SceneManagement and UnityEvents (UnityEngine.SceneManagement,
// UnityEngine.Events): scenes are builders registered by the host, loaded at the end of a frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; }

        internal Scene(string name)
        {
            this.name = name;
        }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string current = "";
        static string pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // Stand-in only: the code that builds a scene's objects.
        public static void Register(string name, Action build)
        {
            builders[name] = build;
        }

        // Takes effect at the end of the current (or next) frame.
        public static void LoadScene(string name)
        {
            if (!builders.ContainsKey(name))
            {
                Console.Error.WriteLine("error: Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            pending = name;
        }

        public static Scene GetActiveScene()
        {
            // Before the first load the name is empty, whereas in Unity a scene is always loaded
            // and active.
            return new Scene(current);
        }

        internal static void RunPendingLoad()
        {
            if (pending == null)
            {
                return;
            }
            string name = pending;
            pending = null;
            foreach (GameObject g in Engine.objects.ToArray())
            {
                if (!g.destroyed && g.rect.parentT is null && !g.dontDestroy)
                {
                    Engine.DestroyNow(g);
                }
            }
            Engine.FlushDestroys();
            try
            {
                builders[name]();
            }
            catch (Exception e)
            {
                Engine.Report(e, "building scene " + name);
            }
            Engine.FlushDestroys();
            current = name;
            UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
            if (handlers == null)
            {
                return;
            }
            foreach (UnityAction<Scene, LoadSceneMode> h in handlers.GetInvocationList())
            {
                try
                {
                    // The mode is always Single because LoadScene here takes no mode, while
                    // Unity's LoadScene also accepts LoadSceneMode.Additive, which keeps the
                    // scenes already loaded.
                    h(new Scene(name), LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Engine.Report(e, "sceneLoaded");
                }
            }
        }

        internal static void ResetState()
        {
            current = "";
            pending = null;
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            if (call != null)
            {
                calls.Add(call);
            }
        }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }
}
