using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Place in the hierarchy; enumerates its children. World positions add up the parents'
    /// positions (no rotation or scale is applied).
    /// </summary>
    public class Transform : Component, IEnumerable {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;

        public Vector3 position {
            get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform is null ? value : value - parentTransform.position; }
        }

        public Transform parent {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount { get { return children.Count; } }

        /// <summary>Keeps the world position, as the engine does.</summary>
        public void SetParent(Transform newParent) {
            Vector3 world = position;
            Detach();
            parentTransform = newParent;
            if (!(newParent is null)) { newParent.children.Add(this); }
            position = world;
            Player.Wake(gameObject);
        }

        internal void Detach() {
            if (!(parentTransform is null)) { parentTransform.children.Remove(this); }
            parentTransform = null;
        }

        /// <summary>The direct child of that name.</summary>
        public Transform FindChild(string childName) {
            foreach (Transform child in children) {
                if (child.gameObject.name == childName) { return child; }
            }
            return null;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }
}
