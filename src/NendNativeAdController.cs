/*
 * Cycles a set of Nend native ad views, and only when the system language is Japanese. Every 3
 * seconds Update either shows the current view if its ad has loaded, or counts how long it has
 * been up. After 12 such counts the view is hidden and a load is requested for the next one.
 * iViewIndex is a zero-based index into Views, while view tags are iViewIndex + 1.
 */
using UnityEngine;
using NendUnityPlugin.AD.Native;

public class NendNativeAdController : MonoBehaviour
{
    public NendAdNative nendAdNative;

    private float fIntervalTime = 3.0f;
    private float fCountTime;

    /// <summary>
    /// One flag per view, so RenderAd runs only the first time a loaded view is shown.
    /// </summary>
    private bool[] flagNendAdRendered;

    private bool isAdShown;
    private int countForRefresh;

    private int iViewIndex;

	// Use this for initialization
	void Start ()
    {
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            gameObject.SetActive(false);
            return;
        }

        iViewIndex = 0;
        // Requests tag 1 for index 0 so it may be loaded by the first check 3 seconds later.
        LoadNendNativeAdView(iViewIndex + 1);
        this.flagNendAdRendered = new bool[this.nendAdNative.Views.Length];
	}
	
	// Update is called once per frame
	void Update ()
    {
        this.fCountTime += Time.deltaTime;
        if (fIntervalTime <= fCountTime)
        {
            if (!this.isAdShown)
            {
                CheckNendAdLoadedAndShow();
            }
            else
            {
                this.countForRefresh++;
            }

            // countForRefresh only grows while an ad is shown, so a view stays up for 12 ticks,
            // about 36 seconds.
            if (11 < this.countForRefresh)
            {
                HideAdWithAnim();
            }

            this.fCountTime = 0.0f;
        }
	}

    private void LoadNendNativeAdView(int tagNo)
    {
        foreach (NendAdNativeView nendAdNativeView in this.nendAdNative.Views)
        {
            if (nendAdNativeView.ViewTag == tagNo && ! nendAdNativeView.Loaded)
            {
                nendAdNative.LoadAd(nendAdNativeView.ViewTag);
            }
        }
    }

    private void CheckNendAdLoadedAndShow()
    {
        Debug.Log("CheckNendAdLoadedAndShow");

        NendAdNativeView view = this.nendAdNative.Views[this.iViewIndex];
        if (view.Loaded)
        {
            if (!this.flagNendAdRendered[this.iViewIndex])
            {
                view.RenderAd();
                this.flagNendAdRendered[this.iViewIndex] = true;
            }

            ShowAdWithAnim();
        }
    }

    private void ShowAdWithAnim()
    {
        Animator anim = GetComponent<Animator>();
        anim.Play("Idol");
        anim.SetInteger("AdViewState", iViewIndex + 1);
        this.isAdShown = true;
    }

    private void HideAdWithAnim()
    {
        Animator anim = GetComponent<Animator>();
        anim.SetTrigger("HideAd");
        this.isAdShown = false;
        this.countForRefresh = 0;

        // With 3 views, index 2 advances to 3 and resets to 0, then tag 1 is loaded if it is not
        // loaded already.
        iViewIndex++;
        if (nendAdNative.Views.Length <= iViewIndex)
        {
            iViewIndex = 0;
        }

        LoadNendNativeAdView(iViewIndex + 1);
    }

    public void NendAdViewShown()
    {
        Debug.Log("--------------------------- NendAdViewShown");
    }

    public void NendAdViewFailedToShow()
    {
        Debug.Log("--------------------------- NendAdViewFailedToShow");

        // A failed show moves straight on to the next view instead of waiting out the refresh
        // count.
        if (this.isAdShown)
        {
            HideAdWithAnim();
        }
    }

    public void NendAdViewClicked()
    {
        Debug.Log("--------------------------- NendAdViewClicked");
    }

    public void NendAdLoaded()
    {
        Debug.Log("--------------------------- NendAdLoaded");
    }

    public void NendAdFailedToLoad()
    {
        Debug.Log("--------------------------- NendAdFailedToLoad");
    }
}
