// Stand-in for the nend native ad plug-in: loading an ad marks the view with that tag loaded.
using UnityEngine;

namespace NendUnityPlugin.AD.Native {
    public class NendAdNative : MonoBehaviour {
        public NendAdNativeView[] Views;

        public void LoadAd(int tag) {
            foreach (NendAdNativeView view in Views) {
                if (view.ViewTag == tag) {
                    view.Loaded = true;
                    Debug.Log("nend: ad loaded into view " + tag);
                }
            }
        }
    }
}
