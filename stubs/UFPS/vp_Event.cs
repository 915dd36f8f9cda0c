// Stand-in for UFPS (first-person controller package): the player events that targets bind to by name.
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// One event of vp_FPPlayerEventHandler. Bind finds the target's member named prefix + event name
/// (any access, on its type or a base) and keeps delegates to it; Unbind drops them.
/// </summary>
public abstract class vp_Event
{
    private readonly string member;
    private readonly List<(object Target, Delegate[] Calls)> bindings = new List<(object, Delegate[])>();

    protected vp_Event(string member)
    {
        this.member = member;
    }

    internal void Bind(object target)
    {
        Unbind(target);
        const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            MemberInfo[] found = type.GetMember(member, flags);
            if (found.Length > 0)
            {
                bindings.Add((target, Delegates(found[0], target)));
                return;
            }
        }
    }

    internal void Unbind(object target)
    {
        bindings.RemoveAll(b => ReferenceEquals(b.Target, target));
    }

    /// <summary>A copy, oldest first, so callbacks may rebind.</summary>
    protected List<Delegate[]> Bound()
    {
        return bindings.ConvertAll(b => b.Calls);
    }

    protected abstract Delegate[] Delegates(MemberInfo found, object target);
}

/// <summary>Get reads the latest bound OnValue_ property (default when unbound); Set writes all.</summary>
public class vp_Value<T> : vp_Event
{
    public vp_Value(string name) : base("OnValue_" + name)
    {
    }

    protected override Delegate[] Delegates(MemberInfo found, object target)
    {
        PropertyInfo property = (PropertyInfo)found;
        return new Delegate[]
        {
            property.GetGetMethod(true)?.CreateDelegate(typeof(Func<T>), target),
            property.GetSetMethod(true)?.CreateDelegate(typeof(Action<T>), target)
        };
    }

    public T Get()
    {
        List<Delegate[]> bound = Bound();
        return bound.Count > 0 && bound[bound.Count - 1][0] is Func<T> getter ? getter() : default(T);
    }

    public void Set(T value)
    {
        foreach (Delegate[] calls in Bound())
        {
            (calls[1] as Action<T>)?.Invoke(value);
        }
    }
}

/// <summary>TryStart asks every bound OnAttempt_ method: true if there is one and all agree.</summary>
public class vp_Attempt<T> : vp_Event
{
    public vp_Attempt(string name) : base("OnAttempt_" + name)
    {
    }

    protected override Delegate[] Delegates(MemberInfo found, object target)
    {
        return new Delegate[] { ((MethodInfo)found).CreateDelegate(typeof(Func<T, bool>), target) };
    }

    public bool TryStart(T argument)
    {
        List<Delegate[]> bound = Bound();
        bool result = bound.Count > 0;
        foreach (Delegate[] calls in bound)
        {
            result = ((Func<T, bool>)calls[0])(argument) && result;
        }
        return result;
    }
}

/// <summary>Start calls every bound OnStart_ method.</summary>
public class vp_Activity : vp_Event
{
    public vp_Activity(string name) : base("OnStart_" + name)
    {
    }

    protected override Delegate[] Delegates(MemberInfo found, object target)
    {
        return new Delegate[] { ((MethodInfo)found).CreateDelegate(typeof(Action), target) };
    }

    public void Start()
    {
        foreach (Delegate[] calls in Bound())
        {
            ((Action)calls[0])();
        }
    }
}
