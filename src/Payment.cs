/*
 * Wraps Android in-app billing for six ruby packs. Init registers the product IDs, subscribes to
 * the purchase, consume and setup events, and connects, all once. A successful setup fetches
 * product details, after which IsStoreLoaded returns true. A purchase runs BuyItem, the purchased
 * event, a consume request, the consumed event, then UnlockProducts, which adds rubies parsed from
 * the product description and sends ProductPurchased to objCallBack. isConnecting marks a request
 * in flight and completion handlers clear it; the StoreKit result handlers log outcomes and credit
 * purchased or restored packs.
 */
using UnityEngine;
public class Payment{
	public const string RubyPack01ProductID = "fks.rubies.1";
    public const string RubyPack03ProductID = "fks.rubies.3";
    public const string RubyPack08ProductID = "fks.rubies.8";
    public const string RubyPack15ProductID = "fks.rubies.15";
    public const string RubyPack25ProductID = "fks.rubies.25";
    public const string RubyPack50ProductID = "fks.rubies.50";
	/// <summary>
	/// Guards Init so products are added and events subscribed only once.
	/// </summary>
	public bool isInitialized = false;
    public bool isConnecting = false;
	public GameObject objCallBack;
    /// <summary>
    /// True only after product details were retrieved successfully.
    /// </summary>
    bool isInitedForAndroid = false;
    /// <summary>
    /// Set when ProductNameByID finds an owned pack and consumes it; the next UnlockProducts
    /// credits rubies but skips the ProductPurchased message, then clears the flag.
    /// </summary>
    bool isErrConsume = false;
	public Payment(){
	}
    public void Init(){
		if (isInitialized == false){
			//---for Android---
            //Initialization
            AndroidInAppPurchaseManager.Client.AddProduct(Payment.RubyPack01ProductID);
            AndroidInAppPurchaseManager.Client.AddProduct(Payment.RubyPack03ProductID);
            AndroidInAppPurchaseManager.Client.AddProduct(Payment.RubyPack08ProductID);
            AndroidInAppPurchaseManager.Client.AddProduct(Payment.RubyPack15ProductID);
            AndroidInAppPurchaseManager.Client.AddProduct(Payment.RubyPack25ProductID);
            AndroidInAppPurchaseManager.Client.AddProduct(Payment.RubyPack50ProductID);
            // The event subscriptions sit behind the isInitialized check, so calling Init again
            // adds no duplicate handlers.
            AndroidInAppPurchaseManager.ActionProductPurchased += OnAndroidProductPurchased;
            AndroidInAppPurchaseManager.ActionProductConsumed += OnAndroidProductConsumed;
            AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnAndroidBillingConnected;
            Debug.Log("AndroidInAppPurchaseManager.instance.loadStore() is Called");
            AndroidInAppPurchaseManager.Client.Connect();
            isInitialized = true;
        }
    }
    public string[] GetProductIDs(){
        string[] retStr = new string[6];
        // Same order as the constants, from pack 01 up to pack 50.
        retStr[ 0] = Payment.RubyPack01ProductID;
        retStr[ 1] = Payment.RubyPack03ProductID;
        retStr[ 2] = Payment.RubyPack08ProductID;
        retStr[ 3] = Payment.RubyPack15ProductID;
        retStr[ 4] = Payment.RubyPack25ProductID;
        retStr[ 5] = Payment.RubyPack50ProductID;
        return retStr;
    }
	public void BuyItem(string productId){
        AndroidInAppPurchaseManager.Client.Purchase(productId);
		// Cleared by OnAndroidProductPurchased whether or not the purchase succeeded.
		isConnecting = true;
	}
    public void RestorePurchase()
    {
        // Restore goes through the iOS store manager rather than the Android client.
        IOSInAppPurchaseManager.instance.restorePurchases();
        isConnecting = true;
    }
    public void DebugPurchaseForEditor(string pid)
    {
        // Credits the pack without any store round trip, using the same description parsing.
        UnlockProducts(pid);
        isConnecting = false;
    }
    void UnlockProducts(string productIdentifier)
	{
        // The ruby amount comes from the product description; 0 when it can't be read.
        int value = ItemValueFromProductDescription(productIdentifier);
        DataManager.Instance.AddRubies(value);
        if (objCallBack != null){
            if (isErrConsume == true){
                isErrConsume = false;
            } else {
                objCallBack.SendMessage("ProductPurchased", productIdentifier);
            }
        }
    }

    private void OnTransactionComplete (IOSStoreKitResult result) 
	{
		Debug.Log("OnTransactionComplete: " + result.ProductIdentifier);
		Debug.Log("OnTransactionComplete: state: " + result.State);
		// Purchased and Restored credit the pack, Deferred does nothing, and Failed only logs.
		switch(result.State) 
		{
		case InAppPurchaseState.Purchased: 
		case InAppPurchaseState.Restored:
			UnlockProducts(result.ProductIdentifier);
			break;
			
		case InAppPurchaseState.Deferred: 			
			break;
			
		case InAppPurchaseState.Failed: 
			Debug.Log("Transaction failed with error, code: "         + result.Error.Code);
			Debug.Log("Transaction failed with error, description: "  + result.Error.Description);
			break;
		}
		
		// Failed results log the error; others log the transaction identifier and receipt. Either
		// way isConnecting is cleared.
		if(result.State == InAppPurchaseState.Failed) 
		{
			Debug.Log("Transaction Failed:" +
				                    "Error code: " + result.Error.Code + "\n" +
				                    "Error description:" + result.Error.Description);
		} 
		else 
		{
			Debug.Log("response.transactionIdentifier:"+ result.TransactionIdentifier);
			Debug.Log("response.receipt:"+ result.Receipt);
			Debug.Log("Store Kit Response:" + 
				                    "product " + result.ProductIdentifier + " " +
				                    "state: " + result.State.ToString());
        }
        isConnecting = false;
    }

	private void OnRestoreComplete(IOSStoreKitRestoreResult result) 
	{
		Debug.Log("OnRestoreComplete");
		// Success and failure only log; isConnecting is cleared either way.
		if (result.IsSucceeded) 
		{
			Debug.Log("Success :Restore Compleated");
		}
		else 
		{
			Debug.Log("Error :" + result.Error.Code +  " :" + result.Error.Description);
		}
        isConnecting = false;
     }
	
	private void OnStoreKitInitComplete(ISN_Result result) 
    {
	    // Only logs; it sets no state, so IsStoreLoaded is unaffected.
	    if(result.IsSucceeded)
	    {
            Debug.Log("StoreKit Init Succeeded:" +
	        		      "Available products count: " + IOSInAppPurchaseManager.Instance.Products.Count);
	    }
	    else
	    {
            Debug.Log("StoreKit Init Failed:" +
	        			  "Error code: " + result.Error.Code + "\n" +
	        		      "Error description:" + result.Error.Description);
	    }
    }
    public bool IsStoreLoaded(){
        return isInitedForAndroid;
    }
    public string ProductNameByID(string productID){
        // Defaults to a single space when no details exist. The title is cut before its first '(',
        // so 'Pack (Game)' becomes 'Pack ', while a title starting with '(' is kept whole.
        string retStr = " ";
        GoogleProductTemplate productDetails = AndroidInAppPurchaseManager.Client.Inventory.GetProductDetails(productID);
        // Side effect: an already purchased pack is consumed here, once until isErrConsume is
        // cleared, and its credit arrives through the consume event.
        if (isErrConsume == false && AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(productID) == true)
        {
            isErrConsume = true;
            ConsumeForAndroid(productID);
        }
        if (productDetails != null){
            retStr = productDetails.Title;
        }
        string retStrWk = retStr;
        Debug.Log("ProductNameByID:" + retStr);
        int index = retStr.IndexOf("(");
        if (0 < index){
            retStrWk = retStr.Substring(0, index);
        }
        return retStrWk;
    }
    public string ProductLocalizedPriceByID(string productID)
    {
        string retStr = string.Empty;
        GoogleProductTemplate productDetails = AndroidInAppPurchaseManager.Client.Inventory.GetProductDetails(productID);
        if (productDetails != null)
        {
            // Returns an empty string until product details are loaded.
            retStr = productDetails.LocalizedPrice;
        }
        return retStr;
    }
    /// <summary>
    /// Takes the text before the first space: '120 rubies' gives 120. Missing details, no space, a
    /// leading space or a non-numeric start give 0.
    /// </summary>
    public int ItemValueFromProductDescription(string productID)
    {
        int index = 0;
        string strWk = string.Empty;
        GoogleProductTemplate productDetails = AndroidInAppPurchaseManager.Client.Inventory.GetProductDetails(productID);
        if (productDetails != null)
        {
            index = productDetails.Description.IndexOf(" ");
            strWk = productDetails.Description;
        }
        if (0 < index){
            string str = strWk.Substring(0, index);
            int value = 0;
            if (int.TryParse(str, out value))
            {
                return value;
            }
            return 0;
        }
        return 0;
    }
    void ConsumeForAndroid(string SKU){
        Debug.Log ("ConsumeForAndroid:" + SKU);
        AndroidInAppPurchaseManager.Client.Consume(SKU);
    }
    void OnAndroidProcessingPurchasedProduct(GooglePurchaseTemplate purchase){
        Debug.Log ("OnAndroidProcessingPurchasedProduct:" + purchase.SKU);
        ConsumeForAndroid(purchase.SKU);
    }
    void OnAndroidProcessingConsumeProduct(GooglePurchaseTemplate purchase){
        Debug.Log ("OnAndroidProcessingConsumeProduct:" + purchase.SKU);
        UnlockProducts (purchase.SKU);
    }
    void OnAndroidProductPurchased(BillingResult result){
        if(result.isSuccess) {
            // A successful purchase is consumed first; rubies are credited only when the consume
            // event succeeds.
            OnAndroidProcessingPurchasedProduct(result.purchase);
        } else {
        }
        Debug.Log("Purchased Responce: " + result.response.ToString() + " " + result.message);
        isConnecting = false;
    }
    void OnAndroidProductConsumed(BillingResult result){
        if(result.isSuccess) {
            OnAndroidProcessingConsumeProduct(result.purchase);
        } else {
        }
        Debug.Log("Cousume Responce: " + result.response.ToString() + " " + result.message);
    }
    void OnAndroidBillingConnected(BillingResult result){
        Debug.Log("OnAndroidBillingConnected()");
        // Unsubscribes so setup handling runs once; product details are requested only on a
        // successful connection.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnAndroidBillingConnected;
        if(result.isSuccess) {
            AndroidInAppPurchaseManager.Client.RetrieveProducDetails ();
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnAndroidRetrieveProductsFinised;
        }
        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }
    void OnAndroidRetrieveProductsFinised(BillingResult result){
        Debug.Log("OnAndroidRetrieveProductsFinised()");
        // Also one-shot; success marks the store loaded for IsStoreLoaded.
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnAndroidRetrieveProductsFinised;
        if(result.isSuccess == true) {
            isInitedForAndroid = true;
        } else {
            Debug.Log("Connection Responce:" + result.response.ToString() + " " + result.message);
        }
    }
}
