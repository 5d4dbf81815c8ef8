namespace UnityEngine.UI {
    public class Selectable : Component {
        public bool interactable = true;
        public ColorBlock colors;

        /// <summary>Interactable, and so are the CanvasGroups above it.</summary>
        public bool IsInteractable() {
            for (Transform t = transform; !(t is null); t = t.parent) {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable) { return false; }
            }
            return interactable;
        }
    }
}
