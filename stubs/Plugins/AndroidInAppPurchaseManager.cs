// Stand-in for the Android in-app billing plug-in and the store app behind it. Answers come later,
// through the events. Product details come from a small catalog of its own. A purchase answers
// unpaid unless a test's own call to PayNextPurchase makes the next one paid; a bought product
// stays owned until it is consumed. Listeners belong to one run of the player.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidInAppPurchaseManager {
    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;
    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;

    private static readonly Dictionary<string, GoogleProductTemplate> catalog = new Dictionary<string, GoogleProductTemplate> {
        { "fks.rubies.1", new GoogleProductTemplate("1 Ruby (Game)", "1 ruby to start fevers", "$0.99") },
        { "fks.rubies.3", new GoogleProductTemplate("3 Rubies (Game)", "3 rubies to start fevers", "$2.99") },
        { "fks.rubies.8", new GoogleProductTemplate("8 Rubies (Game)", "8 rubies to start fevers", "$6.99") },
        { "fks.rubies.15", new GoogleProductTemplate("15 Rubies (Game)", "15 rubies to start fevers", "$11.99") },
        { "fks.rubies.25", new GoogleProductTemplate("25 Rubies (Game)", "25 rubies to start fevers", "$19.99") },
        { "fks.rubies.50", new GoogleProductTemplate("50 Rubies (Game)", "50 rubies to start fevers", "$36.99") }
    };
    private static readonly HashSet<string> owned = new HashSet<string>();
    private static bool payNext;
    private static AndroidInAppPurchaseManager client;
    private static PluginRunner run;

    private readonly List<string> products = new List<string>();
    public AndroidInventory Inventory { get; private set; }

    public static AndroidInAppPurchaseManager Client {
        get {
            if (run != PluginRunner.Current) { // a new run of the app: a new connection, no listeners
                run = PluginRunner.Current;
                client = new AndroidInAppPurchaseManager();
                client.Inventory = new AndroidInventory(owned);
                ActionBillingSetupFinished = null;
                ActionRetrieveProducsFinished = null;
                ActionProductPurchased = null;
                ActionProductConsumed = null;
            }
            return client;
        }
    }

    /// <summary>Only a test calls this: the next purchase is paid.</summary>
    public static void PayNextPurchase() { payNext = true; }

    public void AddProduct(string sku) { products.Add(sku); }

    public void Connect() {
        Debug.Log("Billing: connect");
        PluginRunner.Later(0.2f, () => Answer(ActionBillingSetupFinished, 0, "Setup successful.", null));
    }

    public void RetrieveProducDetails() {
        PluginRunner.Later(0.2f, () => {
            foreach (string sku in products) {
                if (catalog.ContainsKey(sku)) { Inventory.details[sku] = catalog[sku]; }
            }
            Answer(ActionRetrieveProducsFinished, 0, "Products retrieved.", null);
        });
    }

    public void Purchase(string sku) {
        Debug.Log("Billing: purchase " + sku);
        PluginRunner.Later(0.5f, () => {
            if (payNext && catalog.ContainsKey(sku)) {
                payNext = false;
                owned.Add(sku);
                Answer(ActionProductPurchased, 0, "Purchased.", sku);
            } else {
                Answer(ActionProductPurchased, 1, "Unpaid: the purchase was not made.", null);
            }
        });
    }

    public void Consume(string sku) {
        PluginRunner.Later(0.2f, () => {
            if (owned.Remove(sku)) {
                Answer(ActionProductConsumed, 0, "Consumed.", sku);
            } else {
                Answer(ActionProductConsumed, 8, "Item not owned.", null);
            }
        });
    }

    private static void Answer(Action<BillingResult> listeners, int response, string message, string sku) {
        if (listeners != null) {
            listeners(new BillingResult(response, message, sku == null ? null : new GooglePurchaseTemplate(sku)));
        }
    }
}
