// Stand-in for the ad network's banner: logs when it is shown or hidden.
using UnityEngine;

public class BannerAd {
    public void Show() { Debug.Log("Ad: banner shown"); }
    public void Hide() { Debug.Log("Ad: banner hidden"); }
}
