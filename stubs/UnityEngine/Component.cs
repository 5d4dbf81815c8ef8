using System;

namespace UnityEngine {
    public class Component : Object {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        /// <summary>
        /// Read-only here; Unity's Component.tag can also be set.
        /// </summary>
        public string tag { get { return owner.tag; } }
        public Rigidbody rigidbody { get { return owner.GetComponent<Rigidbody>(); } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        /// <summary>The first T on this object or on an active object below it.</summary>
        public T GetComponentInChildren<T>() {
            T found = owner.GetComponent<T>();
            if (found != null) { return found; }
            foreach (Transform child in transform) {
                if (child.gameObject.activeInHierarchy) {
                    found = child.GetComponentInChildren<T>();
                    if (found != null) { return found; }
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null) { owner.SendMessage(methodName, value); }
    }
}
