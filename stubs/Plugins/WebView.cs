// Stand-in for the native web view over the title screen: logs its page, margins and visibility.
using UnityEngine;

public class WebView {
    private readonly string url;

    public WebView(string url) {
        this.url = url;
        Debug.Log("WebView: " + url);
    }

    public void SetMargins(int left, int top, int right, int bottom) {
        Debug.Log("WebView margins: " + left + "," + top + "," + right + "," + bottom);
    }

    public void SetVisibility(bool visible) { Debug.Log("WebView " + url + (visible ? " shown" : " hidden")); }
}
