/*
 * Holds the data that lasts across scenes. The Awake of the instance that becomes Instance loads
 * the saved values from PlayerPrefs, reads the config file and creates the single Payment. Each
 * method here that changes a saved value calls SaveData, which writes every saved field at once.
 * Ads and the title web view are created later, on request. InitAd must run before the
 * interstitial methods, which do not check for null, and InitScreenScale must run before
 * InitWebViewForTitle so that the margins are scaled.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// App-wide state kept across scenes: the saved data (PlayerPrefs), the settings file, the ads,
/// the title web view and the one Payment of the run.
/// </summary>
public class DataManager : SingletonMonoBehaviour<DataManager> {
    private const string CONFIG_FILE_NAME = "config.txt";
    private const int INIT_NUM_OF_BALLS_FOR_MAIN_GAME = 10; // 本編の開始時に使うボールの数（WASABIボーナス抜き）
    private const int TITLE_WEBVIEW_MARGIN_TOP = 120;
    private const int TITLE_WEBVIEW_MARGIN_BOTTOM = 400;

    // --- 保存データ
    public int iUsingBallID;
    public int iRubies;
    public int iFeverButtonAlreadyTapped;
    public int iHelpHidden;
    public int iTutorialEnd;
    public int iSoundOff;
    public string sPickupGameSaveData;
    private long lastRubyRewardedTicks; // 0: まだ報酬をもらっていない

    // --- 設定ファイル
    public bool isConfigLoaded = false;
    /// <summary>
    /// These defaults stay in place when the config file is missing, or when a key is absent or its
    /// value is not a number.
    /// </summary>
    public int iInsteAtStart = 1;
    public int iRewardCheckIntervalSec = 30;
    public int iRewardCheckSkipCnt = 2;
    public int iRewardHitPercent = 30;
    public int iRubyRewardChargeSec = 1800;
    public string sTitleWebViewUrl = string.Empty;

    // --- 実行中だけの状態
    public bool isGameSelectScene = false;
    public int iFeverCheckSkipCnt = 0;
    public int iPlayCount = 0;
    public int numOfWasabiBonus = 0;
    public bool isFirstLaunch = true;
    public bool isInitAd = false;
    public bool isIPad = false;
    public bool isScale2x = false;
    public bool isScale3x = false;
    public string sAppVersion = string.Empty;
    public bool isNativeCheckOK = false;

    public Payment payment; // 購入イベントを二重に受けないよう、アプリで1つだけ作る

    private BannerAd bannerAd;
    private InterstitialAd interstitialAd;
    private RewardVideoAd rewardVideoAd;
    private WebView webViewTitle;
    private int screenScale = 1;

    protected override void Awake() {
        base.Awake();
        // Any instance other than Instance stops here and loads nothing, so no second Payment is
        // made.
        if (this != Instance) { return; }

        LoadData();
        LoadConfig();
        payment = new Payment();
        payment.Init();
    }

    private void LoadData() {
        iUsingBallID = PlayerPrefs.GetInt("iUsingBallID", 0);
        iRubies = PlayerPrefs.GetInt("iRubies", 0);
        iFeverButtonAlreadyTapped = PlayerPrefs.GetInt("iFeverButtonAlreadyTapped", 0);
        iHelpHidden = PlayerPrefs.GetInt("iHelpHidden", 0);
        iTutorialEnd = PlayerPrefs.GetInt("iTutorialEnd", 0);
        iSoundOff = PlayerPrefs.GetInt("iSoundOff", 0);
        sPickupGameSaveData = PlayerPrefs.GetString("sPickupGameSaveData", string.Empty);
        // A missing or unreadable value leaves 0, because TryParse sets 0 on failure, and 0 means
        // never rewarded.
        long.TryParse(PlayerPrefs.GetString("sLastRubyRewardedTime", "0"), out lastRubyRewardedTicks);
    }

    public void SaveData() {
        PlayerPrefs.SetInt("iUsingBallID", iUsingBallID);
        PlayerPrefs.SetInt("iRubies", iRubies);
        PlayerPrefs.SetInt("iFeverButtonAlreadyTapped", iFeverButtonAlreadyTapped);
        PlayerPrefs.SetInt("iHelpHidden", iHelpHidden);
        PlayerPrefs.SetInt("iTutorialEnd", iTutorialEnd);
        PlayerPrefs.SetInt("iSoundOff", iSoundOff);
        PlayerPrefs.SetString("sPickupGameSaveData", sPickupGameSaveData);
        // The time is stored as a string of ticks because PlayerPrefs has no 64-bit integer type.
        PlayerPrefs.SetString("sLastRubyRewardedTime", lastRubyRewardedTicks.ToString());
        PlayerPrefs.Save();
    }

    public void SavePickUpGameData(string data) {
        sPickupGameSaveData = data;
        SaveData();
    }

    /// <summary>
    /// Reads key=value lines once at start; a value that is not a number keeps its default.
    /// isConfigLoaded stays false when the file can't be read.
    /// </summary>
    private void LoadConfig() {
        string path = Path.Combine(Application.streamingAssetsPath, CONFIG_FILE_NAME);
        if (!File.Exists(path)) {
            Debug.LogError("Config not found: " + path);
            return;
        }
        foreach (string line in File.ReadAllLines(path)) {
            // The split is at the first = only, so a URL value keeps any = of its own; lines
            // without an = are skipped.
            string[] keyValue = line.Split(new char[] { '=' }, 2);
            if (keyValue.Length != 2) { continue; }
            string key = keyValue[0].Trim();
            string value = keyValue[1].Trim();
            int num;
            // The URL is the only text value; every other key needs an integer, and unknown keys
            // are ignored. Example: "iRewardHitPercent = 45" sets 45, while "iRewardHitPercent =
            // 4.5" keeps 30.
            if (key == "sTitleWebViewUrl") {
                sTitleWebViewUrl = value;
            } else if (int.TryParse(value, out num)) {
                switch (key) {
                    case "iInsteAtStart": iInsteAtStart = num; break;
                    case "iRewardCheckIntervalSec": iRewardCheckIntervalSec = num; break;
                    case "iRewardCheckSkipCnt": iRewardCheckSkipCnt = num; break;
                    case "iRewardHitPercent": iRewardHitPercent = num; break;
                    case "iRubyRewardChargeSec": iRubyRewardChargeSec = num; break;
                }
            }
        }
        isConfigLoaded = true;
    }

    public void AddRubies(int num) {
        iRubies += num;
        SaveData();
    }

    public void UseRubies(int num) {
        iRubies -= num;
        SaveData();
    }

    /// <summary>本編の開始時に使うボールの数：基本数 + WASABIボーナス</summary>
    public int GetInitNumOfBallsForFlickKickGame() {
        // Example: with two bonus apps, 10 + 2 = 12 balls.
        return INIT_NUM_OF_BALLS_FOR_MAIN_GAME + numOfWasabiBonus;
    }

    // --- 広告
    public void InitAd() {
        bannerAd = new BannerAd();
        interstitialAd = new InterstitialAd();
        rewardVideoAd = new RewardVideoAd();
        rewardVideoAd.Load();
        isInitAd = true;
    }

    public void HideAdAll() {
        // Before InitAd the banner is null, and this call and ShowAdsPickup do nothing.
        if (bannerAd != null) { bannerAd.Hide(); }
    }

    public void ShowAdsPickup() {
        if (bannerAd != null) { bannerAd.Show(); }
    }

    public void RequestAdMobInterstitial() {
        interstitialAd.Load();
    }

    public bool isInterstisialsAdReady {
        get { return interstitialAd != null && interstitialAd.IsLoaded; }
    }

    public void ShowAdMobInterstitial() {
        interstitialAd.Show();
    }

    public bool IsReadyVideoReward() {
        return rewardVideoAd != null && rewardVideoAd.IsReady;
    }

    /// <summary>Plays the reward video; the callback gets whether it was watched to the end.</summary>
    public void ShowVideoReward(Action<bool> callback) {
        rewardVideoAd.Show((bool isWatched) => {
            // The next video is requested before the callback runs, so it can load while the
            // reward is handled.
            rewardVideoAd.Load();
            callback(isWatched);
        });
    }

    public bool IsHitRewardAdForFever() {
        // Range over ints yields 0 to 99, so 30 hits on 30 of the 100 values, 0 never hits, and
        // 100 or more always hits.
        return UnityEngine.Random.Range(0, 100) < iRewardHitPercent;
    }

    // --- タイトルのWEBVIEW
    public void InitScreenScale() {
        // 3x wins over 2x when both are set.
        screenScale = isScale3x ? 3 : (isScale2x ? 2 : 1);
    }

    public void InitWebViewForTitle() {
        webViewTitle = new WebView(sTitleWebViewUrl);
        // Example: at 2x the view leaves 240 at the top and 800 at the bottom.
        webViewTitle.SetMargins(0, TITLE_WEBVIEW_MARGIN_TOP * screenScale, 0, TITLE_WEBVIEW_MARGIN_BOTTOM * screenScale);
    }

    public void ShowWebViewForTitle() {
        // The view is shown only while the game select scene is up; in any other scene the call
        // does nothing.
        if (webViewTitle != null && isGameSelectScene) { webViewTitle.SetVisibility(true); }
    }

    public void HideWebViewForTitle() {
        if (webViewTitle != null) { webViewTitle.SetVisibility(false); }
    }

    // --- 動画リワードのルビー
    public void SetLastRubyRewardedTime() {
        // These are local-time ticks, compared against DateTime.Now in the same local time below.
        lastRubyRewardedTicks = DateTime.Now.Ticks;
        SaveData();
    }

    /// <summary>
    /// rate is the share of the charge time passed since the last reward (1 when charged or never
    /// rewarded); returns the time left as "m:ss".
    /// </summary>
    public string TimeStringOfRewardChargeTime(out float rate) {
        double passedSec = (DateTime.Now - new DateTime(lastRubyRewardedTicks)).TotalSeconds;
        // Ticks of 0 mean never rewarded and are checked first, so that case counts as charged.
        if (lastRubyRewardedTicks == 0 || iRubyRewardChargeSec <= passedSec) {
            rate = 1.0f;
            return "0:00";
        }
        // Example: a charge of 1800 s with 600 s passed gives rate 0.33 and 1200 s left, shown as
        // 20:00; with 1799.2 s passed, Ceiling leaves 1 s, shown as 0:01. If the clock was set
        // back, the negative passed time counts as 0, which gives rate 0 and the full time.
        rate = (float)Math.Max(0.0, passedSec / iRubyRewardChargeSec);
        int restSec = (int)Math.Ceiling(iRubyRewardChargeSec - Math.Max(0.0, passedSec));
        // Minutes are not capped, so 3600 s left shows as 60:00.
        return (restSec / 60).ToString() + ":" + (restSec % 60).ToString("00");
    }
}
