// Part of the outside services' stand-ins: runs their answers later, as a native plug-in or the
// store app answers after the call has returned. It lives for one run of the player.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PluginRunner : MonoBehaviour {
    private static PluginRunner current;
    private readonly List<KeyValuePair<float, Action>> waiting = new List<KeyValuePair<float, Action>>();
    private float clock;

    /// <summary>The runner of this run of the player, made when first needed.</summary>
    public static PluginRunner Current {
        get {
            if (current == null) {
                GameObject go = new GameObject("PluginRunner");
                DontDestroyOnLoad(go);
                current = go.AddComponent<PluginRunner>();
            }
            return current;
        }
    }

    public static void Later(float seconds, Action action) {
        PluginRunner runner = Current;
        runner.waiting.Add(new KeyValuePair<float, Action>(runner.clock + seconds, action));
    }

    void Update() {
        clock += Time.deltaTime;
        foreach (KeyValuePair<float, Action> item in waiting.ToArray()) {
            if (item.Key <= clock) {
                waiting.Remove(item);
                item.Value();
            }
        }
    }
}
