namespace UnityEngine {
    public class RectTransform : Transform { }
}
