namespace UnityEngine {
    /// <summary>
    /// Only isTrigger, unlike Unity's Collider.
    /// </summary>
    public class Collider : Component {
        public bool isTrigger;
    }
}
