// Part of the Android billing stand-in: an answer from the store app; response 0 is success.
public class BillingResult {
    public readonly int response;
    public readonly string message;
    public readonly GooglePurchaseTemplate purchase;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase) {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public bool isSuccess { get { return response == 0; } }
}
