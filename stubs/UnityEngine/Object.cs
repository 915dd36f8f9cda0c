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

        private static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        public virtual string name { get; set; } = "";

        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = a is null || a.destroyed;
            bool bIsNull = b is null || b.destroyed;
            return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !(obj is null) && !obj.destroyed;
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
                GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
                GameObject copy = CloneTree(source, null, map, sources);
                copy.name = source.name + "(Clone)";
                foreach (Component component in sources)
                {
                    Component copied = (Component)map[component];
                    foreach (FieldInfo field in SerializedFields(component.GetType()))
                    {
                        field.SetValue(copied, MapValue(field.GetValue(component), map));
                    }
                    if (component is Behaviour behaviour)
                    {
                        ((Behaviour)copied).isEnabled = behaviour.isEnabled;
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

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> sources)
        {
            var clone = new GameObject(source.name, false);
            clone.activeSelf = source.activeSelf;
            map[source] = clone;
            map[source.transform] = clone.transform;
            if (parent != null)
            {
                clone.transform.parent = parent;
                parent.children.Add(clone.transform);
            }
            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                var copied = (Component)Activator.CreateInstance(component.GetType(), true);
                copied.gameObject = clone;
                clone.components.Add(copied);
                map[component] = copied;
                sources.Add(component);
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, clone.transform, map, sources);
            }
            return clone;
        }

        private static object MapValue(object value, Dictionary<object, object> map)
        {
            if (value is Object)
            {
                return map.TryGetValue(value, out object copied) ? copied : value;
            }
            if (value is UnityEvent unityEvent)
            {
                var copy = (UnityEvent)Activator.CreateInstance(unityEvent.GetType(), true);
                foreach (UnityAction call in unityEvent.calls)
                {
                    copy.calls.Add(call.Target != null && map.TryGetValue(call.Target, out object target)
                        ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method)
                        : call);
                }
                return copy;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(MapValue(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(MapValue(item, map));
                }
                return copy;
            }
            // Other values, plain serializable class instances among them, are shared by reference
            // with the original, whereas Unity's Instantiate gives the copy its own instances.
            return value;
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
            for (Type current = type; current != typeof(MonoBehaviour) && current != typeof(Behaviour) && current != typeof(Component); current = current.BaseType)
            {
                bool engine = current.Namespace != null && current.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo field in current.GetFields(flags))
                {
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)) && (engine || field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    {
                        list.Add(field);
                    }
                }
            }
            fieldCache[type] = list;
            return list;
        }
    }
}
