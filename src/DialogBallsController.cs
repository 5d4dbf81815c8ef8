/*
 * Shows the ball collection as a scrolling list with one button per ball type, built on first
 * display and refreshed in place afterward. An owned ball shows its real icon. An unowned ball
 * shows a lock icon if it is at most one generation past the tracked level, and a hidden
 * placeholder otherwise. Showing and hiding switch CanvasGroup input and fire Animator triggers,
 * and the scroll returns to the top shortly after opening. Choosing an item raises
 * OnChangeUsingBall and closes the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DialogBallsController : MonoBehaviour {
	public UnityEvent OnChangeUsingBall;
	public BallPickUpData ballData;
	public GameObject prefabButtonItem;
    public ScrollRect scrollRect;
    public Transform tfScrollContent;
    public bool isDisplayOnly;

	private bool isDialogShown = false;

	// 動的に変更切り替え
	private int upperBallRareLv = 2;	// ハテナマーク▼リストに載せる感度を設定する変数



	/// <summary>
	/// ShowDialog turns input back on but never touches alpha.
	/// </summary>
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
		// A second call while the dialog is open does nothing, so the list is not refreshed twice
		// and the sound plays once.
		if (isDialogShown == true) { return; }
		isDialogShown = true;

		SoundManager.Instance.PlaySE (0);

        DataManager.Instance.isGameSelectScene = false;
        DataManager.Instance.HideWebViewForTitle();

        CanvasGroup canvasGroup = this.GetComponent<CanvasGroup> ();
		canvasGroup.interactable = true;
		canvasGroup.blocksRaycasts = true;

		SetLabelValue ();

        // The 0.45 s wait is longer than either animation delay in SetLabelValue, so the scroll
        // reset comes after the open animation has been triggered.
        StartCoroutine(ResetScrollPosition());
	}

	private void SetLabelValue() {
        // Raised to the highest owned generation before any icon is chosen, so an owned item also
        // reveals the lock icons of earlier items.
        int haveRareLvMax = ballData.GetBallHaveRareLvMax();
        if (upperBallRareLv < haveRareLvMax) {
            upperBallRareLv = haveRareLvMax;
        }
        // Reuse assumes the children are ordered by ball index, since the n-th child is given
        // index n.
        if (0 < tfScrollContent.childCount) { // すでに生成済みだったらそれを使う
            int idx = 0;
            foreach (Transform child in tfScrollContent) {
                SetBallItemValue(child.gameObject, idx);                
                idx++;
            }

		    // Reused items wait 0.2 s before the animation, while freshly built ones wait 0.3 s.
		    StartCoroutine (DelayDialogAnimation (0.2f));
        } else { // 生成されていなかったら自前で生成する
            // ボールリストスクロールビュー内にオブジェクトを並べていく
                for (int i = 0; i < ballData.GetMaxBallTypes(); i++) {
                    GameObject obj = (GameObject)Instantiate(prefabButtonItem);
                    obj.transform.SetParent(tfScrollContent);
                    obj.transform.localScale = Vector3.one;

                    SetBallItemValue(obj, i);
                }
		    StartCoroutine (DelayDialogAnimation (0.3f));
        }
	}

    private void SetBallItemValue(GameObject obj, int idx) {
        BallItemButton itemButton = obj.GetComponent<BallItemButton> ();

        // ハテナマーク ▼リスト用 動的に
        int getFlag = ballData.GetBallGetFlags(idx);
        int numBalls = ballData.GetNumOfBalls(idx);
        int rareLv = ballData.GetBallRareLv(idx);
        float tmpScoreRate = ballData.GetBallScoreRate(idx);
        // "F1" keeps one decimal place, so 1.5 becomes "1.5" and 2.0 becomes "2.0".
        string rateStr = tmpScoreRate.ToString("F1");
        string nameStr = ballData.GetBallName(idx);
        Sprite icon;
        if (getFlag == 1) {
            // 画像切り替え
            icon = ballData.GetBallIconSprite(idx);
        } else {
            // For example, with upperBallRareLv at 2, unowned balls of generations 0 to 3 show
            // their lock icon, name and rate. Generation 4 and above show "?????" and "?".
            if (rareLv <= upperBallRareLv + 1) {
                // 画像切り替え
                icon = ballData.GetBallIconLockSprite(idx);
            } else {
                icon = ballData.GetBallXXXIconSprite();
                nameStr = "?????";
                rateStr = "?";
            }
        }

        // The seventh argument is true for any ball not yet owned. The count from GetNumOfBalls is
        // passed as is, including -1 for index 0 after a fresh start.
        itemButton.SetValue(idx, icon, nameStr, numBalls, rareLv, rateStr, getFlag != 1, isDisplayOnly);
        itemButton.SetDialogBallsCtrlGameObject(gameObject);
    }

	IEnumerator DelayDialogAnimation(float wait) {
		yield return new WaitForSeconds(wait);

		Animator animatorFrame = this.GetComponent<Animator> ();
		animatorFrame.Play ("Idol"); // ここでアニメ初期位置に移動させておかないと、アニメにジャンプするので、
		animatorFrame.SetTrigger ("ShowDialog");
	}

    IEnumerator ResetScrollPosition() {
		yield return new WaitForSeconds(0.45f);

        scrollRect.verticalNormalizedPosition = 1f;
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

        // The title flags that ShowDialog cleared are restored only when the dialog is not
        // display-only.
        if (isDisplayOnly == false) {
            DataManager.Instance.isGameSelectScene = true;
            DataManager.Instance.ShowWebViewForTitle();
        }
    }

    public void PushedItemButton() {
		// The event fires before the dialog hides. HideDialog is called with noSound, so only this
		// method's sound plays.
		if (OnChangeUsingBall != null) {
			OnChangeUsingBall.Invoke ();
		}

		SoundManager.Instance.PlaySE (0);

		this.HideDialog(true);
	}
}
