// Part of the Android billing stand-in: a purchase.
public class GooglePurchaseTemplate {
    public readonly string SKU;

    public GooglePurchaseTemplate(string sku) { SKU = sku; }
}
