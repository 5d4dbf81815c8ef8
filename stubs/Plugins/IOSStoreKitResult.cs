// Part of the iOS StoreKit stand-in: the result of a transaction.
public class IOSStoreKitResult : ISN_Result {
    public string ProductIdentifier;
    public InAppPurchaseState State;
    public string TransactionIdentifier;
    public string Receipt;
}
