namespace UnityEngine {
    public struct RaycastHit {
        public Collider collider;
    }
}
