namespace UnityEngine {
    /// <summary>The mouse as the host sets it for the frame (Player.Drag).</summary>
    public static class Input {
        internal static bool down;
        internal static bool up;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
    }
}
