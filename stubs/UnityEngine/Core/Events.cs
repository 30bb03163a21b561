// Stands in for UnityEngine.Events: events that call the persistent listeners a view wires, as the Inspector would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        class Listener { public Object target; public MethodInfo method; public object[] args; public bool dynamic; }

        List<Listener> listeners = new List<Listener>();

        /// <summary>A listener calling method on target with args, or with the event's own value if dynamic.</summary>
        internal void AddPersistent(Object target, MethodInfo method, object[] args, bool dynamic)
        {
            listeners.Add(new Listener { target = target, method = method, args = args, dynamic = dynamic });
        }

        /// <summary>A copy of the event whose targets and arguments are mapped (into an instantiated clone).</summary>
        internal UnityEventBase Clone(Func<object, object> map)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            e.listeners = listeners.Select(l => new Listener { target = (Object)map(l.target), method = l.method, args = l.args.Select(map).ToArray(), dynamic = l.dynamic }).ToList();
            return e;
        }

        protected void Invoke(object[] values)
        {
            foreach (var l in listeners.ToArray())
                if (l.target != null) Player.Invoke(l.method, l.target, l.dynamic ? values : l.args);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void Invoke() { Invoke(new object[0]); }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) { Invoke(new object[] { arg0 }); }
    }
}
