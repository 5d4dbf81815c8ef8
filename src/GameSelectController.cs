/*
 * Runs the game selection screen. Start draws the chosen ball and the ruby count, and on a first
 * launch it shows a loading overlay. Update calls SetConfig every frame until setup has run, and
 * SetConfig then either waits for an interstitial or hides the overlay. Each of the two game
 * buttons starts an async scene load that holds at 0.9 progress and then allows activation. The
 * reward button plays a video and adds one ruby through RewardCallBack.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class GameSelectController : MonoBehaviour {

	public BallItemButton usingBallItem;
	public BallPickUpData ballData;

	public DialogStoreController dialogStoreCtrl;
	public Text textNumOfRubies;
	public CanvasGroup canvasGpMainPanel;

	public GameObject objLoadingAtStart;
	public Slider sliderLoading;

	public GameObject objSceneLoading;
	public GameObject objLoadingFlickKick;
	public GameObject objLoadingPickUp;

	/// <summary>
	/// Null until a load is requested. Once set, the Loading and MoveScene coroutines reuse it
	/// instead of starting another load.
	/// </summary>
	private AsyncOperation asyncSceneFlickKickSmash = null;
	private AsyncOperation asyncScenePickUpBalls = null;

	/// <summary>
	/// Set by either game button and never cleared here, so after one push both buttons ignore
	/// further pushes.
	/// </summary>
	bool isSceneMoving = false;
	/// <summary>
	/// Set by ShowInsteAtStart so that ForceHideLoadingAtStart stops its own countdown and leaves
	/// hiding the overlay to the interstitial wait.
	/// </summary>
	private bool isWaitingInsteReady = false;
	/// <summary>
	/// Blocks repeat pushes while a video reward is pending. It is cleared when the video isn't
	/// ready or when RewardCallBack runs.
	/// </summary>
	private bool isPushedRewardRubyButton = false;

	void Awake(){
	}

	// --- Callback Method for Native Checker
	private void NativeSystemCheckCallback(string text){
		
		Debug.Log ("Length:("+text.Length+") text:"+text);

		// The first character '1' means iPad, the second selects the scale, and the rest is the
		// version. For example, "031.0" gives isIPad false, isScale3x true and sAppVersion "1.0".
		if(3 <= text.Length){
			
			SingletonMonoBehaviour<DataManager>.Instance.isIPad = (text.Substring(0,1) == "1");

			if(text.Substring(1,1) == "2"){
				SingletonMonoBehaviour<DataManager>.Instance.isScale2x = true;
			}else if(text.Substring(1,1) == "3"){
				SingletonMonoBehaviour<DataManager>.Instance.isScale3x = true;
			}else{
				SingletonMonoBehaviour<DataManager>.Instance.isScale2x = false;
				SingletonMonoBehaviour<DataManager>.Instance.isScale3x = false;
			}

			SingletonMonoBehaviour<DataManager>.Instance.sAppVersion = text.Substring(2);
			
			Debug.Log (" isIPad:"+SingletonMonoBehaviour<DataManager>.Instance.isIPad.ToString()+
			          " isScale2x:"+SingletonMonoBehaviour<DataManager>.Instance.isScale2x.ToString()+
			          " isScale3x:"+SingletonMonoBehaviour<DataManager>.Instance.isScale3x.ToString()+
			          " sAppVersion:"+SingletonMonoBehaviour<DataManager>.Instance.sAppVersion);

			SingletonMonoBehaviour<DataManager>.Instance.isNativeCheckOK = true;
		}

		// Runs even when the text is too short, leaving the flags as they were.
		SingletonMonoBehaviour<DataManager>.Instance.InitScreenScale();
	}

	private void SetConfig(){

		DataManager dataMgr = SingletonMonoBehaviour<DataManager>.Instance;

		// Update calls this every frame, so this block repeats each frame while isInitAd stays
		// false and the config is loaded.
		if(!dataMgr.isInitAd && dataMgr.isConfigLoaded){
			dataMgr.InitAd();
			dataMgr.InitWebViewForTitle();

			dataMgr.ShowWebViewForTitle();

			dataMgr.RequestAdMobInterstitial();

			// On a first launch with a nonzero iInsteAtStart it waits for an interstitial.
			// Otherwise it hides the overlay straight away.
			if(dataMgr.isFirstLaunch && 0 != dataMgr.iInsteAtStart){
				StartCoroutine(ShowInsteAtStart());
			}else{
				StartCoroutine(HideLoadingAtStart());
			}
		}

	}


	private IEnumerator HideLoadingAtStart(){

		sliderLoading.value = 1.0f;
		// Waits one frame so the full slider is drawn before the overlay disappears.
		yield return null;

		canvasGpMainPanel.alpha = 1.0f;
		objLoadingAtStart.SetActive(false);

		// Cleared so that a later Start skips the loading overlay.
		SingletonMonoBehaviour<DataManager>.Instance.isFirstLaunch = false;
	}
	private void ShowLoadingAtStart(){
		canvasGpMainPanel.alpha = 0.0f;
		objLoadingAtStart.SetActive(true);
		sliderLoading.value = 0;
	}

	private IEnumerator ShowInsteAtStart(){
	
		isWaitingInsteReady = true;

		// Spreads the remaining slider range over 24 half-second steps, about 12 seconds at most.
		// For example, a value of 0.4 gives fRemain 0.6 and fPlus 0.025.
		float fRemain = 1.0f - sliderLoading.value;
		float fPlus = fRemain / 24;
		yield return null;

		for(int i=0; i<24; ++i){
			Debug.Log ("wait...");
			yield return new WaitForSeconds(0.5f);
			sliderLoading.value += fPlus;

			Debug.Log ("Check isInterstisialsAdReady:"+i.ToString());
			// Stops polling at the first ready check and shows the ad. After 24 misses it hides
			// the overlay without showing one.
			if(SingletonMonoBehaviour<DataManager>.Instance.isInterstisialsAdReady){
				Debug.Log ("Show");
				SingletonMonoBehaviour<DataManager>.Instance.ShowAdMobInterstitial();
				break;
			}
		}
		StartCoroutine(HideLoadingAtStart());
		Debug.Log ("-------END ShowInsteAtStart");
	}
		

	private IEnumerator ForceHideLoadingAtStart(){
		yield return null;

		for(int i=0; i<10; ++i){
			yield return new WaitForSeconds(1.0f);
			// Exits once the interstitial wait has begun, so only one coroutine goes on to hide
			// the overlay.
			if(isWaitingInsteReady) yield break;

			// i / 9f moves the slider from 0 to 1.0 at i = 9 over ten seconds. After that the
			// overlay is hidden even if SetConfig never ran its setup.
			float fval = i / 9f;
			sliderLoading.value = fval;
		}
		Debug.Log ("ForceHide");
		StartCoroutine(HideLoadingAtStart());
	}

	// Use this for initialization
	void Start () {
		SingletonMonoBehaviour<DataManager>.Instance.HideAdAll();
		SetUsingBallGUI ();
		DrawNumOfRubies();
		SingletonMonoBehaviour<DataManager>.Instance.isNativeCheckOK = true;

		if( SingletonMonoBehaviour<DataManager>.Instance.isFirstLaunch){
			ShowLoadingAtStart();
			StartCoroutine(ForceHideLoadingAtStart());
		}

		SingletonMonoBehaviour<DataManager>.Instance.isGameSelectScene = true;
		SingletonMonoBehaviour<DataManager>.Instance.ShowWebViewForTitle();
	}

	// Update is called once per frame
	void Update () {
		SetConfig();
	}

	// --- Initialize GUI
	public void SetUsingBallGUI(){
		int iBallID = SingletonMonoBehaviour<DataManager>.Instance.iUsingBallID;
		int iNum = ballData.GetNumOfBalls(iBallID);
		
		// If no balls of the chosen ID remain, it falls back to ball 0 and saves that choice.
		if(0 == iNum){
			iBallID = 0;
			SingletonMonoBehaviour<DataManager>.Instance.iUsingBallID = 0;
			SingletonMonoBehaviour<DataManager>.Instance.SaveData();
		}

		// --- 設定中ボール情報の描画
		int iFlags = ballData.GetBallGetFlags(iBallID);
		// Read again because iBallID may have just changed to 0.
		iNum = ballData.GetNumOfBalls(iBallID);
		int iRareLv = ballData.GetBallRareLv(iBallID);

		float fRate = ballData.GetBallScoreRate(iBallID);
		string sRate = fRate.ToString("F1");

		string sName = ballData.GetBallName(iBallID);
		Sprite BallIcon = ballData.GetBallIconSprite(iBallID);

		usingBallItem.SetValue(iBallID, BallIcon, sName, iNum, iRareLv, sRate, false, true);

		int iInitNum = SingletonMonoBehaviour<DataManager>.Instance.GetInitNumOfBallsForFlickKickGame();
		// Shows how many balls remain after a game takes iInitNum, clamped at 0. With 12 balls and
		// iInitNum 10 it shows 2; with 5 balls it shows 0.
		int iShowMinusNumOfBalls = (iInitNum <= iNum) ? iNum - iInitNum : 0;

		usingBallItem.SetAfterBalls(iShowMinusNumOfBalls);

	}

	private IEnumerator LoadingAsyncFlickKickSmash(){
		if(null == asyncSceneFlickKickSmash){
			asyncSceneFlickKickSmash = Application.LoadLevelAsync ("Game");
			// With activation off, Unity holds progress at 0.9, so the loop waits for 0.9 rather
			// than 1.0.
			asyncSceneFlickKickSmash.allowSceneActivation = false;
			while(asyncSceneFlickKickSmash.progress < 0.9f){
				Debug.Log("asyncSceneFlickKickSmash.progres:"+asyncSceneFlickKickSmash.progress);
				yield return new WaitForEndOfFrame();
			}

		}
		Debug.Log ("--- End LoadingAsyncFlickKickSmash asyncSceneFlickKickSmash.progres:"+asyncSceneFlickKickSmash.progress);
	}
	private IEnumerator LoadingAsyncPickUpBalls(){
		if(null == asyncScenePickUpBalls){
			asyncScenePickUpBalls = Application.LoadLevelAsync ("PickUpBalls");
			asyncScenePickUpBalls.allowSceneActivation = false;
			while(asyncScenePickUpBalls.progress < 0.9f){
				Debug.Log("asyncScenePickUpBalls.progres:"+asyncScenePickUpBalls.progress);
				yield return new WaitForEndOfFrame();
			}

		}
		Debug.Log ("--- End LoadingAsyncPickUpBalls asyncScenePickUpBalls.progres:"+asyncScenePickUpBalls.progress);
	}

	IEnumerator MoveSceneToFlickKickSmash(float wait = 0){

		// Starts loading only if no load has been requested yet. Activation follows after the
		// optional wait.
		if(null == asyncSceneFlickKickSmash){
			Debug.Log ("Call LoadingAsyncFlickKickSmash()");
			yield return StartCoroutine(LoadingAsyncFlickKickSmash());
			Debug.Log ("End LoadingAsyncFlickKickSmash()");
		}
		
		yield return new WaitForSeconds(wait);
		Debug.Log ("asyncSceneFlickKickSmash allowSceneActivation => true");
		asyncSceneFlickKickSmash.allowSceneActivation = true;
	}
	IEnumerator MoveSceneToPickUpBalls(float wait = 0){

		if(null == asyncScenePickUpBalls){
			Debug.Log ("Call LoadingAsyncPickUpBalls()");
			yield return StartCoroutine(LoadingAsyncPickUpBalls());
			Debug.Log ("End LoadingAsyncPickUpBalls()");
		}
		
		yield return new WaitForSeconds(wait);
		Debug.Log ("asyncScenePickUpBalls allowSceneActivation => true");
		asyncScenePickUpBalls.allowSceneActivation = true;
	}

	// --- Button Push Callback
	public void PushedFlickKickSmashButton(){
		// Ignores taps that come after the first one.
		if(isSceneMoving)return;

		isSceneMoving = true;
		SoundManager.Instance.PlaySE(MasterAudio.Ct_butoontap2);
		// Hides the web view and clears isGameSelectScene before the loading overlay appears.
		SingletonMonoBehaviour<DataManager>.Instance.HideWebViewForTitle();
		SingletonMonoBehaviour<DataManager>.Instance.isGameSelectScene = false;

		ShowSceneLoadingFlickKick();

		StartCoroutine(MoveSceneToFlickKickSmash());
	}
	public void PushedPickUpBallsButton(){

		if(isSceneMoving)return;

		isSceneMoving = true;
		SoundManager.Instance.PlaySE(MasterAudio.Ct_butoontap2);
		SingletonMonoBehaviour<DataManager>.Instance.HideWebViewForTitle();
		SingletonMonoBehaviour<DataManager>.Instance.isGameSelectScene = false;

		ShowSceneLoadingPickUp();

		StartCoroutine(MoveSceneToPickUpBalls());
	}


	public void PushedRubyPlusButton(){
		dialogStoreCtrl.ShowDialog();
	}
	/// <summary>
	/// Restores the screen after the store closes: redraws the rubies and shows the web view again.
	/// </summary>
	public void ClosedStoreDialog(){
		Debug.Log ("ClosedStoreDialog");
		DrawNumOfRubies();
		SingletonMonoBehaviour<DataManager>.Instance.isGameSelectScene = true;
		SingletonMonoBehaviour<DataManager>.Instance.ShowWebViewForTitle();
	}

	public void PushedRewardRubyButton(){
		
		if(isPushedRewardRubyButton) return;

		isPushedRewardRubyButton = true;

		// If no video is ready, the flag is reset at once so the button can be pushed again.
		if(!SingletonMonoBehaviour<DataManager>.Instance.IsReadyVideoReward()){
			isPushedRewardRubyButton = false;
			return;
		}

		SoundManager.Instance.PlaySE(MasterAudio.Ct_butoontap2);
		// RewardCallBack receives the result and clears the guard flag.
		SingletonMonoBehaviour<DataManager>.Instance.ShowVideoReward(isSucces =>RewardCallBack(isSucces));
	}



	private void RewardCallBack(bool isSucces){
		Debug.Log ("RewardCallBack:"+isSucces);

		// Only a successful result adds one ruby and records the reward time. The guard flag is
		// cleared either way.
		if(isSucces){
			SoundManager.Instance.PlaySE(MasterAudio.Ct_timing);
			SingletonMonoBehaviour<DataManager>.Instance.AddRubies(1);
			SingletonMonoBehaviour<DataManager>.Instance.SetLastRubyRewardedTime();
			DrawNumOfRubies();
		}


		isPushedRewardRubyButton = false;
	}

	void DrawNumOfRubies(){
		// "#,0" adds group separators, so 12345 becomes "12,345".
		textNumOfRubies.text = SingletonMonoBehaviour<DataManager>.Instance.iRubies.ToString("#,0");
	}

	/// <summary>
	/// Shows the shared overlay with only the FlickKick variant active, and ShowSceneLoadingPickUp
	/// below does the reverse.
	/// </summary>
	void ShowSceneLoadingFlickKick(){
		objSceneLoading.SetActive(true);
		objLoadingFlickKick.SetActive(true);
		objLoadingPickUp.SetActive(false);
	}
	void ShowSceneLoadingPickUp(){
		objSceneLoading.SetActive(true);
		objLoadingFlickKick.SetActive(false);
		objLoadingPickUp.SetActive(true);
	}

}
