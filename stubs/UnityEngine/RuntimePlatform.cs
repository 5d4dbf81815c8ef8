namespace UnityEngine {
    public enum RuntimePlatform {
        Android,
        IPhonePlayer
    }
}
