/*
 * Offers a free fever in exchange for a rewarded video. Opening the dialog hides the fever-chance
 * button and its arrow, and records once through DataManager that the fever button has been
 * tapped. The watch button closes the dialog silently and requests the video. On success the
 * callback starts a level-0 fever without spending rubies.
 */
using UnityEngine;

public class DialogRewardFeverController : MonoBehaviour {
	public BallPickUpData ballData;
    public GameObject objButtonFeverChance;
    public GameObject objArrowFever;

	private bool isDialogShown = false;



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
        objButtonFeverChance.SetActive(false);
        objArrowFever.SetActive(false);

        // The flag is saved only when it first changes from 0 to 1, so later openings do not save
        // again.
        if (DataManager.Instance.iFeverButtonAlreadyTapped == 0) {
            DataManager.Instance.iFeverButtonAlreadyTapped = 1;
            DataManager.Instance.SaveData();
        }
    }

	// 非表示
	public void HideDialog(bool noSound = false) {
		isDialogShown = false;

		if (noSound == false) {
			SoundManager.Instance.PlaySE (1);
		}

		Animator animator = this.GetComponent<Animator> ();
		animator.SetTrigger ("HideDialog");

		CanvasGroup canvasGroup_text = this.GetComponent<CanvasGroup> ();
		canvasGroup_text.interactable = false;
		canvasGroup_text.blocksRaycasts = false;

        // Every close copies the reward skip count into the fever skip count, including the silent
        // close before the video.
        DataManager.Instance.iFeverCheckSkipCnt = DataManager.Instance.iRewardCheckSkipCnt;
    }

	public void PushedWatchButton() {
		SoundManager.Instance.PlaySE (0);

		this.HideDialog(true);

        DataManager.Instance.ShowVideoReward((bool isSucces) => { RewardCallBack(isSucces); }); 
	}

	/// <summary>
	/// A false result is only logged, and no fever starts.
	/// </summary>
	private void RewardCallBack(bool isSucces) {
		Debug.Log ("RewardCallBack:" + isSucces);
		if (isSucces == true) {
			SoundManager.Instance.PlaySE (8);
			ballData.SetFeverTime (0, 0);
		}
	}
}
