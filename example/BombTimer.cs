using UnityEngine;

/// <summary>
/// Placeholder for the main game's bomb timer on a crate: records the count it is started with.
/// </summary>
public class BombTimer : MonoBehaviour {
    public int count;

    public void StartTimer(int num) {
        count = num;
        Debug.Log("BombTimer started: " + num);
    }
}
