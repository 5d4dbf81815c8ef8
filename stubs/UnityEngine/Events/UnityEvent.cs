using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
    /// <summary>
    /// No RemoveListener or RemoveAllListeners, unlike Unity's UnityEvent.
    /// </summary>
    public class UnityEvent {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke() {
            foreach (UnityAction call in calls.ToArray()) { call(); }
        }

        /// <summary>For Instantiate: listeners on objects of the copied hierarchy move to the copy.</summary>
        internal UnityEvent Copy(Func<object, object> map) {
            UnityEvent copy = new UnityEvent();
            foreach (UnityAction call in calls) {
                object target = call.Target == null ? null : map(call.Target);
                copy.calls.Add(target == call.Target ? call : (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method));
            }
            return copy;
        }
    }
}
