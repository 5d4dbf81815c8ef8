/*
 * Rotates help tips in a UI Text on a timer, and only when the system language is Japanese. Start
 * restores the panel's saved shown or hidden state and calls CheckTutorial, which chooses a fixed
 * tutorial list or a shuffled general list and shows the message at indexMsg. Update and
 * PushedHelpNext both go through ChangeMsg, which advances indexMsg. When the index wraps around
 * in tutorial mode, ChangeMsg runs CheckTutorial again, so the tutorial ends once the rare level
 * passes 1. The close and show handlers trigger animations and save the choice with SaveData.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpChanger : MonoBehaviour
{
    public BallPickUpData ballData;
    public Text textHelpMsg;

    private float fIntervalTime = 4.00f;
    private float fCountTime;

    /// <summary>
    /// Points at sMsgTutorial or sMsgNormal. CheckTutorial must run before any message is shown, or
    /// SetHelpMsg indexes a null array.
    /// </summary>
    private string[] sMsg;
    private string[] sMsgTutorial = { "タップまたはスワイプでボールを拾います",
                                      "ボールを拾うと「BP」がもらえます",
                                      "BPがたまるとレベルアップできます",
                                      "「速さLv」はボールの出現するスピードです",
                                      "「レアLv」はレアボールの発生確率です",
                                      "「上限個数」は一度に出現可能な最大のボール数です",
                                      "レアLvを上げないとレアなボールは発生しません",
                                      "レアLvを優先してレベルアップするのがオススメです",
                                      "左上の緑のゲージがたまるとボールが転がってきます",
                                      "まれにフィーバーチャンス！が発生します。すごくお得です！",
                                      "集めたボールは本編「フリックキック」で使えます"
                                      };
    private string[] sMsgNormal = { "タップまたはスワイプでボールを拾います",
                                    "ボールを拾うと「BP」がもらえます",
                                    "BPがたまるとレベルアップできます",
                                    "「速さLv」はボールの出現するスピードです",
                                    "「レアLv」はレアボールの発生確率です",
                                    "「上限個数」は一度に出現可能な最大のボール数です",
                                    "レアLvを上げないとレアなボールは発生しません",
                                    "レアLvを優先してレベルアップするのがオススメです",
                                    "左上の緑のゲージがたまるとボールが転がってきます",
                                    "まれにフィーバーチャンス！が発生します。すごくお得です！",
                                    "集めたボールは本編「フリックキック」で使えます",
                                    "ボールの種類によって特徴があり、レアなボールほど得点倍率が高いです",
                                    "時間が経てばボールはたまっています。フリックキックで遊んでいましょう",
                                    "重いボール、弾むボール、小さいボールなど、いろいろ特徴があります",
                                    "「レア★★★★★★」のボールでハイスコアを狙いましょう！",
                                    "「いつでもフィーバー発動！」はレアボール集めがすごく楽になります",
                                    "課金アイテムのルビーは、動画CMを見るともらえるようです",
                                    "「速さLv」の最大は50です。１秒でボールが出現するようになります",
                                    "「レアLv」の最大は500です。未知の領域ですね",
                                    "「上限個数」の最大は60です。処理能力の限界かもしれません",
                                    "ヘルプは、×マークをタップして、隠しておけます",
                                    "アプリの高評価レビューは開発者のやる気が上がります"
                                    };

    private bool isTutorial;
    private int indexMsg;

	// Use this for initialization
	void Start ()
    {
        // Deactivating the object also stops Update, so the tips never rotate for other languages.
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            gameObject.SetActive(false);
            return;
        }

        Animator anim = GetComponent<Animator>();
        if (DataManager.Instance.iHelpHidden == 0)
        {
            // Normalized time 1.0 jumps to the last frame, so the panel appears already in its
            // saved state instead of playing the transition.
            anim.Play("HelpShow", 0, 1.0f);
        }
        else
        {
            anim.Play("HelpHide", 0, 1.0f);
        }
        CheckTutorial();
	}
	
	// Update is called once per frame
	void Update ()
    {
        this.fCountTime += Time.deltaTime;
        if (fIntervalTime <= fCountTime)
        {
            ChangeMsg();

            this.fCountTime = 0.0f;
        }
	}

    private void ChangeMsg()
    {
        // With 11 tutorial tips, the 12th call wraps to index 0. Only tutorial mode checks again
        // here, so the general list is shuffled once and then repeats in that order.
        if (sMsg.Length <= indexMsg)
        {
            indexMsg = 0;
            if (isTutorial)
            {
                CheckTutorial();
            }
        }

        // The current index is shown before it advances, so the first tick shows index 0 again
        // after CheckTutorial has already set it.
        SetHelpMsg();

        indexMsg++;
    }
    private void SetHelpMsg()
    {
        textHelpMsg.text = sMsg[indexMsg];
    }

    private void CheckTutorial()
    {
        // iTutorialEnd is saved, so once EndTutorialMode sets it to 1 the tutorial list is never
        // used again.
        if (0 == DataManager.Instance.iTutorialEnd)
        {
            if (1 < ballData.GetRareLv())
            {
                EndTutorialMode();
            }
            else
            {
                isTutorial = true;
            }
        }
        else
        {
            isTutorial = false;
        }

        if (isTutorial)
        {
            sMsg = sMsgTutorial;
        }
        else
        {
            // Fisher–Yates shuffle in place. With 22 tips, n starts at 21 and is swapped with a
            // random k in 0..21, continuing down to n = 1.
            System.Random rnd = new System.Random();
            int n = this.sMsgNormal.Length;
            while (1 < n)
            {
                n--;
                int k = rnd.Next(n + 1);
                string temp = this.sMsgNormal[k];
                this.sMsgNormal[k] = this.sMsgNormal[n];
                this.sMsgNormal[n] = temp;
            }
            sMsg = sMsgNormal;
        }

        SetHelpMsg();
    }

    private void EndTutorialMode()
    {
        DataManager.Instance.iTutorialEnd = 1;
        DataManager.Instance.SaveData();
        isTutorial = false;
    }

    public void PushedHelpClose()
    {
        Animator anim = GetComponent<Animator>();
        anim.SetTrigger("HideHelp");

        DataManager.Instance.iHelpHidden = 1;
        DataManager.Instance.SaveData();
    }

    public void PushedHelpShow()
    {
        Animator anim = GetComponent<Animator>();
        anim.SetTrigger("ShowHelp");

        DataManager.Instance.iHelpHidden = 0;
        DataManager.Instance.SaveData();
    }

    public void PushedHelpNext()
    {
        // Restarting the timer gives the chosen message a full interval before the next automatic
        // change.
        this.fCountTime = 0.0f;
        ChangeMsg();
    }
}
