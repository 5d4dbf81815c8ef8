namespace UnityEngine.UI {
    public class Graphic : Component {
        public Color color = Color.white;
    }
}
