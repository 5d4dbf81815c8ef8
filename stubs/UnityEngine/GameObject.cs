using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// Lacks Unity's Find, CompareTag and GetComponentInChildren on GameObject.
    /// </summary>
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        internal bool keep;

        public Transform transform { get; private set; }
        public int layer;
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name) : this(name, new Type[0]) { }

        /// <summary>An object in the scene; with typeof(RectTransform) its transform is a RectTransform.</summary>
        public GameObject(string name, params Type[] components) {
            this.name = name;
            transform = (Transform)Attach(Array.IndexOf(components, typeof(RectTransform)) < 0 ? new Transform() : new RectTransform());
            Player.objects.Add(this);
            foreach (Type t in components) {
                if (t != typeof(RectTransform)) { AddComponent(t); }
            }
        }

        /// <summary>Active itself, under active parents, and not part of a prefab.</summary>
        public bool activeInHierarchy {
            get {
                if (!activeSelf || destroyed) { return false; }
                Transform parent = transform.parent;
                return parent is null ? !isPrefab : parent.gameObject.activeInHierarchy;
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) {
            Component c = Attach((Component)Activator.CreateInstance(type));
            Player.Wake(this);
            return c;
        }

        internal Component Attach(Component c) {
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour b) { Player.behaviours.Add(b); }
            return c;
        }

        public T GetComponent<T>() {
            foreach (Component c in components) {
                if (c is T found) { return found; }
            }
            return default(T);
        }

        public void SetActive(bool value) {
            activeSelf = value;
            if (value) { Player.Wake(this); }
        }

        /// <summary>Calls the named method, public or private, on each script of the object.</summary>
        public void SendMessage(string methodName, object value = null) {
            if (!activeInHierarchy) { return; }
            bool received = false;
            foreach (Component c in components.ToArray()) {
                MethodInfo m = c is MonoBehaviour ? (Player.FindMethod(c.GetType(), methodName, 1) ?? Player.FindMethod(c.GetType(), methodName, 0)) : null;
                if (m != null) {
                    received = true;
                    Player.Invoke(c, m, m.GetParameters().Length == 0 ? null : new object[] { value });
                }
            }
            if (!received) { Debug.LogError("SendMessage " + methodName + " has no receiver!"); }
        }
    }
}
