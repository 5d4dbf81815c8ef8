namespace UnityEngine {
    /// <summary>A sphere around the object's position.</summary>
    public class SphereCollider : Collider {
        public float radius = 0.5f;
    }
}
