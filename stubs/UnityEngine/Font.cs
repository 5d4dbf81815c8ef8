namespace UnityEngine {
    /// <summary>
    /// No members, unlike Unity's Font.
    /// </summary>
    public class Font : Object { }
}
