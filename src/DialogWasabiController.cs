/*
 * Drives a dialog that lists eight external apps, shows whether each is installed, and turns the
 * installed count into a bonus. CheckAppInstalled sends all URL schemes as one comma-joined string
 * to URLSchemeChecker. The answer comes back through CheckURLSchemeCallback as a string of per-app
 * characters. That callback refreshes flagInstalled, writes the count to
 * DataManager.Instance.numOfWasabiBonus and redraws the GUI. ShowDialog and HideDialog toggle
 * CanvasGroup input, fire animator triggers and hide or restore the title web view.
 */
using UnityEngine;
using System.Text;
using UnityEngine.UI;

public class DialogWasabiController : MonoBehaviour {

    //references by gameobject instance    -----
    public Color colorInstalled;
    public Color colorNotInstalled;
    public Image[] imageButtonFrame;
    public Text[] textInstalled;
    public Text textBounsValue;
    public Text textWasabiBonusNum;
    //----- 

    private string[] sStoreIDs = new string[8]{
        "1074653488",   // 1. エルスプリント２
        "1057856541",   // 2. 第９サインハイ
        "826260711",    // 3. スワイシュショット
        "883539642",    // 4. 至高のフリーキック
        "968213298",    // 5. ピタゴラ君バイク
        "952561811",    // 6. スクエアメイズ３Ｄ
        "1004895230",   // 7. AHA FINDER
        "1091853577"    // 8. 小悪魔ディフォルメ高校生
    };

    /// <summary>
    /// Index i here, in sStoreIDs, flagInstalled and the UI arrays refers to the same app, and it
    /// matches the character position i in the callback text.
    /// </summary>
    private string[] sUrlSchemes = new string[8]{
        "sprint1074653488",// 1
        "homerun1057856541",// 2
        "swishshot1301",  // 3
        "fantasticfreekick", // 4
        "bikelv100",// 5
        "maze3d952561811", // 6
        "aha1004895230", // 7
        "diffz1091853577",  // 8
    };

	/// <summary>
	/// Its length (8) drives every loop below and the denominator in NumberOfInstalledString, so
	/// imageButtonFrame and textInstalled need at least eight entries.
	/// </summary>
	private bool[] flagInstalled = new bool[8];
	
	void Awake() {
		// Deactivating here defers Start until the object is first activated.
		gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start () {
        // The dialog is hidden by the CanvasGroup rather than by deactivation. ShowDialog later
        // restores input but never resets alpha.
        CanvasGroup cg = this.GetComponent<CanvasGroup>();
        cg.alpha = 0;
        cg.interactable = false;
        cg.blocksRaycasts = false;

		CheckAppInstalled();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnApplicationPause(bool pause) {
        // The check reruns only on iPhone when the app resumes (pause is false), for example after
        // returning from the store.
        if(Application.platform == RuntimePlatform.IPhonePlayer)
	    {
           if(!pause) {
                CheckAppInstalled();
             }
	    }
	 }

    private bool isDialogShown = false;
	public void ShowDialog() {
        // Check if ondialog-----
        if (isDialogShown) return;
        isDialogShown = true;
        
        SoundManager.Instance.PlaySE(0);

        Animator animator = this.GetComponent<Animator>();
        animator.Play("Idol");
        animator.SetTrigger("ShowDialog");

        CanvasGroup cg = this.GetComponent<CanvasGroup>();
        cg.interactable = true;
        cg.blocksRaycasts = true;

		UpdateGUI();
		// UpdateGUI first shows the cached flags, and the fresh result arrives later through the
		// callback.
		CheckAppInstalled();

        DataManager.Instance.isGameSelectScene = false;
        DataManager.Instance.HideWebViewForTitle(); // セレクトダイアログが表示されているとき, バックグラウンドのWEBVIEWは隠す！

	}

    public void CheckAppInstalled() {
        StringBuilder sb = new StringBuilder(string.Empty);
        foreach (string scheme  in sUrlSchemes)
        {
            // A comma goes before every scheme except the first, giving "a,b,c".
            if (sb.Length != 0) sb.Append(",");
            sb.Append(scheme);
        }
        URLSchemeChecker.CheckInstalled(sb.ToString(), gameObject);
    }

    int numOfWasabiBonusApps = 0;
	public void CheckURLSchemeCallback(string text) {
        //送られてきたテキストで確実に判定できるようアプリの数を増やすとき必ず変えること --外部ファイルの.mmのNSArray初期化の項目の数に合わせて変える！

        Debug.Log("CheckURLSchemeCallback:" + text);
        numOfWasabiBonusApps = 0;
	    for (int i = 0; i < (flagInstalled.Length) ; i++) 
	    {
	    	// Character i decides app i, and anything other than "1" counts as not installed. Text
	    	// shorter than eight characters makes Substring throw.
	    	if (text.Substring(i, 1) == "1") {
		    	flagInstalled[i] = true;
                numOfWasabiBonusApps++;
			} 
	    	else {
		    	flagInstalled[i] = false;
			}
	    }
        // WASABIボーナスを更新する！
        DataManager.Instance.numOfWasabiBonus = numOfWasabiBonusApps;

        UpdateGUI();
	}

	public void UpdateGUI() {
		Debug.Log("WasabiBonusDialogScript:UpdateGUI()");

        //色、文字列の更新
        for(int i =0;i<flagInstalled.Length;i++)
        {
            imageButtonFrame[i].color = flagInstalled[i] ? colorInstalled : colorNotInstalled;
            textInstalled[i].text = Application.systemLanguage == SystemLanguage.Japanese ? (flagInstalled[i] ? "インストール済" : "未インストール") : (flagInstalled[i] ? "installed" : "not installed");
        }

        //ボーナス数の見出し更新
        textBounsValue.text = StringBonusValue();
        // Red highlights any bonus above zero.
        if (DataManager.Instance.numOfWasabiBonus > 0) textBounsValue.color = Color.red;
        else textBounsValue.color = Color.black;

        // WASABI連動ボーナス数を更新
        textWasabiBonusNum.text = NumberOfInstalledString();
	}

    public string StringBonusValue()
    {
        string s = string.Empty;
        int boneval = DataManager.Instance.numOfWasabiBonus;
        // For example, 0 gives "+ 0 ball", 1 gives "+ 1 ball" and 3 gives "+ 3 balls". The
        // Japanese text ignores the suffix.
        string ss = boneval < 2 ? "" : "s"; // S 複数形付加　
        string ball = Application.systemLanguage == SystemLanguage.Japanese ? " コ" : " ball" + ss; // e.g. balls
        s = "+ " + boneval + ball;
        return s;
    }

    public string NumberOfInstalledString(){
        // For example "3/8". It uses the count from the last callback, not the DataManager value.
        return numOfWasabiBonusApps.ToString() + "/" + flagInstalled.Length.ToString();
    }

    public void PushedAppButton(int index) 
    {
        //※※※　効果音をならす
        SoundManager.Instance.PlaySE(0);

        if (flagInstalled[index]) Application.OpenURL(sUrlSchemes[index] + "://");
        else Application.OpenURL("https://itunes.apple.com/app/id" + sStoreIDs[index]);
    }

    public void HideDialog() {
        isDialogShown = false;

        SoundManager.Instance.PlaySE(1);

        Animator animator = this.GetComponent<Animator>();
        animator.SetTrigger("HideDialog");

        CanvasGroup cg = this.GetComponent<CanvasGroup>();
        cg.interactable = false;
        cg.blocksRaycasts = false;

        // This reverses the scene flag and web view changes made in ShowDialog.
        DataManager.Instance.isGameSelectScene = true;
        DataManager.Instance.ShowWebViewForTitle();
    }

    public void PushedCloseButton()
    {
        HideDialog(); // Close Animation
    }

	
}
