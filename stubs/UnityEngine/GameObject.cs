// Stand-in for the Unity engine: GameObject, Component, Transform, Behaviour, MonoBehaviour (no renderer, no physics).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroying;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool atRoot)
        {
            this.name = name;
            // Every object gets a RectTransform here, whereas Unity gives a plain Transform to an
            // object made with new GameObject.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            if (atRoot)
            {
                Host.roots.Add(transform);
            }
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => !destroying && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf != value)
            {
                activeSelf = value;
                Host.Sync(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            foreach (var field in SerializedFields(type))
            {
                Type fieldType = field.FieldType;
                if (field.GetValue(component) != null)
                {
                    continue;
                }
                if (fieldType.IsArray)
                {
                    field.SetValue(component, Array.CreateInstance(fieldType.GetElementType(), 0));
                }
                else if ((fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>)) || typeof(Events.UnityEvent).IsAssignableFrom(fieldType))
                {
                    field.SetValue(component, Activator.CreateInstance(fieldType, true));
                }
            }
            component.gameObject = this;
            components.Add(component);
            Host.Sync(component);
            return component;
        }

        public T GetComponent<T>()
        {
            T[] all = Host.OfType<T>(components);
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
            // Inactive parents are searched too, unlike Unity, whose GetComponentInParent<T>()
            // returns only components on active objects.
            for (Transform current = transform; current != null; current = current.parent)
            {
                T component = current.gameObject.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default;
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool live;
        internal bool started;
        internal bool dead;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        /// <summary>Called when the component starts or stops being enabled and active.</summary>
        internal virtual void Turned(bool on)
        {
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// worldPositionStays is ignored because this stub keeps no positions, whereas Unity uses
        /// it to keep or drop the world position.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(this.parent, parent))
            {
                return;
            }
            (this.parent == null ? Host.roots : this.parent.children).Remove(this);
            this.parent = parent;
            (parent == null ? Host.roots : parent.children).Add(this);
            Host.Sync(gameObject);
        }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray())
            {
                child.SetParent(null, true);
            }
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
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
