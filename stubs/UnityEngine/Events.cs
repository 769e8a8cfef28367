// Stand-in for the Unity engine: UnityEvent. Persistent calls (the ones a scene sets up) name a
// target and a method and follow the target when its object is instantiated; AddListener calls
// are run-time only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        internal struct PersistentCall { public Object target; public string method; public object argument; }

        [NonSerialized] internal List<PersistentCall> persistent = new List<PersistentCall>();

        /// <summary>A call set up by the scene: target.method(argument), as the inspector does.</summary>
        public void AddPersistentListener(Object target, string method, object argument = null)
        {
            persistent.Add(new PersistentCall { target = target, method = method, argument = argument });
        }

        internal UnityEventBase CloneWith(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent = persistent.Select(p => new PersistentCall { target = remap(p.target), method = p.method, argument = p.argument }).ToList();
            return copy;
        }

        protected void InvokePersistent(object dynamicArg)
        {
            foreach (var p in persistent.ToList())
            {
                if (p.target == null) continue;
                var arg = p.argument ?? dynamicArg;
                var m = p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(x => x.Name == p.method && x.GetParameters().Length == (arg == null ? 0 : 1));
                if (m == null) throw new MissingMethodException(p.target.GetType().Name, p.method);
                m.Invoke(p.target, arg == null ? new object[0] : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType) });
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (var c in calls.ToList()) c();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        /// <summary>
        /// Unlike Unity, this Invoke runs only the AddListener calls: persistent listeners added to
        /// a UnityEvent&lt;T0&gt; are never called.
        /// </summary>
        public void Invoke(T0 arg)
        {
            foreach (var c in calls.ToList()) c(arg);
        }
    }

    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
}
