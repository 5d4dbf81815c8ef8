namespace UnityEngine.UI {
    public class ScrollRect : Component {
        public float verticalNormalizedPosition;
    }
}
