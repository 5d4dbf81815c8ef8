/*
 * Polls the reward-ruby charge state four times a second and shows it on a button, a slider, a
 * time text and an out-of-stock overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardRubyButton : MonoBehaviour
{
    public Button buttonRewardRuby;
    public Text textRewardChargeTime;
    public Slider sliderChargeTime;
    public CanvasGroup canvasGpOutOfStock;

    private float fIntervalTime = 0.25f;
    private float fCountTime;

	// Use this for initialization
	void Start ()
    {
        // The button stays disabled and the overlay hidden until the first poll, 0.25 s later.
        buttonRewardRuby.interactable = false;
        this.canvasGpOutOfStock.alpha = 0.0f;
	}
	
	// Update is called once per frame
	void Update ()
    {
        this.fCountTime += Time.deltaTime;
        if (fIntervalTime <= fCountTime)
        {
            CheckButtonEnableAndSetChargeTimeText();
            this.fCountTime = 0.0f;
        }
	}


    private void CheckButtonEnableAndSetChargeTimeText()
    {
        DataManager dm = DataManager.Instance;

        float fRate = 0.0f;
        string sTime = dm.TimeStringOfRewardChargeTime(out fRate);
        bool isReady = dm.IsReadyVideoReward();

        // A rate within 0.00001 of 1 counts as fully charged.
        bool buttonEnable = (0.99999f < fRate);
        this.buttonRewardRuby.interactable = buttonEnable && isReady;
        this.sliderChargeTime.value = fRate;
        this.textRewardChargeTime.text = sTime;

        // For the first 10 s since app start the overlay stays hidden. After that it shows only
        // when the charge is full but no video reward is ready.
        if (Time.realtimeSinceStartup < 10.0f)
        {
            this.canvasGpOutOfStock.alpha = 0.0f;
        }
        else
        {
            if (buttonEnable && !isReady)
            {
                this.canvasGpOutOfStock.alpha = 1.0f;
            }
            else
            {
                this.canvasGpOutOfStock.alpha = 0.0f;
            }
        }
    }
}
