namespace UnityEngine {
    public static class Time {
        public static float deltaTime { get; internal set; }
        /// <summary>Seconds since the player started.</summary>
        public static float realtimeSinceStartup { get { return time; } }
        /// <summary>
        /// Summed frame times, also read as realtimeSinceStartup; Unity's is real time.
        /// </summary>
        internal static float time;
    }
}
