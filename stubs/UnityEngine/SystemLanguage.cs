namespace UnityEngine {
    public enum SystemLanguage {
        English,
        Japanese
    }
}
