// Stand-in for UnityEngine.Events' UnityEvent and UnityAction (engine not available here).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Common base of the events; holds the runtime listeners (a clone starts with none).
    /// </summary>
    public abstract class UnityEventBase
    {
        protected readonly List<System.Delegate> listeners = new List<System.Delegate>();
    }

    /// <summary>
    /// An event without arguments; Invoke calls the listeners in the order they were added.
    /// </summary>
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (System.Delegate d in listeners.ToArray())
            {
                ((UnityAction)d)();
            }
        }
    }

    /// <summary>
    /// An event with one argument.
    /// </summary>
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            listeners.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (System.Delegate d in listeners.ToArray())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
