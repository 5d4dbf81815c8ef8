namespace UnityEngine {
    /// <summary>Sound is a named placeholder.</summary>
    public class AudioClip : Object { }
}
