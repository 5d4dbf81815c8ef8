namespace UnityEngine {
    /// <summary>Buttons below a group that is not interactable can't be clicked.</summary>
    public class CanvasGroup : Component {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
