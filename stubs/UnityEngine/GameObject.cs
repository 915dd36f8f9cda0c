// Stand-in for the Unity engine: GameObject, Component, Transform, Behaviour, MonoBehaviour (no renderer, no physics).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal readonly RectTransform tr = new RectTransform();
        internal bool self = true;
        internal bool dying;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool atRoot)
        {
            this.name = name;
            tr.go = this;
            comps.Add(tr);
            if (atRoot)
            {
                Host.roots.Add(tr);
            }
        }

        public Transform transform => tr;

        public GameObject gameObject => this;

        public bool activeSelf => self;

        public bool activeInHierarchy => !dying && self && (tr.par == null || tr.par.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self != value)
            {
                self = value;
                Host.Sync(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            foreach (var f in SerializedFields(type))
            {
                Type t = f.FieldType;
                if (f.GetValue(c) != null)
                {
                    continue;
                }
                if (t.IsArray)
                {
                    f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if ((t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || typeof(Events.UnityEvent).IsAssignableFrom(t))
                {
                    f.SetValue(c, Activator.CreateInstance(t, true));
                }
            }
            c.go = this;
            comps.Add(c);
            Host.Sync(c);
            return c;
        }

        public T GetComponent<T>()
        {
            T[] all = Host.OfType<T>(comps);
            return all.Length > 0 ? all[0] : default;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<Component>();
            Host.Collect(this, includeInactive, found, true);
            return Host.OfType<T>(found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.par)
            {
                T c = t.go.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        internal bool live;
        internal bool started;
        internal bool dead;

        public GameObject gameObject => go;

        public Transform transform => go.tr;

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public T GetComponent<T>() => go.GetComponent<T>();

        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();

        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        /// <summary>Called when the component starts or stops being enabled and active.</summary>
        internal virtual void Turned(bool on)
        {
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform par;
        internal readonly List<Transform> kids = new List<Transform>();

        public Transform parent => par;

        public int childCount => kids.Count;

        public Transform GetChild(int index) => kids[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(par, parent))
            {
                return;
            }
            (par == null ? Host.roots : par.kids).Remove(this);
            par = parent;
            (par == null ? Host.roots : par.kids).Add(this);
            Host.Sync(go);
        }

        public void DetachChildren()
        {
            foreach (Transform k in kids.ToArray())
            {
                k.SetParent(null);
            }
        }

        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
        internal bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    Host.Sync(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine);

        public void StopAllCoroutines() => Host.StopRoutines(this);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal bool dead;

        internal Coroutine()
        {
        }
    }
}
