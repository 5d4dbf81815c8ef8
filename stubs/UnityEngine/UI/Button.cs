using UnityEngine.Events;

namespace UnityEngine.UI {
    /// <summary>The host invokes onClick for a click while the button is interactable and active.</summary>
    public class Button : Selectable {
        public UnityEvent onClick = new UnityEvent();
    }
}
