/*
 * While picking is enabled, each frame casts a ray from the mouse position for as long as the
 * primary button is held. Any object it hits on the "Ball" layer is collected: its type and BP go
 * to BallPickUpData, the generator's counter drops, a BP text appears where the ball was, and the
 * ball is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallPicker : MonoBehaviour {
	public Camera cameraMain;
	public BallPickUpData ballData;
	public BallGenerator ballGenerator;
	public Canvas canvasForBp;
	public GameObject prefabTextGetBp;
	public bool enablePick = true;

	private bool isMouseDown = false;



	void Start() { }

	void Update() {
        if (enablePick == true) {
            CheckRaycastPoint();
        }
	}

	private void CheckRaycastPoint() {
        // The held state lasts from press to release, so dragging across the screen collects each
        // ball the ray crosses, not only the first one pressed.
        if (Input.GetMouseButtonDown(0)) {
            isMouseDown = true;
        } else if (Input.GetMouseButtonUp(0)) {
            isMouseDown = false;
        }


        if (isMouseDown == true) { 
			Ray ray = cameraMain.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit, 100.0f)) {
				if (hit.collider.gameObject.layer == LayerMask.NameToLayer ("Ball")) {
					PickedUpBall (hit.collider.gameObject);
				}
			}
		}
	}

	private void PickedUpBall(GameObject obj) {
		SoundManager.Instance.PlaySE (13);
		BallForPick ballData_ = obj.GetComponent<BallForPick> ();
		// typeNumber is passed unchanged, so it must be the 1-based number AddBall expects.
		ballData.AddBall (ballData_.typeNumber, ballData_.bp);
		ballGenerator.MinusBallCounter ();

		// BP獲得時のアニメーション表示
		GameObject work = (GameObject)Instantiate (prefabTextGetBp);
		work.transform.SetParent (canvasForBp.transform);
        work.transform.localScale = Vector3.one;
		RectTransform workRect = work.GetComponent<RectTransform> ();
		workRect.position = RectTransformUtility.WorldToScreenPoint(cameraMain, obj.transform.position); // ボールの位置とTextGetBOの描画位置を合わせる
		TextGetBp workCtrl = work.GetComponent<TextGetBp> ();
		workCtrl.SetPoint (ballData_.bp);

		DestroyObject (obj);
	}

    public void ChangeEnable(bool isOn) {
        // Release events are not seen while picking is disabled, so the held flag is cleared here.
        // Picking then resumes only after a new press.
        enablePick = isOn;
        isMouseDown = false;
    }
}
