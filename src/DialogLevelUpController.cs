/*
 * Shows the three upgrade levels with their BP costs and lets the player buy them. SetLabelValue
 * reads levels and costs from BallPickUpData, caches the costs, and enables each button only when
 * that upgrade is below its cap and affordable. Each click plays a sound and passes the cached
 * cost to the matching BallPickUpData method. It then calls SetLabelValue again so labels, costs
 * and buttons reflect the new level and balance.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogLevelUpController : MonoBehaviour {
	public BallPickUpData ballData;
    public Text textSpeedLv;
    public Text textRareLv;
    public Text textLimitBalls;
	public Text textSpeedBpCost;
	public Text textRareBpCost;
	public Text textLimitBallsBpCost;
    public Button btnSpeedLvUp;
    public Button btnRareLvUp;
    public Button btnLimitUp;

	private bool isDialogShown = false;

	/// <summary>
	/// Cached so a click subtracts exactly the price that was on screen when its button was
	/// enabled.
	/// </summary>
	private int costBpSpeedLv;
	private int costBpRareLv;
	private int costBpLimitUp;



	void Start() {
		// 最初は隠れ状態にしておく
		CanvasGroup canvasGroup = this.GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 0.0f;
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;
	}

	void Update() {}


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
		textSpeedLv.text = ballData.GetSpeedLv ().ToString ();
		textRareLv.text = ballData.GetRareLv ().ToString ();
        textLimitBalls.text = ballData.GetLimitBalls().ToString ();
		costBpSpeedLv = ballData.GetSpeedLvCost ();
		costBpRareLv = ballData.GetRareLvCost ();
		costBpLimitUp = ballData.GetLimitBallUpCost ();
		// Any cost of 0 or below is treated as capped, since the getters return -1 at the cap.
		if (costBpSpeedLv <= 0) {
			// 最大値に達してしまった
			textSpeedBpCost.text = "---";
			btnSpeedLvUp.interactable = false;
		} else {
			textSpeedBpCost.text = costBpSpeedLv.ToString ("#,0");
			// The button is enabled when BP equals or exceeds the cost, so exactly 15 BP buys a
			// cost of 15.
			btnSpeedLvUp.interactable = ballData.HaveMoreBp (costBpSpeedLv);
		}
		if (costBpRareLv <= 0) {
			// 最大値に達してしまった
			textRareBpCost.text = "---";
			btnRareLvUp.interactable = false;
		} else {
			textRareBpCost.text = costBpRareLv.ToString ("#,0");
			btnRareLvUp.interactable = ballData.HaveMoreBp (costBpRareLv);
		}
        if (costBpLimitUp <= 0) {
            // 最大値に達してしまった
            textLimitBallsBpCost.text = "---";
            btnLimitUp.interactable = false;
        } else {
            textLimitBallsBpCost.text = costBpLimitUp.ToString ("#,0");
            btnLimitUp.interactable = ballData.HaveMoreBp (costBpLimitUp);
        }
    }

	public void HideDialog() {
		isDialogShown = false;

		SoundManager.Instance.PlaySE (1);

		Animator animator = this.GetComponent<Animator> ();
		animator.SetTrigger ("HideDialog");

		CanvasGroup canvasGroup_text = this.GetComponent<CanvasGroup> ();
		canvasGroup_text.interactable = false;
		canvasGroup_text.blocksRaycasts = false;
	}

	public void OnClickSpeedLevelUp() {
        SoundManager.Instance.PlaySE(11);

        // The state changes first, then SetLabelValue reads the new level, its next cost and the
        // reduced balance, and may disable the button.
        ballData.LevelUpSpeedLv (costBpSpeedLv);
		SetLabelValue ();
	}

	public void OnClickRareLevelUp() {
        SoundManager.Instance.PlaySE(11);

        ballData.LevelUpRareLv (costBpRareLv);
		SetLabelValue ();
	}

	public void OnClickLmitBallUp() {
        SoundManager.Instance.PlaySE(11);

        // Each limit purchase adds 5 balls.
        ballData.UpLimitBalls (costBpLimitUp);
		SetLabelValue ();
	}
}
