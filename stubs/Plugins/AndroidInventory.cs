// Part of the Android billing stand-in: the products' details and what the store holds as bought.
using System.Collections.Generic;

public class AndroidInventory {
    internal readonly Dictionary<string, GoogleProductTemplate> details = new Dictionary<string, GoogleProductTemplate>();
    private readonly HashSet<string> owned;

    internal AndroidInventory(HashSet<string> owned) { this.owned = owned; }

    public GoogleProductTemplate GetProductDetails(string sku) {
        GoogleProductTemplate found;
        return details.TryGetValue(sku, out found) ? found : null;
    }

    public bool IsProductPurchased(string sku) { return owned.Contains(sku); }
}
