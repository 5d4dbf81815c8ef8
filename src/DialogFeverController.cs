/*
 * Offers four paid fever tiers and shows each tier's ruby price. A tier's button is enabled only
 * when the player owns a ball of a high enough generation and has enough rubies. Activating a tier
 * spends the rubies through SetFeverTime with level tier + 1 and closes the dialog. The plus
 * button opens the store, and the buttons are checked again when the store closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogFeverController : MonoBehaviour {
	public BallPickUpData ballData;
	public Button[] btnActivate;
	public Text[] textUseRubies;
    public Text textNumOfRubies;
    public DialogStoreController dialogStoreCtrl;

	private bool isDialogShown = false;
	/// <summary>
	/// Prices per tier, indexed together with btnActivate and textUseRubies, so neither of those
	/// arrays may be longer than four.
	/// </summary>
	private int[] useRubies = {2, 4, 8, 16};



	void Start() {
		// 最初は隠れ状態にしておく
		CanvasGroup canvasGroup = this.GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 0.0f;
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;
	}

	void Update() {}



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

		SetLabelValue ();
	}

	private void SetLabelValue() {
		for (int i = 0; i < textUseRubies.Length; i++) {
			textUseRubies[i].text = useRubies[i].ToString();
		}

		int maxRareLv = ballData.GetBallHaveRareLvMax ();
		for(int i=0; i<btnActivate.Length; i++) {
			bool activateFlag = true;
			// Example: with highest owned generation 2 and 5 rubies, tiers 0 and 1 are enabled.
			// Tier 2 fails the generation test, and tier 3 fails both tests.
			if (maxRareLv <= i) { activateFlag = false; } // 最大EVを超える項目はアクティベートしない
			if (useRubies [i] > DataManager.Instance.iRubies) { activateFlag = false; } // 所持ルビーで支払えないものはアクティベートしない

			btnActivate [i].interactable = activateFlag;
		}

        DrawNumOfRubies();
    }

    public void PushedRubyPlusButton() {
        dialogStoreCtrl.ShowDialog();
        DataManager.Instance.HideAdAll();
    }

    public void ClosedStoreDialog() {
        Debug.Log("ClosedStoreDialog");
        SetLabelValue();
        DataManager.Instance.ShowAdsPickup();
    }

    private void DrawNumOfRubies() {
        textNumOfRubies.text = DataManager.Instance.iRubies.ToString("#,0");
    }

	// 非表示
	public void HideDialog(bool noSound) {
		isDialogShown = false;

		if (noSound == false) {
			SoundManager.Instance.PlaySE (0);
		}

		Animator animator = this.GetComponent<Animator> ();
		animator.SetTrigger ("HideDialog");

		CanvasGroup canvasGroup_text = this.GetComponent<CanvasGroup> ();
		canvasGroup_text.interactable = false;
		canvasGroup_text.blocksRaycasts = false;
	}

	public void PushedActivateButton(int idx) {
		// The balance is checked again at press time, independent of the button state.
		if (DataManager.Instance.iRubies < useRubies [idx]) {
			return;
		}

		SoundManager.Instance.PlaySE (8);

		ballData.SetFeverTime (idx + 1, useRubies [idx]);

		this.HideDialog(true);


        // Copies DataManager's reward skip count into the fever skip count, the same step
        // DialogRewardFeverController.HideDialog takes.
        DataManager.Instance.iFeverCheckSkipCnt = DataManager.Instance.iRewardCheckSkipCnt;
    }
}
