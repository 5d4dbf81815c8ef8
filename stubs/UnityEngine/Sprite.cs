namespace UnityEngine {
    /// <summary>Art is a named placeholder.</summary>
    public class Sprite : Object { }
}
