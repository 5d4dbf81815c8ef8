using UnityEngine;

/// <summary>
/// Keeps one instance across scene switches; a later duplicate destroys itself in Awake.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
    private static T instance;

    public static T Instance {
        get {
            if (instance == null) {
                instance = (T)FindObjectOfType(typeof(T));
            }
            return instance;
        }
    }

    protected virtual void Awake() {
        if (this != Instance) {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }
}
