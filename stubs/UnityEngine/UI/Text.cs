namespace UnityEngine.UI {
    public class Text : Graphic {
        public string text = string.Empty;
        public int fontSize = 14;
        public Font font;
    }
}
