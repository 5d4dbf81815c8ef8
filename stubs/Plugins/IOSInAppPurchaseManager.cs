// Stand-in for the iOS StoreKit plug-in. This build runs on Android, and only a restore reaches
// it: it finds nothing to restore.
using System.Collections.Generic;
using UnityEngine;

public class IOSInAppPurchaseManager {
    public static readonly IOSInAppPurchaseManager instance = new IOSInAppPurchaseManager();
    public static IOSInAppPurchaseManager Instance { get { return instance; } }

    public readonly List<string> Products = new List<string>();

    public void restorePurchases() { Debug.Log("StoreKit: nothing to restore"); }
}
