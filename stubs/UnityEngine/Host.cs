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

        /// <summary>
        /// Every Frame counts as this fixed 1/32 second, unlike Unity, where each frame's time is
        /// measured.
        /// </summary>
        public static float Step { get; } = 1f / 32;

        public static bool QuitRequested { get; set; }

        public static void Frame()
        {
            Time.frames++;
            Time.real += Step;
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
            List<Component> scene = Scene();
            foreach (Component component in scene)
            {
                if (component.live && !component.started)
                {
                    component.started = true;
                    Send(component, Start, null);
                }
            }
            foreach (Component component in scene)
            {
                if (component.live && component.started)
                {
                    Send(component, Update, null);
                }
            }
            foreach (Coroutine coroutine in routines.ToArray())
            {
                // Only a WWW that is not done holds a coroutine back, so any other yielded value
                // resumes it on the next frame, whereas Unity also honours waits such as
                // WaitForSeconds.
                if (!coroutine.dead && !(coroutine.wait is WWW download && !download.isDone))
                {
                    Advance(coroutine);
                }
            }
            routines.RemoveAll(coroutine => coroutine.dead);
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
            foreach (Component component in Scene())
            {
                if (component.live)
                {
                    Send(component, OnPause, new object[] { paused });
                }
            }
        }

        public static List<GameObject> Roots() => roots.ConvertAll(root => root.gameObject).FindAll(gameObject => gameObject);

        public static void Register(string path, Object asset) => Resources.registered[path] = asset;

        public static void Reset()
        {
            foreach (Transform root in roots.ToArray())
            {
                Kill(root.gameObject);
            }
            roots.Clear();
            pending.Clear();
            routines.Clear();
            pressed.Clear();
            down.Clear();
            Resources.registered.Clear();
            Resources.UnloadUnusedAssets();
            AudioSource.delayed.Clear();
            Time.real = 0;
            Time.timeScale = 1;
            QuitRequested = false;
        }

        /// <summary>Components on GameObjects active in hierarchy, roots in order, depth-first.</summary>
        internal static List<Component> Scene()
        {
            var list = new List<Component>();
            foreach (Transform root in roots)
            {
                if (root.gameObject.activeInHierarchy)
                {
                    Collect(root.gameObject, false, list, true);
                }
            }
            return list;
        }

        internal static T[] OfType<T>(List<Component> list)
        {
            var found = new List<T>();
            foreach (Component component in list)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// The components of gameObject and its children, depth-first. Unless all, inactive ones are
        /// skipped, but for those of the top object that the search is made on; below the top, an
        /// object's own flag tells, as its parent is known to be active.
        /// </summary>
        internal static void Collect(GameObject gameObject, bool all, List<Component> list, bool top)
        {
            if (all || top || gameObject.activeSelf)
            {
                list.AddRange(gameObject.components);
                if (all || !top || gameObject.activeInHierarchy)
                {
                    foreach (Transform child in gameObject.transform.children)
                    {
                        Collect(child.gameObject, all, list, false);
                    }
                }
            }
        }

        /// <summary>Brings the lifecycle of a GameObject's hierarchy up to date (Awake, OnEnable, OnDisable).</summary>
        internal static void Sync(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                Sync(component);
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                Sync(child.gameObject);
            }
        }

        internal static void Sync(Component component)
        {
            if (component.destroyed)
            {
                return;
            }
            if (!component.awoken && !component.dead && component.gameObject.activeInHierarchy)
            {
                component.awoken = true;
                Send(component, Awake, null);
            }
            bool active = !component.dead && component.gameObject.activeInHierarchy;
            bool turnedOn = component.awoken && active && (!(component is Behaviour behaviour) || behaviour.isEnabled);
            if (turnedOn != component.live)
            {
                component.live = turnedOn;
                component.Turned(turnedOn);
                Send(component, turnedOn ? OnEnable : OnDisable, null);
            }
            if (!active && component is MonoBehaviour script)
            {
                StopRoutines(script);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner, routine = routine };
            routines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in routines)
            {
                if (ReferenceEquals(coroutine.owner, owner))
                {
                    coroutine.dead = true;
                }
            }
        }

        private static void Advance(Coroutine coroutine)
        {
            try
            {
                if (coroutine.routine.MoveNext())
                {
                    coroutine.wait = coroutine.routine.Current;
                }
                else
                {
                    coroutine.dead = true;
                }
            }
            catch (Exception exception)
            {
                coroutine.dead = true;
                Console.Out.WriteLine(exception);
            }
        }

        private static void Send(Component component, int message, object[] args)
        {
            Type type = component.GetType();
            if (!methodCache.TryGetValue(type, out MethodInfo[] found))
            {
                found = new MethodInfo[messages.Length];
                for (int i = 0; i < messages.Length; i++)
                {
                    for (Type current = type; current != null && found[i] == null; current = current.BaseType)
                    {
                        foreach (MethodInfo method in current.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (method.Name == messages[i] && method.GetParameters().Length == (i == OnPause ? 1 : 0))
                            {
                                found[i] = method;
                                break;
                            }
                        }
                    }
                }
                methodCache[type] = found;
            }
            try
            {
                found[message]?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception exception)
            {
                Console.Out.WriteLine(exception);
            }
        }

        private static void Kill(Object obj)
        {
            // Destroying a Transform is silently ignored here, where Unity refuses it with an
            // error message.
            if (obj.destroyed || obj is Transform)
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                gameObject.destroying = true;
                Sync(gameObject);
                End(gameObject);
                (gameObject.transform.parent == null ? roots : gameObject.transform.parent.children).Remove(gameObject.transform);
                gameObject.transform.parent = null;
            }
            else if (obj is Component component)
            {
                component.dead = true;
                Sync(component);
                End(component);
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        private static void End(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                End(component);
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                End(child.gameObject);
            }
            gameObject.destroyed = true;
        }

        private static void End(Component component)
        {
            if (component.awoken && !component.destroyed)
            {
                Send(component, OnDestroy, null);
            }
            component.destroyed = true;
        }
    }

    public static class Time
    {
        internal static double real;
        internal static int frames;

        /// <summary>
        /// A fixed step times timeScale, unlike Unity's measured frame time.
        /// </summary>
        public static float deltaTime => Host.Step * timeScale;

        public static float unscaledDeltaTime => Host.Step;

        /// <summary>
        /// Advances only by Step on each Frame call, not with the wall clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)real;

        public static float timeScale { get; set; } = 1;

        public static int frameCount => frames;
    }

    public static class Input
    {
        /// <summary>
        /// A key given to Host.PressKey reads as down for exactly the next Frame, and no input
        /// device is read as in Unity.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => Host.down.Contains(key);
    }

    /// <summary>
    /// Only these four keys exist, unlike Unity's full KeyCode list.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27,
        B = 98,
        O = 111,
        T = 116
    }
}
