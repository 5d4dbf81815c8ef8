using UnityEngine;

/// <summary>
/// Stands for an animation clip's event, which the scene's clip would send: sends the message
/// once the clip's length has passed.
/// </summary>
public class ClipEvent : MonoBehaviour {
    public float clipLength;
    public string message;
    private float elapsed;

    void Update() {
        elapsed += Time.deltaTime;
        if (clipLength <= elapsed) {
            clipLength = float.MaxValue;
            SendMessage(message);
        }
    }
}
