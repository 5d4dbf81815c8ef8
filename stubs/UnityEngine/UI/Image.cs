namespace UnityEngine.UI {
    public class Image : Graphic {
        public Sprite sprite;
    }
}
