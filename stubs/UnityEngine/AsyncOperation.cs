namespace UnityEngine {
    /// <summary>
    /// A scene load: progress climbs to 0.9 over a few frames and waits there while
    /// allowSceneActivation is false; then the scene switches.
    /// </summary>
    public class AsyncOperation {
        internal readonly string scene;
        public float progress;
        public bool allowSceneActivation = true;

        internal AsyncOperation(string scene) { this.scene = scene; }

        /// <summary>Run at the end of each frame; true once the scene may switch.</summary>
        internal bool Advance() {
            progress = progress + 0.3f < 0.9f ? progress + 0.3f : 0.9f;
            if (progress < 0.9f || !allowSceneActivation) { return false; }
            progress = 1f;
            return true;
        }
    }
}
