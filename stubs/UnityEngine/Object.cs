// Stand-in for the Unity engine: Object (null rules, Instantiate, Destroy, Find) and SerializeField.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Object
    {
        internal bool destroyed;
        private string nm = "";

        private static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        public virtual string name
        {
            get { return nm; }
            set { nm = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed;
            bool bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        /// <summary>Same object, or null compared with a destroyed object.</summary>
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other is null && destroyed);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject || original is Component)
            {
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                var sources = new List<Component>();
                GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
                GameObject copy = CloneTree(src, null, map, sources);
                copy.name = src.name + "(Clone)";
                foreach (Component c in sources)
                {
                    Component d = (Component)map[c];
                    foreach (FieldInfo f in SerializedFields(c.GetType()))
                    {
                        f.SetValue(d, MapValue(f.GetValue(c), map));
                    }
                    if (c is Behaviour b)
                    {
                        ((Behaviour)d).on = b.on;
                    }
                }
                Host.roots.Add(copy.transform);
                Host.Sync(copy);
                return (T)map[original];
            }
            T clone = (T)original.MemberwiseClone();
            clone.name = original.name + "(Clone)";
            return clone;
        }

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Host.pending.Add(obj);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return Host.Scene().Find(type.IsInstanceOfType);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.OfType<T>(Host.Scene());
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> sources)
        {
            var g = new GameObject(src.name, false);
            g.self = src.self;
            map[src] = g;
            map[src.transform] = g.transform;
            if (parent != null)
            {
                g.tr.par = parent;
                parent.kids.Add(g.tr);
            }
            foreach (Component c in src.comps)
            {
                if (c is Transform)
                {
                    continue;
                }
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.go = g;
                g.comps.Add(d);
                map[c] = d;
                sources.Add(c);
            }
            foreach (Transform k in src.tr.kids)
            {
                CloneTree(k.go, g.tr, map, sources);
            }
            return g;
        }

        private static object MapValue(object v, Dictionary<object, object> map)
        {
            if (v is Object)
            {
                return map.TryGetValue(v, out object c) ? c : v;
            }
            if (v is UnityEvent e)
            {
                var copy = (UnityEvent)Activator.CreateInstance(e.GetType(), true);
                foreach (UnityAction a in e.calls)
                {
                    copy.calls.Add(a.Target != null && map.TryGetValue(a.Target, out object t)
                        ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), t, a.Method)
                        : a);
                }
                return copy;
            }
            if (v is Array arr)
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(MapValue(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in list)
                {
                    copy.Add(MapValue(x, map));
                }
                return copy;
            }
            return v;
        }

        /// <summary>
        /// Fields Unity would serialize, from the type up to the engine's base classes: public or
        /// [SerializeField] ones for game types, every field for the engine's own components;
        /// never readonly or [NonSerialized] ones.
        /// </summary>
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out List<FieldInfo> list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        list.Add(f);
                    }
                }
            }
            fieldCache[type] = list;
            return list;
        }
    }
}
