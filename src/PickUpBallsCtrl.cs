/*
 * Runs the ball-pickup scene's periodic fever-chance offer. Start shows the bonus button from rare
 * level 4 up, takes the check interval from DataManager, counts a play and asks DataManager to
 * show ads. At each interval CheckFeverChance does one of four things. It hides a fever button
 * left from the previous check, postpones while a dialog or fever is active, or uses up a saved
 * skip count. Otherwise, above rare level 1, it shows the button when DataManager reports both a
 * hit and a ready video reward.
 */
using UnityEngine;

public class PickUpBallsCtrl : MonoBehaviour
{
    public BallPickUpData ballData;
    public BallPicker ballPicker;
    public GameObject objButtonActivateBonus;
    public GameObject objFeverGauge;

    public GameObject objButtonFeverChance;
    public GameObject objArrowFever;

    private DataManager dm;
    private float fFeverCheckIntervalTime = 30.0f;
    private float fFeverCheckCountTime;
    private float fFeverCheckSuspendTime = 5.0f;

	// Use this for initialization
	void Start ()
    {
        this.dm = DataManager.Instance;
        
        int iRareLv = ballData.GetRareLv();
        objButtonActivateBonus.SetActive((4 <= iRareLv));
        objButtonFeverChance.SetActive(false);
        objArrowFever.SetActive(false);

        // The 30-second initializer is overwritten here before any Update reads it.
        this.fFeverCheckIntervalTime = dm.iRewardCheckIntervalSec;

        this.dm.iPlayCount++;
        this.dm.ShowAdsPickup();
	}
	
	// Update is called once per frame
	void Update ()
    {
        CheckFeverChance();
	}

    private void CheckFeverChance()
    {
        this.fFeverCheckCountTime += Time.deltaTime;
        if (this.fFeverCheckIntervalTime <= this.fFeverCheckCountTime)
        {
            // A fever button that is shown stays for exactly one interval, and this check only
            // hides it without a new draw.
            if (this.objButtonFeverChance.activeSelf)
            {
                Debug.Log("----- Hide");
                this.objButtonFeverChance.SetActive(false);
                objArrowFever.SetActive(false);
                this.fFeverCheckCountTime = 0.0f;
                return;
            }

            int iRareLv = ballData.GetRareLv();
            // enablePick being false is treated as a dialog being open.
            bool dialogDisplayed = !ballPicker.enablePick;
            bool inFever = objFeverGauge.activeSelf;
            Debug.Log("-------------------- CheckFeverChance():iRareLv:" + iRareLv.ToString() + 
                                                                                "dialogDisplayed:" + dialogDisplayed.ToString() + 
                                                                                "inFever:" + inFever.ToString());
            if (dialogDisplayed || inFever)
            {
                // Backs off by 5 seconds instead of a full interval. With a 30 s interval and
                // 30.02 s counted, the count drops to 25.02 and the next check comes about 5 s
                // later.
                this.fFeverCheckCountTime -= this.fFeverCheckSuspendTime;
            }
            else
            {
                if (0 < this.dm.iFeverCheckSkipCnt)
                {
                    this.dm.iFeverCheckSkipCnt--;
                    this.fFeverCheckCountTime = 0.0f;
                    Debug.Log("Skip:" + this.dm.iFeverCheckSkipCnt.ToString());
                    return;
                }

                if (1 < iRareLv)
                {
                    bool isHit = dm.IsHitRewardAdForFever();
                    bool isReady = dm.IsReadyVideoReward();
                    Debug.Log("isHit:" + isHit.ToString() + " isReady:" + isReady.ToString());

                    if (isHit && isReady)
                    {
                        SoundManager.Instance.PlaySE(12);

                        this.objButtonFeverChance.SetActive(true);
                        // The arrow hint appears only until DataManager records a first tap on the
                        // fever button.
                        if (0 == dm.iFeverButtonAlreadyTapped)
                        {
                            this.objArrowFever.SetActive(true);
                        }
                    }
                }
                this.fFeverCheckCountTime = 0.0f;
            }
        }
    }

    // ホームボタンの押下判定
    public void OnClickHomeButton()
    {
        SoundManager.Instance.PlaySE(1);
        Application.LoadLevel("GameSelect");
    }
}
