// Stand-in for the ad network's reward video: ready a moment after it is loaded; it plays for a
// while and reports that it was watched to the end, unless a test's own call to SkipNextVideo
// makes it report a skip.
using System;
using UnityEngine;

public class RewardVideoAd {
    private const float PLAY_SEC = 15f;
    private static bool skipNext;

    public bool IsReady { get; private set; }

    /// <summary>Only a test calls this: the next video is skipped.</summary>
    public static void SkipNextVideo() { skipNext = true; }

    public void Load() {
        PluginRunner.Later(1f, () => IsReady = true);
    }

    public void Show(Action<bool> onClosed) {
        bool watched = IsReady && !skipNext;
        Debug.Log("Ad: reward video playing");
        IsReady = false;
        skipNext = false;
        PluginRunner.Later(PLAY_SEC, () => {
            Debug.Log("Ad: reward video closed, watched: " + watched);
            onClosed(watched);
        });
    }
}
