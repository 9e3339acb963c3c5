// Engine stand-in: UnityEvent with runtime listeners.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public partial class UnityEvent
    {
        event UnityAction listeners;
        public void AddListener(UnityAction call) => listeners += call;
        /// <summary>
        /// With a listener added twice this removes one copy, while Unity's RemoveListener removes
        /// every match.
        /// </summary>
        public void RemoveListener(UnityAction call) => listeners -= call;
        public void RemoveAllListeners() => listeners = null;
        public void Invoke() => listeners?.Invoke();
    }

    public partial class UnityEvent<T0>
    {
        event UnityAction<T0> listeners;
        public void AddListener(UnityAction<T0> call) => listeners += call;
        public void RemoveListener(UnityAction<T0> call) => listeners -= call;
        public void RemoveAllListeners() => listeners = null;
        public void Invoke(T0 arg0) => listeners?.Invoke(arg0);
    }
}
