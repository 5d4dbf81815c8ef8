/*
 * Checks saved progress, rubies and settings, and the stage layout, all through the Play helper,
 * which starts the player, restarts it and steps its frames. Every test starts the player with
 * Play.Start; a value asserted after Play.Restart has gone through a save and a fresh load.
 * Progress cases build a save string with Play.Save, read it back through BallPickUpData, and
 * compare what its Save writes. The settings test overwrites the shipped config.txt under
 * streamingAssetsPath and restores it in a finally block.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class DataTests {
    [Fact]
    public void ProgressLoadsBackAsItWasSaved() {
        Play.Start();
        string saved = Play.Save(7, 3, 25, 1234, (4, 12), (9, 2));
        // Steps the player so the scene's scripts run before their data is read.
        Play.Step(0.1f);
        BallPickUpData data = Play.Get<BallPickUpData>();
        Assert.Equal(7, data.GetSpeedLv());
        Assert.Equal(12, data.GetNumOfBalls(4));
        data.Save();
        // Saving unchanged loaded data must give back the exact same string, so a field that
        // loading drops or reorders makes this fail.
        Assert.Equal(saved, Play.Data.sPickupGameSaveData);
    }

    [Fact]
    public void AMissingShortOrCorruptSaveStartsFreshAndABadNumberKeepsItsDefault() {
        Play.Start();
        // An empty save, one field, three fields, and a save with letters among its numbers must
        // each give the defaults 1, 1 and 10 and ball 0 at -1.
        foreach (string save in new[] { "", "0", "1,2,3", "5,5,20,9,a,b,0" }) {
            Play.Data.SavePickUpGameData(save);
            Play.Restart();
            Play.Step(0.1f);
            BallPickUpData data = Play.Get<BallPickUpData>();
            Assert.Equal(new[] { 1, 1, 10 }, new[] { data.GetSpeedLv(), data.GetRareLv(), data.GetLimitBalls() });
            Assert.Equal(-1, data.GetNumOfBalls(0));
            Assert.StartsWith("1,1,10,0,1:0:", Play.Data.sPickupGameSaveData);
        }
        string good = Play.Save(4, 6, 15, 30);
        // Keeps the good save from its ",30," on and puts letters in the first three fields, so
        // the string reads "x,y,z,30," and then the rest; each bad field must keep its default.
        Play.Data.SavePickUpGameData("x,y,z" + good.Substring(good.IndexOf(",30,")));
        Play.Restart();
        Play.Step(0.1f);
        BallPickUpData loaded = Play.Get<BallPickUpData>();
        Assert.Equal(new[] { 1, 1, 10 }, new[] { loaded.GetSpeedLv(), loaded.GetRareLv(), loaded.GetLimitBalls() });
        Assert.Equal(10, loaded.GetSpeedLvCost());
    }

    [Fact]
    public void RubiesAndSettingsAreSavedAcrossRestarts() {
        Play.Start();
        // 7 plus 2 minus 4 gives the 5 that is asserted after the restart.
        Play.Data.iRubies = 7;
        Play.Data.AddRubies(2);
        Play.Data.UseRubies(4);
        Play.Data.iHelpHidden = 1;
        Play.Data.SaveData();
        Play.Restart();
        Assert.Equal(5, Play.Data.iRubies);
        Assert.Equal(1, Play.Data.iHelpHidden);
        // Not set here, so 30 is the value it holds after loading, the same value the settings
        // test expects for a bad entry.
        Assert.Equal(30, Play.Data.iRewardCheckIntervalSec);
    }

    [Fact]
    public void TheSettingsFileKeepsDefaultsForBadNumbersAndItsAbsenceStopsAds() {
        string config = Path.Combine(Application.streamingAssetsPath, "config.txt");
        string shipped = File.ReadAllText(config);
        try {
            // A non-number for the interval and a valid skip count: the first must keep its
            // default of 30, and the second must become 5.
            File.WriteAllText(config, "iRewardCheckIntervalSec=abc\niRewardCheckSkipCnt=5\n");
            Play.Start();
            Assert.True(Play.Data.isConfigLoaded);
            Assert.Equal(30, Play.Data.iRewardCheckIntervalSec);
            Assert.Equal(5, Play.Data.iRewardCheckSkipCnt);
            // With no settings file, nothing counts as loaded and ads don't start; the loading
            // screen is still shown after 5 seconds and is gone after 11.
            File.Delete(config);
            Play.Restart();
            Play.Step(5f);
            Assert.False(Play.Data.isConfigLoaded || Play.Data.isInitAd);
            Assert.True(Play.Obj("LoadingAtStart").activeSelf);
            Play.Step(6f);
            Assert.False(Play.Obj("LoadingAtStart").activeSelf);
        } finally {
            // Puts the shipped settings back even when an assert fails, so other tests and later
            // runs find them.
            File.WriteAllText(config, shipped);
        }
    }

    [Fact]
    public void TheMainGameTakesBallsButNeverBelowZeroOrFromBallZero() {
        Play.Start();
        // Ball 4 starts at 12: taking 5 leaves 7, and taking 20 more stops at 0 rather than going
        // to -13.
        Play.Save(1, 1, 10, 0, (4, 12));
        Play.PickUp();
        BallPickUpData data = Play.Get<BallPickUpData>();
        data.UsedBalls(4, 5);
        Assert.Equal(7, data.GetNumOfBalls(4));
        data.UsedBalls(4, 20);
        Assert.Equal(0, data.GetNumOfBalls(4));
        // Ball 0 keeps -1 both in memory and in the save string.
        data.UsedBalls(0, 3);
        Assert.Equal(-1, data.GetNumOfBalls(0));
        Assert.Contains(",-1:0:0:0:0:", Play.Data.sPickupGameSaveData);
        // After the three adds, ball 0 must still read -1 and the HUD text must read 2, the count
        // given in the last add.
        data.AddBall(0, 5);
        data.AddBall(29, 5);
        data.AddBall(1, 2);
        Assert.Equal(-1, data.GetNumOfBalls(0));
        Assert.Equal("2", Play.Text("Hud/BP"));
    }

    [Fact]
    public void TheStageLayoutPlacesObjectsStartsBombTimersAndTellsClearAndSleep() {
        Play.Start();
        Play.Step(0.1f);
        Play.Click("GameButton");
        Play.Step(0.3f);
        Transform stand = Play.Obj("Stand").transform;
        Transform[] placed = new Transform[3];
        int i = 0;
        // The stand's children in order: a crate first, then two objects whose bomb timers start
        // at 0 and 3; the third sits at x 1, turned 90 degrees.
        foreach (Transform t in stand) { placed[i++] = t; }
        Assert.Equal("Crate", placed[0].gameObject.name);
        Assert.Equal(1f, placed[2].localPosition.x);
        Assert.Equal(90f, placed[2].localEulerAngles.y);
        Assert.Equal(0, placed[1].FindChild("BombTimer").GetComponent<BombTimer>().count);
        Assert.Equal(3, placed[2].FindChild("BombTimer").GetComponent<BombTimer>().count);
        Assert.False(Scenes.level.CheckClear());
        Assert.True(Scenes.level.CheckSleep());
        // A speed of 1 is above the 0.1 under which a Rigidbody counts as sleeping, so the stage
        // is no longer asleep.
        placed[1].GetComponent<Rigidbody>().velocity = new Vector3(1f, 0f, 0f);
        Assert.False(Scenes.level.CheckSleep());
        // Destroy only queues the objects; the frame stepped after it removes them, so CheckClear
        // sees them gone.
        UnityEngine.Object.Destroy(placed[1].FindChild("object").gameObject);
        UnityEngine.Object.Destroy(placed[2].FindChild("object").gameObject);
        Play.Step(Player.FrameTime);
        Assert.True(Scenes.level.CheckClear());
    }
}
