/*
 * Checks the ball pick-up scene through the Play helpers. It covers balls generated over time up
 * to the limit, the span set by the speed level, ball types set by the rare level and fever tier,
 * and tap and drag picking for BP. It also covers level-up costs, the display-only ball list,
 * fever tiers and the fever chance, help tips and the sweeper. Play.Save writes the levels, BP and
 * owned balls with a generation time of now, then restarts, so each Save must come before PickUp.
 * SetLastBallGenerateTime sets how many milliseconds ago the last ball was made, letting one frame
 * stand for a long time away.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PickUpTests {
    [Fact]
    public void BallsArriveUpToTheLimitAfterTimeAway() {
        Play.Start();
        // A fresh save starts the scene with 10 balls, all of type 1.
        Play.PickUp();
        Assert.Equal(10, Play.Balls().Length);
        Assert.All(Play.Balls(), b => Assert.Equal(1, b.typeNumber));
        // At speed level 50 a ball comes every 1000 ms, so 100000 ms is a hundred spans. The count
        // still stays at the limit of 10, and the speed gauge stands full.
        Play.Save(50, 1, 10, 0);
        Play.PickUp();
        Play.Get<BallPickUpData>().SetLastBallGenerateTime(100000); // a hundred spans
        Play.Step(0.1f);
        Assert.Equal(10, Play.Balls().Length);
        Assert.Equal(1f, Play.Obj("SpeedGauge").GetComponent<Slider>().value);
    }

    [Fact]
    public void TheSpanFollowsTheSpeedLevelUpToFifty() {
        Play.Start();
        Play.Save(49, 1, 60, 0);
        Play.PickUp();
        BallPickUpData data = Play.Get<BallPickUpData>();
        // At level 49 a ball takes 1180 ms, so 3300 ms makes 2 balls with 940 ms left over. The
        // gauge therefore reads at least 940 / 1180 ≈ 0.80.
        data.SetLastBallGenerateTime(3300);
        Play.Step(Player.FrameTime);
        Assert.Equal(2, Play.Balls().Length); // 1180 ms a ball
        Assert.InRange(Play.Obj("SpeedGauge").GetComponent<Slider>().value, 940f / 1180f, 0.9f);
        // Level 50 shortens the span to 1000 ms, so 3300 ms adds 3 balls, making 5.
        data.LevelUpSpeedLv(0);
        data.SetLastBallGenerateTime(3300);
        Play.Step(Player.FrameTime);
        Assert.Equal(5, Play.Balls().Length); // 1000 ms a ball
        // A further level-up keeps the 1000 ms span, so the same time again adds 3, making 8.
        data.LevelUpSpeedLv(0);
        data.SetLastBallGenerateTime(3300);
        Play.Step(Player.FrameTime);
        Assert.Equal(8, Play.Balls().Length);
    }

    [Fact]
    public void TheRareLevelAndTheFeverTierSetTheBallTypes() {
        Play.Start();
        // Rare level 1 makes only balls of rare value 0.
        Play.Save(1, 1, 60, 0);
        Play.PickUp();
        Play.Get<BallPickUpData>().SetLastBallGenerateTime(100000);
        Play.Step(Player.FrameTime);
        Assert.All(Play.Balls(), b => Assert.Equal(0, b.thisRareValue));

        // At rare level 500 some of the generated balls are rarer.
        Play.Save(1, 500, 60, 0);
        Play.PickUp();
        BallPickUpData data = Play.Get<BallPickUpData>();
        data.SetLastBallGenerateTime(100000);
        Play.Step(Player.FrameTime);
        Assert.Contains(Play.Balls(), b => b.thisRareValue > 0);

        // Fever tier 3 brings a ball every 250 ms, so 1100 ms adds 4 to the 10 already there. Each
        // of the new balls has rare value 3 or more.
        data.SetFeverTime(3, 0);
        data.SetLastBallGenerateTime(1100);
        Play.Step(Player.FrameTime);
        Assert.True(Play.Obj("FeverGauge").activeSelf);
        Assert.Equal(14, Play.Balls().Length); // one each 250 ms
        Assert.All(Play.Balls().Skip(10), b => Assert.True(b.thisRareValue >= 3));

        // The private end time is set a second into the past through reflection, so the fever ends
        // on the next frame instead of after its full length.
        typeof(BallPickUpData).GetField("endFeverTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(data, DateTime.Now.AddSeconds(-1));
        Play.Step(Player.FrameTime);
        Assert.False(Play.Obj("FeverGauge").activeSelf);
        // Back at speed level 1 the span is 9820 ms, so five spans add 5 balls: 14 + 5 = 19.
        data.SetLastBallGenerateTime(9820 * 5);
        Play.Step(Player.FrameTime);
        Assert.Equal(19, Play.Balls().Length); // normal span again
    }

    [Fact]
    public void TappingAndDraggingPickBallsForBpAndSaveIt() {
        Play.Start();
        Play.PickUp();
        BallPickUpData data = Play.Get<BallPickUpData>();
        // The ball is moved apart so the tap at its screen point hits it alone.
        Play.Balls()[0].transform.position = new Vector3(-3f, 0f, -4f); // apart from the others
        Vector2 at = RectTransformUtility.WorldToScreenPoint(Play.Get<Camera>(), Play.Balls()[0].transform.position);
        // The tap takes the ball, adds 1 BP, shows a +1 text at the tap's x position and writes
        // the save, whose fourth field is the BP.
        Play.Tap(Play.Balls()[0].gameObject);
        Assert.Equal(9, Play.Balls().Length);
        Assert.Equal("1", Play.Text("Hud/BP"));
        Assert.StartsWith("+1", Play.Text("TextGetBp/Text"));
        Assert.Equal(at.x, Play.Obj("TextGetBp").transform.position.x, 1);
        Assert.StartsWith("1,1,10,1,", Play.Data.sPickupGameSaveData);
        // 9900 ms is more than one 9820 ms span at speed level 1, so one new ball replaces the one
        // taken.
        data.SetLastBallGenerateTime(9900);
        Play.Step(0.1f);
        Assert.Equal(10, Play.Balls().Length);

        // A ball from prefab 4 gives 5 BP (1 to 6). It also counts as one owned ball of index 4,
        // sets that ball's get flag and turns on the ball list alert.
        GameObject green = (GameObject)UnityEngine.Object.Instantiate(Play.Get<BallGenerator>().prefabBalls[4]);
        green.transform.position = new Vector3(-3f, 0f, -4f);
        Play.Tap(green);
        Assert.Equal(1, data.GetNumOfBalls(4));
        Assert.Equal(1, data.GetBallGetFlags(4));
        Assert.True(Play.Obj("BallsButton/Alert").activeSelf);
        Assert.Equal("6", Play.Text("Hud/BP"));

        // Two balls are placed on either side of the screen, and a drag across picks both, one BP
        // each.
        BallForPick[] two = { Play.Balls()[0], Play.Balls()[1] };
        two[0].transform.position = new Vector3(-2f, 0f, -4f);
        two[1].transform.position = new Vector3(2f, 0f, -4f);
        Player.Drag(new Vector3(100f, 80f, 0f), new Vector3(540f, 80f, 0f));
        Assert.True(two[0] == null && two[1] == null);
        Assert.Equal("8", Play.Text("Hud/BP"));

        // Turned off while pressed, and on again after the release: the mouse over a ball picks nothing.
        BallPicker picker = Play.Get<BallPicker>();
        // This component turns picking off on the press, as an opened dialog would. The drag
        // ending over the resting ball must therefore not pick it, even after picking is turned on
        // again.
        picker.gameObject.AddComponent<PressTurnsPickingOff>();
        BallForPick last = Play.Balls()[0];
        last.transform.position = new Vector3(2f, 0f, -4f);
        last.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Player.Drag(new Vector3(100f, 80f, 0f), RectTransformUtility.WorldToScreenPoint(Play.Get<Camera>(), last.transform.position));
        picker.ChangeEnable(true);
        Play.Step(0.1f);
        Assert.False(last == null);
    }

    /// <summary>A press that opens a dialog, which turns picking off.</summary>
    class PressTurnsPickingOff : MonoBehaviour {
        /// <summary>
        /// Runs each frame on the picker's object and turns picking off on the frame the left
        /// button goes down.
        /// </summary>
        void Update() {
            if (Input.GetMouseButtonDown(0)) { GetComponent<BallPicker>().ChangeEnable(false); }
        }
    }

    [Fact]
    public void TheLevelUpDialogEnablesWhatIsAffordableAndChargesTheShownCost() {
        Play.Start();
        // 200 BP covers the three costs of 10, 10 and 100, so the alert is on and all three
        // buttons are enabled.
        Play.Save(1, 1, 10, 200);
        Play.PickUp();
        Assert.True(Play.Obj("LevelUpButton/Alert").activeSelf);
        Play.Click("LevelUpButton");
        Assert.Equal(new[] { "10", "10", "100" }, new[] { Play.Text("SpeedCost"), Play.Text("RareCost"), Play.Text("LimitCost") });
        Assert.True(Play.On("SpeedUp") && Play.On("RareUp") && Play.On("LimitUp"));
        // Raising the limit charges the shown 100 and takes the limit from 10 to 15. Its cost
        // doubles to 200, more than the 100 BP left, so the button turns off.
        Play.Click("LimitUp");
        Assert.Equal("100", Play.Text("Hud/BP"));
        Assert.Equal("15", Play.Text("LevelUpDialog/LimitBalls"));
        Assert.Equal("200", Play.Text("LimitCost"));
        Assert.False(Play.On("LimitUp"));
        // Raising the rare level charges 10, leaving 90 BP, and the next rare cost is 13.
        Play.Click("RareUp");
        Assert.Equal("90", Play.Text("Hud/BP"));
        Assert.Equal("13", Play.Text("RareCost"));
        Assert.Equal(2, Play.Get<BallPickUpData>().GetRareLv());
    }

    [Fact]
    public void CostsGrowWithTheLevelAndStopAtTheMaximum() {
        Play.Start();
        // At speed level 3, rare level 1 and limit 20, the costs read 31, 10 and 685.
        Play.Save(3, 1, 20, 0);
        Play.PickUp();
        BallPickUpData data = Play.Get<BallPickUpData>();
        Assert.Equal(31, data.GetSpeedLvCost());
        Assert.Equal(10, data.GetRareLvCost());
        Assert.Equal(685, data.GetLimitBallUpCost());
        // At the maximum levels every cost shows --- and no button is enabled. The alert stays off
        // even with 100000 BP.
        Play.Save(50, 500, 60, 100000);
        Play.PickUp();
        Assert.False(Play.Obj("LevelUpButton/Alert").activeSelf);
        Play.Click("LevelUpButton");
        Assert.Equal(new[] { "---", "---", "---" }, new[] { Play.Text("SpeedCost"), Play.Text("RareCost"), Play.Text("LimitCost") });
        Assert.False(Play.On("SpeedUp") || Play.On("RareUp") || Play.On("LimitUp"));
    }

    [Fact]
    public void TheBallListInThePickUpSceneIsDisplayOnly() {
        Play.Start();
        // Ball index 4 is saved with a count of 3 and chosen before the scene opens.
        Play.Save(1, 1, 10, 0, (4, 3));
        Play.Data.iUsingBallID = 4;
        Play.PickUp();
        // Opening the list turns picking off. A click on item 1 changes neither the chosen ball
        // nor the dialog's input, and closing the list turns picking back on.
        Play.Click("BallsButton");
        Play.Step(0.5f);
        Assert.False(Play.Get<BallPicker>().enablePick);
        Assert.Equal("3", Play.Text("BallItem/Num", 5));
        Play.Click("BallItem", 1);
        Assert.Equal(4, Play.Data.iUsingBallID);
        Assert.True(Play.Obj("BallsDialog").GetComponent<CanvasGroup>().interactable);
        Play.Click("CloseBalls");
        Assert.True(Play.Get<BallPicker>().enablePick);
    }

    [Fact]
    public void FeverTiersNeedAHigherGenerationAndTheRubies() {
        Play.Start();
        // Rare level 4 with ball index 9 owned. With 5 rubies tiers 1 and 2 can be activated, with
        // 20 tier 3 as well, and tier 4 stays off.
        Play.Save(1, 4, 10, 0, (9, 1));
        Play.Data.iRubies = 5;
        Play.PickUp();
        Play.Click("FeverButton");
        Assert.Equal(new[] { true, true, false, false }, Enumerable.Range(1, 4).Select(i => Play.On("Activate", i)));
        Play.Click("CloseFever");
        Play.Data.iRubies = 20;
        Play.Click("FeverButton");
        Assert.Equal(new[] { true, true, true, false }, Enumerable.Range(1, 4).Select(i => Play.On("Activate", i)));
        // Tier 2 costs 4 rubies, starts the fever gauge, gives picking back and sets the fever
        // skip count to the reward skip count.
        Play.Click("Activate", 2);
        Assert.Equal(16, Play.Data.iRubies);
        Assert.Equal(2, Play.Get<BallPickUpData>().GetRareFeverLv());
        Assert.True(Play.Obj("FeverGauge").activeSelf);
        Assert.True(Play.Get<BallPicker>().enablePick);
        Assert.Equal(Play.Data.iRewardCheckSkipCnt, Play.Data.iFeverCheckSkipCnt);
    }

    [Fact]
    public void TheFeverChanceOffersAVideoThatStartsAFever() {
        Play.Start();
        Play.Save(1, 2, 10, 0);
        // A 100 percent hit makes the fever chance certain once it is checked. At rare level 2 the
        // button and arrow show after 30.5 seconds.
        Play.Data.iRewardHitPercent = 100;
        Play.PickUp();
        Play.Step(30.5f);
        Assert.True(Play.Obj("FeverChanceButton").activeSelf && Play.Obj("FeverArrow").activeSelf);
        // Tapping hides the button and records the tap. The watched video, 15.5 seconds later,
        // starts a fever with tier 0.
        Play.Click("FeverChanceButton");
        Assert.False(Play.Obj("FeverChanceButton").activeSelf);
        Assert.Equal(1, Play.Data.iFeverButtonAlreadyTapped);
        Play.Click("WatchButton");
        Play.Step(15.5f);
        Assert.True(Play.Get<BallPickUpData>().GetFeverTimeRemainedRate() > 0f);
        Assert.Equal(0, Play.Get<BallPickUpData>().GetRareFeverLv());
    }

    [Fact]
    public void TheFeverChanceWaitsForDialogsSkipsAndTheRareLevel() {
        Play.Start();
        // At rare level 1 no chance is offered, even with a certain hit.
        Play.Save(1, 1, 10, 0);
        Play.Data.iRewardHitPercent = 100;
        Play.PickUp();
        Play.Step(31f);
        Assert.False(Play.Obj("FeverChanceButton").activeSelf);

        Play.Save(1, 2, 10, 0);
        Play.Data.iRewardHitPercent = 100;
        // While picking is off, as with a dialog open, the check does not run and the skip count
        // stays at 1. Once picking is back, the next check uses up the skip instead of offering
        // the chance.
        Play.Data.iFeverCheckSkipCnt = 1;
        Play.PickUp();
        Play.Get<BallPicker>().ChangeEnable(false);
        Play.Step(31f);
        Assert.Equal(1, Play.Data.iFeverCheckSkipCnt);
        Play.Get<BallPicker>().ChangeEnable(true);
        Play.Step(5f);
        Assert.Equal(0, Play.Data.iFeverCheckSkipCnt);
        Assert.False(Play.Obj("FeverChanceButton").activeSelf);
        // The next check, 30 seconds later, offers the chance, and the button is gone again after
        // 30 more seconds.
        Play.Step(30f);
        Assert.True(Play.Obj("FeverChanceButton").activeSelf);
        Play.Step(30f);
        Assert.False(Play.Obj("FeverChanceButton").activeSelf);
    }

    [Fact]
    public void HelpTipsRotateAndTheTutorialEndsAboveRareLevelOne() {
        Play.Start(SystemLanguage.Japanese);
        Play.PickUp();
        // In Japanese the first tip is shown, and after 8.2 seconds the tips have moved on to the
        // second. HelpNext then goes to the third.
        Assert.Equal("タップまたはスワイプでボールを拾います", Play.Text("Help/Message"));
        Play.Step(8.2f);
        Assert.Equal("ボールを拾うと「BP」がもらえます", Play.Text("Help/Message"));
        Play.Click("HelpNext");
        Assert.Equal("BPがたまるとレベルアップできます", Play.Text("Help/Message"));
        // Closing hides help in the save, but the tutorial has not ended at rare level 1.
        Play.Click("HelpClose");
        Assert.Equal(1, Play.Data.iHelpHidden);
        Assert.Equal(0, Play.Data.iTutorialEnd);

        // At rare level 2 the tutorial end is written to prefs and help opens hidden. HelpShow
        // then clears the hidden flag.
        Play.Save(1, 2, 10, 0);
        Play.PickUp();
        Assert.Equal("HelpHide", Play.Obj("Help").GetComponent<Animator>().state);
        Assert.Equal(1, PlayerPrefs.GetInt("iTutorialEnd", 0));
        Play.Click("HelpShow");
        Assert.Equal(0, Play.Data.iHelpHidden);

        // With a fresh save in English, the help object is turned off.
        Play.Start();
        Play.PickUp();
        Assert.False(Play.Obj("Help").activeSelf);
    }

    [Fact]
    public void TheSweeperPushesBallsAndFastBallsHitWithASound() {
        Play.Start();
        Play.Save(1, 1, 10, 0);
        Play.PickUp();
        GameObject[] prefabs = Play.Get<BallGenerator>().prefabBalls;
        GameObject ball = (GameObject)UnityEngine.Object.Instantiate(prefabs[0]);
        // A ball placed at z 4.2 is pushed by the sweeper toward negative z within 0.2 seconds.
        ball.transform.position = new Vector3(0f, 0f, 4.2f);
        Play.Step(0.2f);
        Assert.True(ball.GetComponent<BallForPick>().vSweepHeading.z < 0f);
        Assert.True(ball.GetComponent<Rigidbody>().velocity.z < 0f);

        GameObject still = (GameObject)UnityEngine.Object.Instantiate(prefabs[0]);
        GameObject fast = (GameObject)UnityEngine.Object.Instantiate(prefabs[1]);
        still.transform.position = new Vector3(-2f, 0f, -3f);
        fast.transform.position = new Vector3(-1f, 0f, -3f);
        // The fast ball moves at 5 units a second toward the still ball 1 unit away. They meet
        // within 0.3 seconds, and the hit sound se14 is logged.
        fast.GetComponent<Rigidbody>().velocity = new Vector3(-5f, 0f, 0f);
        Assert.Contains("Sound: se14", Play.Log(() => Play.Step(0.3f)));
    }
}
