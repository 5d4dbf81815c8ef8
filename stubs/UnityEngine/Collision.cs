namespace UnityEngine {
    /// <summary>Passed to OnCollisionEnter.</summary>
    public class Collision {
        internal Collision() { }
    }
}
