/*
 * Checks the select screen end to end through the Play helpers. Each test starts a fresh save,
 * advances frames with Step, clicks buttons by name, and reads texts, button states and logged
 * output. The tests cover the start-up loading screen and interstitial, choosing a ball, the ruby
 * reward charge, the store, the cross-promotion bonus, the sound setting, moving between scenes,
 * language-dependent texts and native ad rotation. Play.Save and Play.Restart both restart the
 * player on the same prefs file, so values written to prefs before them are read back as on a real
 * relaunch.
 */
using System;
using NendUnityPlugin.AD.Native;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameSelectTests {
    [Fact]
    public void StartUpShowsTheLoadingScreenAndTheInterstitialThenTheMenu() {
        Play.Start();
        // A tenth of a second is enough for the config and ad setup. The loading screen stays up
        // and the menu panel stays transparent until the interstitial runs in the next two
        // seconds.
        Play.Step(0.1f);
        Assert.True(Play.Data.isConfigLoaded && Play.Data.isInitAd);
        Assert.True(Play.Obj("LoadingAtStart").activeSelf);
        Assert.Equal(0f, Play.Obj("MainPanel").GetComponent<CanvasGroup>().alpha);
        Assert.Contains("Ad: interstitial shown", Play.Log(() => Play.Step(2f)));
        Assert.False(Play.Obj("LoadingAtStart").activeSelf);
        Assert.Equal(1f, Play.Obj("MainPanel").GetComponent<CanvasGroup>().alpha);
        Assert.False(Play.Data.isFirstLaunch);
        Assert.Equal("Soccer Ball Normal", Play.Text("UsingBall/Name"));
        Assert.Equal("∞", Play.Text("UsingBall/Num"));
        Assert.Equal("0", Play.Text("MainPanel/Rubies"));
    }

    [Fact]
    public void WithoutTheStartInterstitialTheLoadingScreenHidesAtOnce() {
        Play.Start();
        // The flag is cleared after Start but before any frame runs, so the start-up sequence
        // already sees it off.
        Play.Data.iInsteAtStart = 0;
        string log = Play.Log(() => Play.Step(0.2f));
        Assert.DoesNotContain("interstitial shown", log);
        Assert.False(Play.Obj("LoadingAtStart").activeSelf);
    }

    [Fact]
    public void ChoosingAnOwnedBallFromTheListSavesItAndRedrawsTheMenu() {
        Play.Start();
        // Owns ball index 4 with 12 and index 15 with 1, as well as ball 0, which Save always
        // marks owned with a count of -1. BallItem positions count from 1, so item 5 is index 4.
        // Item 10 is index 9, which is not owned, so it is locked and not clickable.
        Play.Save(1, 1, 10, 0, (4, 12), (15, 1));
        Play.Step(0.1f);
        Play.Click("BallsButton");
        Play.Step(0.5f);
        Assert.Equal("ball1", Play.Obj("BallItem/Icon", 1).GetComponent<Image>().sprite.name);
        Assert.Equal("ball5", Play.Obj("BallItem/Icon", 5).GetComponent<Image>().sprite.name);
        Assert.Equal("12", Play.Text("BallItem/Num", 5));
        Assert.Equal("lock_ball10", Play.Obj("BallItem/Icon", 10).GetComponent<Image>().sprite.name);
        Assert.False(Play.On("BallItem", 10));
        // a generation-4 ball owned reveals generation 5; generation 6 stays unknown
        Assert.Equal("lock_ball21", Play.Obj("BallItem/Icon", 21).GetComponent<Image>().sprite.name);
        Assert.Equal("?????", Play.Text("BallItem/Name", 26));
        Assert.Equal("unknown_ball", Play.Obj("BallItem/Icon", 26).GetComponent<Image>().sprite.name);

        // Clicking item 5 selects index 4: it is written to prefs at once, the dialog stops taking
        // input and the menu's ball name is redrawn.
        Play.Click("BallItem", 5);
        Assert.Equal(4, PlayerPrefs.GetInt("iUsingBallID", 0));
        Assert.False(Play.Obj("BallsDialog").GetComponent<CanvasGroup>().interactable);
        Assert.Equal("Volley Ball", Play.Text("UsingBall/Name"));
        Assert.Equal("2", Play.Text("UsingBall/AfterBalls"));
    }

    [Fact]
    public void TheChosenBallFallsBackToBallZeroWhenNoneAreLeft() {
        Play.Start();
        // Ball 4 is chosen but saved with a count of 0, so the restart falls back to ball 0 and
        // writes it to prefs. The read default of -1 shows that the key was really written.
        Play.Data.iUsingBallID = 4;
        Play.Save(1, 1, 10, 0, (4, 0));
        Play.Step(0.1f);
        Assert.Equal("Soccer Ball Normal", Play.Text("UsingBall/Name"));
        Assert.Equal(0, PlayerPrefs.GetInt("iUsingBallID", -1));
    }

    [Fact]
    public void TheRewardVideoGivesARubyAndRestartsTheCharge() {
        Play.Start();
        // A fresh save has no last reward time, so the charge is already full and the reward
        // button is on after 1.5 seconds.
        Play.Step(1.5f);
        Assert.True(Play.On("RewardRubyButton"));
        Play.Click("RewardRubyButton");
        // Nine seconds after the click the out-of-stock panel is fully visible. Seven seconds
        // later the ruby has been granted, the panel is hidden and the charge has restarted from
        // the full 30 minutes, which turns the button off.
        Play.Step(9f);
        Assert.Equal(1f, Play.Obj("OutOfStock").GetComponent<CanvasGroup>().alpha);
        Play.Step(7f);
        Assert.Equal(1, Play.Data.iRubies);
        Assert.Equal("1", Play.Text("MainPanel/Rubies"));
        Assert.Equal("30:00", Play.Text("ChargeTime"));
        Assert.False(Play.On("RewardRubyButton"));
        Assert.Equal(0f, Play.Obj("OutOfStock").GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void TheRubyChargeFollowsTheLastRewardAndASkippedVideoGivesNothing() {
        Play.Start();
        // A reward 900 seconds ago leaves 15 minutes of the 30-minute charge, so the slider stands
        // at 900 / 1800 = 0.5 and the button stays off.
        PlayerPrefs.SetString("sLastRubyRewardedTime", DateTime.Now.AddSeconds(-900).Ticks.ToString());
        PlayerPrefs.Save();
        Play.Restart();
        Play.Step(1.5f);
        Assert.Equal("15:00", Play.Text("ChargeTime"));
        Assert.Equal(0.5f, Play.Obj("Charge").GetComponent<Slider>().value, 2);
        Assert.False(Play.On("RewardRubyButton"));

        // At 1800 seconds the charge is complete and the button is on. A skipped video grants no
        // ruby, and the timer shows 0:00 instead of restarting.
        PlayerPrefs.SetString("sLastRubyRewardedTime", DateTime.Now.AddSeconds(-1800).Ticks.ToString());
        PlayerPrefs.Save();
        Play.Restart();
        Play.Step(1.5f);
        RewardVideoAd.SkipNextVideo();
        Play.Click("RewardRubyButton");
        Play.Step(16f);
        Assert.Equal(0, Play.Data.iRubies);
        Assert.Equal("0:00", Play.Text("ChargeTime"));
    }

    [Fact]
    public void TheStoreListsTheProductsAndAnUnpaidPurchaseAddsNothing() {
        Play.Start();
        Play.Step(0.1f);
        Play.Click("PlusButton");
        // Right after the click the product names are still placeholders; half a second later the
        // list is filled in.
        Assert.Equal("...", Play.Text("Product/Name", 1));
        Play.Step(0.5f);
        Assert.Equal("3 Rubies ", Play.Text("Product/Name", 2));
        Assert.Equal("$2.99", Play.Text("Product/Price", 2));
        // Without PayNextPurchase the purchase is not paid and the rubies stay at 0.
        Play.Click("Buy", 2);
        Play.Step(1f);
        Assert.Equal(0, Play.Data.iRubies);
        // The ruby count is changed straight in the data, so the menu label shows 4 only because
        // closing the store redraws it.
        Play.Data.iRubies = 4;
        Play.Click("CloseStore");
        Assert.Equal("4", Play.Text("MainPanel/Rubies"));
    }

    [Fact]
    public void APaidPurchaseAddsTheRubiesOfItsDescriptionOnce() {
        Play.Start();
        Play.Step(0.5f);
        Play.Click("PlusButton");
        // Only the next purchase is paid: product 6 adds 50 rubies, and the later purchase of
        // product 1 adds nothing.
        AndroidInAppPurchaseManager.PayNextPurchase();
        Play.Click("Buy", 6);
        Play.Step(2f);
        Assert.Equal(50, Play.Data.iRubies);
        Assert.Equal("50", Play.Text("StoreDialog/Rubies"));
        Play.Click("Buy", 1);
        Play.Step(2f);
        Assert.Equal(50, Play.Data.iRubies);
    }

    [Fact]
    public void TheCrossPromotionDialogShowsInstalledAppsAndTheBonusAndOpensApps() {
        // Two of the app URL schemes count as installed. That gives a bonus of 2 apps out of 8 and
        // raises the kick game's initial balls from 10 to 12.
        Play.Start(SystemLanguage.English, "homerun1057856541", "bikelv100");
        Play.Step(0.2f);
        Play.Click("WasabiButton");
        Assert.Equal("+ 2 balls", Play.Text("WasabiDialog/BonusValue"));
        Assert.Equal("2/8", Play.Text("WasabiDialog/BonusApps"));
        Assert.Equal("not installed", Play.Text("App/Installed", 1));
        Assert.Equal("installed", Play.Text("App/Installed", 2));
        Assert.Equal(12, Play.Data.GetInitNumOfBallsForFlickKickGame());
        // App 2 is installed and opens through its scheme; app 1 is not, so it opens its store
        // page.
        string log = Play.Log(() => { Play.Click("App", 2); Play.Click("App", 1); });
        Assert.Contains("OpenURL: homerun1057856541://", log);
        Assert.Contains("OpenURL: https://itunes.apple.com/app/id1074653488", log);
    }

    [Fact]
    public void TheCrossPromotionCallbackSetsTheBonusAndItsTexts() {
        Play.Start(SystemLanguage.Japanese);
        Play.Step(0.2f);
        DialogWasabiController wasabi = Play.Get<DialogWasabiController>();
        // Eight digits for the eight apps. With only the first set to 1, App 1 is shown installed
        // and the bonus is 1, drawn in red and in Japanese.
        wasabi.CheckURLSchemeCallback("10000000");
        Assert.Equal(1, Play.Data.numOfWasabiBonus);
        Assert.Equal("+ 1 コ", Play.Text("WasabiDialog/BonusValue"));
        Assert.Equal("インストール済", Play.Text("App/Installed", 1));
        Assert.Equal(Color.red, Play.Obj("WasabiDialog/BonusValue").GetComponent<Text>().color);
        // The language is switched before the second callback, so its texts come out in English.
        // All zeros reset the bonus and the initial ball count.
        Application.systemLanguage = SystemLanguage.English;
        wasabi.CheckURLSchemeCallback("00000000");
        Assert.Equal("+ 0 ball", Play.Text("WasabiDialog/BonusValue"));
        Assert.Equal("0/8", Play.Text("WasabiDialog/BonusApps"));
        Assert.Equal(10, Play.Data.GetInitNumOfBallsForFlickKickGame());
    }

    [Fact]
    public void TheSoundSettingTogglesIsSavedAndSilencesSoundEffects() {
        Play.Start();
        Play.Step(0.1f);
        // Turning sound off shows the Off mark and keeps PlaySE from logging. After the restart
        // the setting is read back from the save, and a second click turns sound on again.
        Play.Click("SoundButton");
        Assert.True(Play.Obj("SoundButton/Off").activeSelf);
        Assert.DoesNotContain("Sound:", Play.Log(() => SoundManager.Instance.PlaySE(3)));
        Play.Restart();
        Play.Step(0.1f);
        Assert.Equal(1, Play.Data.iSoundOff);
        Assert.DoesNotContain("Sound:", Play.Log(() => SoundManager.Instance.PlaySE(3)));
        Play.Click("SoundButton");
        Assert.Contains("Sound: se3", Play.Log(() => SoundManager.Instance.PlaySE(3)));
    }

    [Fact]
    public void TheButtonsMoveBetweenTheScenes() {
        Play.Start();
        Play.Step(0.1f);
        // The pick-up loading screen shows at once, and the pick-up scene, recognised by its
        // BallGenerator, is up 0.3 seconds later. Home brings back the select scene.
        Play.Click("PickUpButton");
        Assert.True(Play.Obj("LoadingPickUp").activeInHierarchy);
        Play.Step(0.3f);
        Assert.NotNull(Play.Get<BallGenerator>());
        Play.Click("HomeButton");
        Play.Step(0.1f);
        Assert.Null(Play.Get<BallGenerator>());
        Assert.NotNull(Play.Get<GameSelectController>());
        Play.Click("GameButton");
        Play.Step(0.3f);
        Assert.Equal(3, Play.Obj("Stand").transform.childCount);
    }

    [Fact]
    public void TextsFollowTheSystemLanguage() {
        Play.Start(SystemLanguage.Japanese);
        // The Text is made before the first frame and passed to Localized with a ◆ in its first
        // string. In Japanese it keeps its own text; in English it gets the first string with ◆
        // turned into a line break.
        Text own = new GameObject("Own").AddComponent<Text>();
        own.text = "scene";
        Scenes.Localized(own, "one◆two", "");
        Play.Step(0.1f);
        Assert.Equal("ボールを拾う", Play.Text("PickUpButton/Label"));
        Assert.Equal("scene", own.text);
        Play.Start();
        own = new GameObject("Own").AddComponent<Text>();
        Scenes.Localized(own, "one◆two", "");
        Play.Step(0.1f);
        Assert.Equal("Pick up balls", Play.Text("PickUpButton/Label"));
        Assert.Equal("one\ntwo", own.text);
    }

    [Fact]
    public void NativeAdsShowOneViewAndRotateInJapaneseOnly() {
        Play.Start(SystemLanguage.Japanese);
        // In Japanese the first native ad view is rendered after 3.5 seconds, while the second is
        // not yet loaded. At 40 seconds the ad is hidden and the second view is loaded. Three
        // seconds later that view is rendered and the animator is in state 2.
        Play.Step(3.5f);
        NendAdNativeView[] views = Play.Get<NendAdNative>().Views;
        Animator animator = Play.Obj("NativeAd").GetComponent<Animator>();
        Assert.True(views[0].Rendered);
        Assert.Equal(1, animator.integers["AdViewState"]);
        Assert.False(views[1].Loaded);
        Play.Step(36.5f);
        Assert.Equal("HideAd", animator.lastTrigger);
        Assert.True(views[1].Loaded);
        Play.Step(3f);
        Assert.Equal(2, animator.integers["AdViewState"]);
        Assert.True(views[1].Rendered);
        // In English the native ad object is turned off.
        Play.Start();
        Play.Step(0.1f);
        Assert.False(Play.Obj("NativeAd").activeSelf);
    }
}
