namespace UnityEngine {
    /// <summary>
    /// No members, unlike Unity's Canvas.
    /// </summary>
    public class Canvas : Component { }
}
