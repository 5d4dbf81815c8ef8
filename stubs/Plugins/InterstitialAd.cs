// Stand-in for the ad network's interstitial: ready a moment after it is loaded; showing it logs.
using UnityEngine;

public class InterstitialAd {
    public bool IsLoaded { get; private set; }

    public void Load() {
        Debug.Log("Ad: interstitial loading");
        PluginRunner.Later(1f, () => IsLoaded = true);
    }

    public void Show() {
        Debug.Log("Ad: interstitial shown");
        IsLoaded = false;
    }
}
