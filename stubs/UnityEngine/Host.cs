// Stand-in for the Unity engine: the player loop (Host, for the host program only), Time and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Object> pending = new List<Object>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly List<Coroutine> routines = new List<Coroutine>();
        private static readonly string[] messages = { "Awake", "OnEnable", "Start", "Update", "OnDisable", "OnDestroy", "OnApplicationPause" };
        private static readonly Dictionary<Type, MethodInfo[]> methodCache = new Dictionary<Type, MethodInfo[]>();
        private const int Awake = 0, OnEnable = 1, Start = 2, Update = 3, OnDisable = 4, OnDestroy = 5, OnPause = 6;

        public static float Step { get; set; } = 1f / 32;

        public static bool QuitRequested { get; set; }

        public static void Frame()
        {
            Time.frames++;
            Time.real += Step;
            Time.scaled += Step * Time.timeScale;
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
            List<Component> scene = Scene();
            foreach (Component c in scene)
            {
                if (c.live && !c.started)
                {
                    c.started = true;
                    Send(c, Start, null);
                }
            }
            foreach (Component c in scene)
            {
                if (c.live && c.started)
                {
                    Send(c, Update, null);
                }
            }
            foreach (Coroutine co in routines.ToArray())
            {
                if (!co.dead && !(co.wait is WWW w && !w.isDone))
                {
                    Advance(co);
                }
            }
            routines.RemoveAll(co => co.dead);
            AudioSource.Tick();
            for (int i = 0; i < pending.Count; i++)
            {
                Kill(pending[i]);
            }
            pending.Clear();
        }

        public static void Run(float seconds)
        {
            double end = Time.real + seconds - 1e-6;
            while (Time.real < end)
            {
                Frame();
            }
        }

        public static void PressKey(KeyCode key) => pressed.Add(key);

        public static void SendApplicationPause(bool paused)
        {
            foreach (Component c in Scene())
            {
                if (c.live)
                {
                    Send(c, OnPause, new object[] { paused });
                }
            }
        }

        public static List<GameObject> Roots() => roots.ConvertAll(t => t.go).FindAll(g => g);

        public static void Register(string path, Object asset) => Resources.registered[path] = asset;

        public static void Reset()
        {
            foreach (Transform t in roots.ToArray())
            {
                Kill(t.go);
            }
            roots.Clear();
            pending.Clear();
            routines.Clear();
            pressed.Clear();
            down.Clear();
            Resources.registered.Clear();
            Resources.UnloadUnusedAssets();
            AudioSource.delayed.Clear();
            Time.real = Time.scaled = 0;
            Time.timeScale = 1;
            QuitRequested = false;
        }

        /// <summary>Components on GameObjects active in hierarchy, roots in order, depth-first.</summary>
        internal static List<Component> Scene()
        {
            var list = new List<Component>();
            foreach (Transform t in roots)
            {
                Collect(t.go, false, list, false);
            }
            return list;
        }

        internal static T[] OfType<T>(List<Component> list)
        {
            var found = new List<T>();
            foreach (Component c in list)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// The components of g and its children, depth-first. Unless all, inactive ones are skipped,
        /// but for those of the top object the search is made on.
        /// </summary>
        internal static void Collect(GameObject g, bool all, List<Component> list, bool top)
        {
            if (all || top || g.activeInHierarchy)
            {
                list.AddRange(g.comps);
                foreach (Transform k in g.tr.kids)
                {
                    Collect(k.go, all, list, false);
                }
            }
        }

        /// <summary>Brings the lifecycle of a GameObject's hierarchy up to date (Awake, OnEnable, OnDisable).</summary>
        internal static void Sync(GameObject g)
        {
            foreach (Component c in g.comps.ToArray())
            {
                Sync(c);
            }
            foreach (Transform k in g.tr.kids.ToArray())
            {
                Sync(k.go);
            }
        }

        internal static void Sync(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (!c.awoken && !c.dead && c.go.activeInHierarchy)
            {
                c.awoken = true;
                Send(c, Awake, null);
            }
            bool active = !c.dead && c.go.activeInHierarchy;
            bool on = c.awoken && active && (!(c is Behaviour b) || b.on);
            if (on != c.live)
            {
                c.live = on;
                c.Turned(on);
                Send(c, on ? OnEnable : OnDisable, null);
            }
            if (!active && c is MonoBehaviour m)
            {
                StopRoutines(m);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner || !owner.go.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            routines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in routines)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.dead = true;
                }
            }
        }

        private static void Advance(Coroutine co)
        {
            try
            {
                if (co.routine.MoveNext())
                {
                    co.wait = co.routine.Current;
                }
                else
                {
                    co.dead = true;
                }
            }
            catch (Exception e)
            {
                co.dead = true;
                Console.Out.WriteLine(e);
            }
        }

        private static void Send(Component c, int message, object[] args)
        {
            Type type = c.GetType();
            if (!methodCache.TryGetValue(type, out MethodInfo[] found))
            {
                found = new MethodInfo[messages.Length];
                for (int i = 0; i < messages.Length; i++)
                {
                    for (Type t = type; t != null && found[i] == null; t = t.BaseType)
                    {
                        foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (m.Name == messages[i] && m.GetParameters().Length == (i == OnPause ? 1 : 0))
                            {
                                found[i] = m;
                                break;
                            }
                        }
                    }
                }
                methodCache[type] = found;
            }
            try
            {
                found[message]?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Console.Out.WriteLine(e);
            }
        }

        private static void Kill(Object obj)
        {
            if (obj.destroyed || obj is Transform)
            {
                return;
            }
            if (obj is GameObject g)
            {
                g.dying = true;
                Sync(g);
                End(g);
                (g.tr.par == null ? roots : g.tr.par.kids).Remove(g.tr);
                g.tr.par = null;
            }
            else if (obj is Component c)
            {
                c.dead = true;
                Sync(c);
                End(c);
                c.go.comps.Remove(c);
            }
            obj.destroyed = true;
        }

        private static void End(GameObject g)
        {
            foreach (Component c in g.comps.ToArray())
            {
                End(c);
            }
            foreach (Transform k in g.tr.kids.ToArray())
            {
                End(k.go);
            }
            g.destroyed = true;
        }

        private static void End(Component c)
        {
            if (c.awoken && !c.destroyed)
            {
                Send(c, OnDestroy, null);
            }
            c.destroyed = true;
        }
    }

    public static class Time
    {
        internal static double scaled;
        internal static double real;
        internal static int frames;

        public static float deltaTime => Host.Step * timeScale;

        public static float unscaledDeltaTime => Host.Step;

        public static float time => (float)scaled;

        public static float realtimeSinceStartup => (float)real;

        public static float timeScale { get; set; } = 1;

        public static int frameCount => frames;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Host.down.Contains(key);
    }

    public enum KeyCode
    {
        Escape = 27,
        B = 98,
        O = 111,
        T = 116
    }
}
