/*
 * Runs the store dialog. Start hides it through its CanvasGroup, and ShowDialog plays the show
 * animation, turns input on, makes this object Payment's callback target and fills the labels.
 * Until the store has loaded, product names show "..." and the buy buttons stay off, and Update
 * refills the labels once loading finishes while the dialog is up. ProductPurchased refills them
 * again, including the ruby count. HideDialog turns input back off and plays the hide animation.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ruby store: lists the products once the store has loaded, buys through Payment.BuyItem and
/// tells the opener when it closes.
/// </summary>
public class DialogStoreController : MonoBehaviour {
	public GameObject objOpener;		// 閉じたときに "ClosedStoreDialog" を送る相手
	public Text[] textProductNames;
	public Text[] textProductPrices;
	public Button[] btnBuy;
	public Text textNumOfRubies;

	private bool isDialogShown = false;
	/// <summary>
	/// Each SetLabelValue call sets this to whether the store was loaded at that moment; once it is
	/// true, Update stops redrawing.
	/// </summary>
	private bool isProductsShown = false;



	void Start() {
		// 最初は隠れ状態にしておく
		CanvasGroup canvasGroup = this.GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 0.0f;
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;
	}

	void Update() {
		// ストアの読み込みが表示の後に終わったら、商品を描き直す
		if (isDialogShown && !isProductsShown && DataManager.Instance.payment.IsStoreLoaded ()) {
			SetLabelValue ();
		}
	}



	// 表示
	public void ShowDialog() {
		if (isDialogShown == true) { return; }
		isDialogShown = true;

		SoundManager.Instance.PlaySE (0);

		Animator animatorFrame = this.GetComponent<Animator> ();
		animatorFrame.Play ("Idol"); // ここでアニメ初期位置に移動させておかないと、アニメにジャンプするので、
		animatorFrame.SetTrigger ("ShowDialog");

		CanvasGroup canvasGroup_text = this.GetComponent<CanvasGroup> ();
		canvasGroup_text.interactable = true;
		canvasGroup_text.blocksRaycasts = true;

		DataManager.Instance.payment.objCallBack = gameObject;
		SetLabelValue ();
	}

	private void SetLabelValue() {
		Payment payment = DataManager.Instance.payment;
		isProductsShown = payment.IsStoreLoaded ();
		string[] productIDs = payment.GetProductIDs ();
		// Loops over the product IDs, so each of the three UI arrays needs at least that many
		// entries, in the same order as the IDs.
		for (int i = 0; i < productIDs.Length; i++) {
			textProductNames [i].text = isProductsShown ? payment.ProductNameByID (productIDs [i]) : "...";
			textProductPrices [i].text = isProductsShown ? payment.ProductLocalizedPriceByID (productIDs [i]) : string.Empty;
			btnBuy [i].interactable = isProductsShown;
		}
		// "#,0" groups thousands and drops decimals, so 12345 shows as 12,345, with the culture's
		// separator.
		textNumOfRubies.text = DataManager.Instance.iRubies.ToString ("#,0");
	}

	public void PushedBuyButton(int idx) {
		SoundManager.Instance.PlaySE (0);

		// idx indexes the same product ID list SetLabelValue used, so button i buys the product
		// shown in row i.
		DataManager.Instance.payment.BuyItem (DataManager.Instance.payment.GetProductIDs () [idx]);
	}

	// Payment から購入完了の通知
	public void ProductPurchased(string productID) {
		Debug.Log ("ProductPurchased:" + productID);
		SetLabelValue ();
	}

	// 非表示
	public void HideDialog() {
		isDialogShown = false;

		SoundManager.Instance.PlaySE (1);

		Animator animator = this.GetComponent<Animator> ();
		animator.SetTrigger ("HideDialog");

		CanvasGroup canvasGroup_text = this.GetComponent<CanvasGroup> ();
		canvasGroup_text.interactable = false;
		canvasGroup_text.blocksRaycasts = false;

		objOpener.SendMessage ("ClosedStoreDialog");
	}
}
