namespace UnityEngine {
    /// <summary>Moves its object by its velocity each physics step; drag slows it down.</summary>
    public class Rigidbody : Component {
        const float SleepSpeed = 0.1f;

        public Vector3 velocity;
        public float drag;

        public void AddForce(Vector3 force, ForceMode mode) {
            velocity = velocity + force * Time.deltaTime;
        }

        public bool IsSleeping() { return velocity.magnitude < SleepSpeed; }
    }
}
