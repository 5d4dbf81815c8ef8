/*
 * Holds the saved pick-up progress: three upgrade levels (spawn speed, generation level, on-screen
 * ball limit), the BP balance, which of the 28 balls are owned and how many of each were
 * collected, and a fever timer. Start calls Load. Load either parses the saved comma string or
 * falls back to SetInitialeData, and each method that changes progress then calls Save to rebuild
 * that string. Picking adds BP and ownership through AddBall. The dialogs read costs and lists
 * through the getters and spend BP through the level-up methods. The fever end time and fever
 * level live only in memory and are not written by Save.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class BallPickUpData : MonoBehaviour {

    /// <summary>
    /// SetFeverTime adds this to the current time, and GetFeverTimeRemainedRate divides by it after
    /// converting it to milliseconds.
    /// </summary>
    private const int FEVER_TIME_SEC = 30;
    /// <summary>
    /// Sizes flagBallGetsArray and numBallsArray and bounds the check in AddBall, so each saved
    /// list carries exactly this many entries.
    /// </summary>
    private const int MAX_BALL_TYPE = 28; // 現在のボールの種類

    private const int INITIAL_LIMIT_BALL = 10;		// 一定時間に出現する初期のボールの数
    private const float COST_BP_SPEED_INIT = 10f;		// ボールの出現間隔短縮コスト計算用の初期値
    private const float COST_BP_SPEED_BASE = 5f;		// ボールの出現間隔短縮コスト計算用の式に使用
    private const float COST_BP_SPEED_POWR = 2.08f;	// ボールの出現間隔短縮コスト計算用の式に使用
    private const float COST_BP_RARE_INIT = 10f;		// 高感度へのコスト計算用の初期値
    private const float COST_BP_RARE_BASE = 3.6f;		// 高感度へのコスト計算用の式に使用
    private const float COST_BP_RARE_POWR = 2.07f;	// 高感度へのコスト計算用の式に使用
    private const float COST_BP_LIMT_INIT = 100f;		// 画面上に一度に出現させるボールの数の増加コスト計算用の初期値
    private const float COST_BP_LIMT_BASE = 100f;		// 画面上に一度に出現させるボールの数の増加コスト計算用の式に使用
    private const float COST_BP_LIMT_POWR = 2.55f;	// 画面上に一度に出現させるボールの数の増加コスト計算用の式に使用

    /// <summary>
    /// Once a level reaches its cap, the matching cost getter returns -1, which the level-up dialog
    /// shows as "---".
    /// </summary>
    private const int RARE_LV_MAX = 500;		// 高感度の最大値
    private const int SPEED_LV_MAX = 50;		// 出現間隔の最大値
    private const int LIMIT_BALL_MAX = 60;	// 出現できるボールの数の最大値

    /// <summary>
    /// Invoked after each level or limit purchase, after Save and DrawGUI have run.
    /// </summary>
    public UnityEvent OnChangeLevelUpValue;

    public Text textSpeedLv;
    public Text textRareLv;
    public Text textMaxBalls;
    public Text textBP;
    public Image imageAlertLevelUp;		// このボタンにアラートを出す対象のImageが入ってくる
	public Image imageAlertNewBall;		// このボタンにアラートを出す対象のImageが入ってくる
    public Sprite spriteBallXXXIcon;	// 未知のボールの画像
    public Sprite[] spriteBallIcons;	// 使うボールの画像
    public Sprite[] spriteBallIconsLock;// まだ手に入れてないボールの画像

    // ボールの世代を表している
    private int[] ballRareLvArray = new int[]{ // 項目数は MAX_BALL_TYPE と合わせないといけない
		0, 1, 1, 1, 2, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4, 5, 5, 5, 5, 5, 6, 6, 6
	};
    // ボールのスコア倍率
    private float[] ballScoreRateArray = new float[]{ // 項目数は MAX_BALL_TYPE と合わせないといけない
		1.0f, 1.1f, 1.1f, 1.1f, 1.2f, 1.2f, 1.2f, 1.2f, 1.2f, 1.3f, 1.3f, 1.3f, 1.3f, 1.4f, 1.4f, 1.5f,
        1.5f, 1.5f, 1.5f, 1.7f, 1.6f, 1.6f, 1.5f, 1.5f, 1.8f, 2.0f, 2.0f, 2.0f
	};
    // ボールの名前 日本語のローカライズの代わり
    private string[] ballNameJPArray = new string[]{ // 項目数は MAX_BALL_TYPE と合わせないといけない
		"サッカーボール", "サッカーボール 緑", "サッカーボール 青", "サッカーボール 赤", "バレーボール",
        "バスケットボール", "野球ボール", "テニスボール", "ブラジルカラーボール", "ハートの玉",
        "雪の玉", "ラグビーボール", "ボウリングの玉", "ハロウィンの玉", "スマイルの玉",
        "原子モデル", "木製の玉", "爆弾型の玉", "バッキーボール", "目玉",
        "ホイールボール", "スパイクボール", "スプリットメタルボール", "エレクトリックボール", "サッカーボール 銀",
        "スプリットゴールドボール", "サッカーボール 金", "サッカーボール 国旗"
	};
    // ボールの名前 英語のローカライズの代わり
    private string[] ballNameENArray = new string[]{ // 項目数は MAX_BALL_TYPE と合わせないといけない
		"Soccer Ball Normal", "Soccer Ball Green", "Soccer Ball Blue", "Soccer Ball Red", "Volley Ball",
        "Basket Ball", "Base Ball", "Tennis Ball", "Green And Yellow Ball", "Heart Ball", 
        "Snow Ball", "Rugby Ball", "Bowling Ball", "Jack-o'-Lantern Ball", "Smile Ball", 
        "Atom Model Ball", "Wooden Ball", "Bomb Ball", "Bucky Ball", "Eye Ball", 
        "Wheel Ball", "Spike Ball", "Split Metal Ball", "Electric Ball", "Soccer Ball Silver", 
        "Soccer Ball Split Gold", "Soccer Ball Golden", "Soccer Ball National Flag"
	};

	private int lvSpeed;		// 出現間隔短縮レベル
	private int lvRare;			// 高感度レベル
	/// <summary>
	/// It starts at 10 and UpLimitBalls raises it in steps of 5, so it stays a multiple of 5, which
	/// GetLimitBallUpCost divides by 5.
	/// </summary>
	private int limitBalls;		// 画面上に一度に出現させるボールの数
	private int bp;				// BP
	/// <summary>
	/// Saved as its tick count, and exposed to other classes through GetLastBallGenerateTime and
	/// SetLastBallGenerateTime.
	/// </summary>
	private DateTime lastBallGenerateTime;
	/// <summary>
	/// A time earlier than now means no fever is running, and SetFeverTime moves it 30 seconds
	/// ahead.
	/// </summary>
	private DateTime endFeverTime;
	/// <summary>
	/// The fever level given to SetFeverTime: 0 from the rewarded-video fever, or 1 to 4 from the
	/// ruby tiers.
	/// </summary>
	private int rareFever;

	private int[] flagBallGetsArray = new int[MAX_BALL_TYPE];	// ボールをゲットしたことがあるか（0:なし, 1:あり）
	/// <summary>
	/// Neither AddBall nor UsedBalls ever changes index 0, so the -1 set by SetInitialeData stays
	/// there.
	/// </summary>
	private int[] numBallsArray = new int[MAX_BALL_TYPE];		// ボールのゲット回数


	void Awake() {}

	/// <summary>
	/// Load must run first so the level and BP fields are set before CheckCanLevelUp and DrawGUI
	/// read them. Both alerts are hidden, then the level-up alert is shown again only if some
	/// upgrade is affordable.
	/// </summary>
	void Start() {
        Load();

        if (imageAlertLevelUp != null) {
            imageAlertLevelUp.gameObject.SetActive(false);
        }
        if (imageAlertNewBall != null) {
            imageAlertNewBall.gameObject.SetActive(false);
        }
        CheckCanLevelUp();

        DrawGUI();
	}

	/// <summary>
	/// Resets to a first-run state and saves it at once, so the next Load finds a well-formed
	/// string.
	/// </summary>
	private void SetInitialeData() {
		lvSpeed = 1;
		lvRare = 1;
		limitBalls = INITIAL_LIMIT_BALL;
		bp = 0;

		for(int i=0; i<flagBallGetsArray.Length; i++) {
			flagBallGetsArray[i] = 0;
		}
		// 1個目のボールは最初からGETしてる状態にしておく
		flagBallGetsArray [0] = 1;

		for(int i=0; i<numBallsArray.Length; i++) {
			numBallsArray[i] = 0;
		}
		// 1個目のボールはカウントしない（ずっとGETしていることにして、常に出現させる
		numBallsArray[0] = -1;

		// Placing the stamp 100 seconds in the past means time measured from it starts at about
		// 100 seconds elapsed.
		lastBallGenerateTime = DateTime.Now;
		lastBallGenerateTime = lastBallGenerateTime.AddSeconds (-100);

		// Set one second back so GetFeverTimeRemainedRate is already negative, meaning no fever is
		// running.
		endFeverTime = DateTime.Now;
		endFeverTime = endFeverTime.AddSeconds (-1);
		rareFever = 0;

		Save ();
	}

    /// <summary>
    /// Builds seven comma-separated fields: speed level, generation level, ball limit, BP, the
    /// ownership flags joined by ':', the counts joined by ':', and the last generation time in
    /// ticks. A fresh state gives "1,1,10,0,1:0:…:0,-1:0:…:0," followed by the tick count.
    /// </summary>
    public void Save() {
        StringBuilder strBld = new StringBuilder(string.Empty);
        strBld.Append(lvSpeed.ToString());
        strBld.Append(",");
        strBld.Append(lvRare.ToString());
        strBld.Append(",");
        strBld.Append(limitBalls.ToString());
        strBld.Append(",");
        strBld.Append(bp.ToString());
        strBld.Append(",");
        for (int i = 0; i < flagBallGetsArray.Length; i++) {
            if (i != 0) { strBld.Append(":"); }
            strBld.Append(flagBallGetsArray[i].ToString());
        }
        strBld.Append(",");
        for (int i = 0; i < numBallsArray.Length; i++) {
            if (i != 0) { strBld.Append(":"); }
            strBld.Append(numBallsArray[i].ToString());
        }
        strBld.Append(",");
        // Ticks keep the full DateTime value, so Load can rebuild it with new DateTime(ticks).
        strBld.Append(lastBallGenerateTime.Ticks.ToString());

        DataManager.Instance.SavePickUpGameData(strBld.ToString());
    }



    /// <summary>
    /// A structural mismatch discards the whole save and resets through SetInitialeData: anything
    /// other than exactly seven fields, or a list whose length differs from MAX_BALL_TYPE. A single
    /// unparsable number only falls back to its default.
    /// </summary>
    public void Load() {
        string strData = DataManager.Instance.sPickupGameSaveData;
        Debug.Log("sPickupGameSaveData:" + strData);

        // Both an empty string and "0" count as having no save.
        if (String.IsNullOrEmpty(strData) || strData=="0") {
			SetInitialeData ();
			return;
		}

        string[] getData = strData.Split(new char[] { ',' });
		if (getData.Length != 7) {
			SetInitialeData ();
			return;
		}
		int tmpVal = 1;
		// TryParse writes 0 to its out value when it fails, so it parses into its own variable
		// and a bad field keeps the default stored in tmpVal just before.
		tmpVal = int.TryParse (getData [0], out int speed) ? speed : tmpVal;
		lvSpeed = tmpVal;
		tmpVal = 1;
		tmpVal = int.TryParse (getData [1], out int rare) ? rare : tmpVal;
		lvRare = tmpVal;
		tmpVal = INITIAL_LIMIT_BALL;
		tmpVal = int.TryParse (getData [2], out int limit) ? limit : tmpVal;
		limitBalls = tmpVal;
		tmpVal = 0;
		// bp parses straight into tmpVal because TryParse's failure value of 0 is already the
		// wanted default.
		int.TryParse (getData [3], out tmpVal);
		bp = tmpVal;
		string[] ballGetsData = getData [4].Split (new char[]{ ':' });
		if (ballGetsData.Length != flagBallGetsArray.Length) {
			SetInitialeData ();
			return;
		}
		for (int i = 0; i < ballGetsData.Length; i++) {
			// A failed parse leaves 0, which reads as not owned.
			tmpVal = 0;
			int.TryParse (ballGetsData [i], out tmpVal);
			flagBallGetsArray [i] = tmpVal;
		}
		string[] numBallsData = getData [5].Split (new char[]{ ':' });
		if (numBallsData.Length != numBallsArray.Length) {
			SetInitialeData ();
			return;
		}
		for (int i = 0; i < numBallsData.Length; i++) {
			// A failed parse leaves a count of 0.
			tmpVal = 0;
			int.TryParse (numBallsData [i], out tmpVal);
			numBallsArray [i] = tmpVal;
		}

		long tmpLong = 0;
		long.TryParse (getData [6], out tmpLong);
		// A zero or unreadable tick field gives the current time instead of the year-one DateTime.
		if (tmpLong == 0) {
			lastBallGenerateTime = DateTime.Now;
		} else {
			lastBallGenerateTime = new DateTime (tmpLong);
		}
	}

	void Update() {}

	/// <summary>
	/// Refreshes only the four status labels and skips any that are unassigned. BP uses "#,0", so
	/// 12345 shows with a group separator, for example as 12,345.
	/// </summary>
	public void DrawGUI() {
		if (textBP != null) {
			textBP.text = bp.ToString ("#,0");
		}
		if (textSpeedLv != null) {
			textSpeedLv.text = lvSpeed.ToString ();
		}
		if (textRareLv != null) {
			textRareLv.text = lvRare.ToString ();
		}
		if (textMaxBalls != null) {
			textMaxBalls.text = limitBalls.ToString ();
		}
	}

	/// <summary>
	/// An exact match counts as affordable: with 15 BP, a cost of 15 passes.
	/// </summary>
	public bool HaveMoreBp(int cost) {
		return (cost <= bp);
	}

	public int GetSpeedLv() { return lvSpeed; }
	public int GetRareLv() { return lvRare; }
	public int GetLimitBalls() { return limitBalls; }
    public int GetSpeedLvCost() {
        // At or past the cap this returns -1, which each caller shown treats as no further level.
        if (SPEED_LV_MAX <= lvSpeed) {
            return -1;
        }
        // With lvSpeed 1 the power term is 0 and the cost is 10, and lvSpeed 2 gives 10 + 5 × 1 =
        // 15. lvSpeed 3 gives 10 + 5 × 2^2.08 ≈ 31.1, which the int cast truncates to 31.
        int resultBP = (int)(COST_BP_SPEED_INIT + COST_BP_SPEED_BASE * Mathf.Pow((lvSpeed - 1), COST_BP_SPEED_POWR));
        return resultBP;
    }
    public int GetRareLvCost() {
        if (RARE_LV_MAX <= lvRare) {
            return -1;
        }
        // Same shape as the speed cost: lvRare 1 costs 10 and lvRare 2 costs 13 (13.6 truncated).
        // lvRare 3 costs about 10 + 3.6 × 4.2 = 25.1, so 25.
        int resultBP = (int)(COST_BP_RARE_INIT + COST_BP_RARE_BASE * Mathf.Pow((lvRare - 1), COST_BP_RARE_POWR));
        return resultBP;
    }
    public int GetLimitBallUpCost() {
        if (LIMIT_BALL_MAX <= limitBalls) {
            return -1;
        }
        // The base is the number of 5-ball steps already bought, using integer division.
        // limitBalls 10 gives 10/5 − 2 = 0 and a cost of 100, 15 gives 200, and 20 gives 100 + 100
        // × 2^2.55 ≈ 685.
        int resultBP = (int)(COST_BP_LIMT_INIT + COST_BP_LIMT_BASE * Mathf.Pow((limitBalls / 5 - 2), COST_BP_LIMT_POWR));
        return resultBP;
    }
    public int GetMaxBallTypes() { return flagBallGetsArray.Length; }
    /// <summary>
    /// These index getters do no bounds check: idx is 0-based and must be below MAX_BALL_TYPE and
    /// within the sprite arrays assigned in the Inspector.
    /// </summary>
    public int GetBallGetFlags(int idx) { return flagBallGetsArray[idx]; }
    public int GetNumOfBalls(int idx) { return numBallsArray[idx]; }
    public Sprite GetBallIconSprite(int idx) { return spriteBallIcons[idx]; }
    public Sprite GetBallIconLockSprite(int idx) { return spriteBallIconsLock[idx]; }
    public Sprite GetBallXXXIconSprite() { return spriteBallXXXIcon; }
    public int GetBallRareLv(int idx) { return ballRareLvArray[idx]; }
    /// <summary>
    /// Returns the highest generation among balls whose flag is exactly 1. With only ball 0 owned
    /// this is 0, and also owning index 9 raises it to 3.
    /// </summary>
    public int GetBallHaveRareLvMax() {
        int retVal = 0;
        for (int i = 0; i < flagBallGetsArray.Length; i++) {
            if (1 == flagBallGetsArray[i]) {
                int n = ballRareLvArray[i];
                if (retVal < n) {
                    retVal = n;
                }
            }
        }
        return retVal;
    }
    public float GetBallScoreRate(int idx) { return ballScoreRateArray[idx]; }
    /// <summary>
    /// A Japanese system language picks the Japanese list, and every other language gets the
    /// English one.
    /// </summary>
    public string GetBallName(int idx) {
        if (Application.systemLanguage == SystemLanguage.Japanese) {
            return ballNameJPArray[idx];
         } 
        return ballNameENArray[idx];
    }
    public DateTime GetLastBallGenerateTime() { return lastBallGenerateTime; }
    /// <summary>
    /// Backdates the stamp by elapsedMilSec, so 1500 means the last generation was 1.5 seconds ago
    /// and 0 means now.
    /// </summary>
    public void SetLastBallGenerateTime(int elapsedMilSec) { lastBallGenerateTime = System.DateTime.Now.AddMilliseconds(-elapsedMilSec); }
    /// <summary>
    /// Rubies are spent only for a positive count. The fever always restarts a full 30 seconds from
    /// now and replaces any earlier level rather than adding to it.
    /// </summary>
    public void SetFeverTime(int rareFever, int numRubies) {
        if (0 < numRubies) {
            DataManager.Instance.UseRubies(numRubies);
        }
        this.rareFever = rareFever;
        endFeverTime = System.DateTime.Now.AddSeconds(FEVER_TIME_SEC);
        Debug.Log("endFeverTime:" + endFeverTime.ToString());
    }
    /// <summary>
    /// Returns the remaining time as a fraction of 30 seconds: 15 s left gives 0.5, and once the
    /// end has passed the result is negative. After a successful Load, endFeverTime stays
    /// default(DateTime) until SetFeverTime runs, so the rate is far below zero.
    /// </summary>
    public float GetFeverTimeRemainedRate() {
        return (float)(endFeverTime - DateTime.Now).TotalMilliseconds / (float)(FEVER_TIME_SEC * 1000);
    }
    public int GetRareFeverLv() { return rareFever; }

    /// <summary>
    /// ballTypeNumber is 1-based, so valid values are 1 to 28 and 5 updates index 4. Any other
    /// value is logged and returns before BP changes.
    /// </summary>
    public void AddBall(int ballTypeNumber, int earnBP) {
        if (ballTypeNumber - 1 < 0 || MAX_BALL_TYPE <= ballTypeNumber - 1) {
            Debug.Log("eeeeeeeeeeeeeeeeeerror AddBall() ballTypeNumber:" + ballTypeNumber.ToString());
            return;
        }

        // The first pick of a type marks it owned and turns the new-ball alert on, and later picks
        // leave the alert as it is.
        if (flagBallGetsArray[ballTypeNumber - 1] == 0) {
            flagBallGetsArray[ballTypeNumber - 1] = 1;
            imageAlertNewBall.gameObject.SetActive(true);
        }

        // ずっと出ていることにしているボール情報は加算しないでおく
        if (ballTypeNumber - 1 != 0) {
            numBallsArray[ballTypeNumber - 1]++;
        }
        // BP is added before CheckCanLevelUp so the new balance can light the level-up alert. Only
        // the BP label is redrawn here, not the full GUI.
        bp = bp + earnBP;

        CheckCanLevelUp();
        if (textBP != null) {
            textBP.text = bp.ToString("#,0");
        }

        Save();
    }

    /// <summary>
    /// Unlike AddBall, ballIndex here is 0-based. Index 0 is skipped, and a count never drops below
    /// 0, so 3 minus 5 leaves 0. Save runs only when a count was changed.
    /// </summary>
    public void UsedBalls(int ballIndex, int num) {
        // ずっと出ていることにしているボール情報はインクリメントしないでおく

        if (0 < ballIndex) {
            numBallsArray[ballIndex] -= num;
            if(numBallsArray[ballIndex]<0) {
                numBallsArray[ballIndex] = 0;
            }

            Save();
        }
    }

    /// <summary>
    /// This only switches the level-up alert on. Hiding it is left to HideAlertLevelUp, so the
    /// alert stays visible after BP drops.
    /// </summary>
    private void CheckCanLevelUp() {
        if (CanLevelUp() == true) {
            if (imageAlertLevelUp != null) {
                imageAlertLevelUp.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns true as soon as any one of the three upgrades is affordable, checked in the order
    /// generation, speed, limit. A -1 cost from a capped upgrade fails the positive test and is
    /// skipped.
    /// </summary>
    private bool CanLevelUp() {
        int costBP;

        // 高感度のチェック
        costBP = GetRareLvCost();
        if (0 < costBP) {
            if (HaveMoreBp(costBP) == true) {
                return true;
            }
        }
        // 出現間隔のチェック
        costBP = GetSpeedLvCost();
        if (0 < costBP) {
            if (HaveMoreBp(costBP) == true) {
                return true;
            }
        }
        // 出現数のチェック
        costBP = GetLimitBallUpCost();
        if (0 < costBP) {
            if (HaveMoreBp(costBP) == true) {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Subtracts whatever cost the caller passes. The level-up dialog passes the value it last read
    /// from GetSpeedLvCost and enables its button only when HaveMoreBp allows it. Then it saves,
    /// redraws and notifies listeners.
    /// </summary>
    public void LevelUpSpeedLv(int minusBp) {
        lvSpeed++;
		bp -= minusBp;
		Save ();
		DrawGUI ();
        if (OnChangeLevelUpValue != null) {
            OnChangeLevelUpValue.Invoke();
        }
    }

    /// <summary>
    /// Same sequence as LevelUpSpeedLv, for the generation level and its cost from GetRareLvCost.
    /// </summary>
    public void LevelUpRareLv(int minusBp) {
        lvRare++;
		bp -= minusBp;
		Save ();
		DrawGUI ();
        if (OnChangeLevelUpValue != null) {
            OnChangeLevelUpValue.Invoke();
        }
    }

    /// <summary>
    /// Each purchase adds 5, so ten purchases take the limit from 10 to the cap of 60.
    /// </summary>
    public void UpLimitBalls(int minusBp) {
        limitBalls += 5;
		bp -= minusBp;
		Save ();
		DrawGUI ();
        if (OnChangeLevelUpValue != null) {
            OnChangeLevelUpValue.Invoke();
        }
    }


    /// <summary>
    /// Clears the alerts that CheckCanLevelUp and AddBall switch on.
    /// </summary>
    public void HideAlertLevelUp() {
        imageAlertLevelUp.gameObject.SetActive(false);
    }
    public void HideAlertNewBall() {
        imageAlertNewBall.gameObject.SetActive(false);
    }

    /// <summary>
    /// Formats each entry as index in brackets followed by the value, joined by ", ", for example
    /// "[0]1, [1]0".
    /// </summary>
    private string DebugStringArray(int[] array) {
        StringBuilder strBuilder = new StringBuilder(string.Empty);
        for (int i = 0; i < array.Length; i++) {
            if (i != 0) { strBuilder.Append(", "); }
            strBuilder.Append("[" + i.ToString() + "]" + array[i].ToString());
        }
        return strBuilder.ToString();
    }

}
