// Engine stand-in: a plain replacement for the Unity engine, with only the types and members
// that this project's scripts use. No renderer, no real physics, no animation clips, no editor.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine {
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null, as in the engine.
    /// </summary>
    public class Object {
        public string name;
        [NonSerialized] internal bool destroyed;

        public static bool operator ==(Object a, Object b) {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) { return aNull && bNull; }
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Copies a GameObject with its children and its components' public and [SerializeField]
        /// fields; references inside the copied hierarchy point at the copy.
        /// </summary>
        public static Object Instantiate(Object original) {
            GameObject src = (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(src, map);
            foreach (KeyValuePair<object, object> pair in map) {
                if (pair.Key is Component from && !(from is Transform)) {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            copy.isPrefab = false;
            Player.Wake(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map) {
            GameObject go = new GameObject(src.name, src.transform is RectTransform ? new Type[] { typeof(RectTransform) } : new Type[0]);
            go.isPrefab = true; // not run until the whole copy is filled
            go.layer = src.layer;
            go.tag = src.tag;
            go.activeSelf = src.activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localEulerAngles = src.transform.localEulerAngles;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components) {
                if (!(c is Transform)) {
                    map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType()));
                }
            }
            foreach (Transform child in src.transform) {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.isPrefab = false;
                childCopy.transform.SetParent(go.transform);
                childCopy.transform.localPosition = child.localPosition;
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map) {
            Assembly engine = typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    bool serialized = t.Assembly == engine || f.IsPublic || f.IsDefined(typeof(SerializeField));
                    if (serialized && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly) {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<object, object> map) {
            if (value is Object o) {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            if (value is Array array) {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is UnityEvent e) {
                return e.Copy(target => map.TryGetValue(target, out object mapped) ? mapped : target);
            }
            return value;
        }

        /// <summary>Removed at the end of the frame.</summary>
        public static void Destroy(Object obj) { Player.toDestroy.Add(obj); }
        public static void DestroyObject(Object obj) { Destroy(obj); }

        /// <summary>The first component of that type on an active object of the scene.</summary>
        public static Object FindObjectOfType(Type type) {
            foreach (GameObject go in Player.objects) {
                if (go.activeInHierarchy) {
                    foreach (Component c in go.components) {
                        if (type.IsInstanceOfType(c)) { return c; }
                    }
                }
            }
            return null;
        }

        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target is Component c ? c.gameObject : (GameObject)target;
            go.keep = true;
        }
    }
}
