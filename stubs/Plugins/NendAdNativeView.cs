// Part of the nend native ad stand-in: a view that shows one ad.
using UnityEngine;

namespace NendUnityPlugin.AD.Native {
    public class NendAdNativeView : MonoBehaviour {
        public int ViewTag;
        public bool Loaded { get; internal set; }
        public bool Rendered { get; private set; }

        public void RenderAd() {
            Rendered = true;
            Debug.Log("nend: ad rendered in view " + ViewTag);
        }
    }
}
