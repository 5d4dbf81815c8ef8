// Part of the iOS StoreKit stand-in: a transaction's state.
public enum InAppPurchaseState {
    Purchased,
    Restored,
    Deferred,
    Failed
}
