// Stand-in for Unity's UnityEngine.Events: UnityEvent keeps its listeners in order and Invoke calls each of them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        /// <summary>
        /// Only runtime listeners exist here; Unity's persistent calls set in the Inspector are not
        /// kept.
        /// </summary>
        [SerializeField] private List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { _calls.Add(call); }

        public void RemoveListener(UnityAction call) { _calls.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction call in _calls.ToArray()) call();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0>
    {
        [SerializeField] private List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { _calls.Add(call); }

        public void RemoveListener(UnityAction<T0> call) { _calls.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in _calls.ToArray()) call(arg0);
        }
    }
}
