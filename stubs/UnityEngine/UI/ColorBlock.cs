namespace UnityEngine.UI {
    public struct ColorBlock {
        public Color pressedColor;
    }
}
