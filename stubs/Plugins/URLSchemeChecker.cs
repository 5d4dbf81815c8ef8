// Stand-in for the native check of installed apps by URL scheme. The host sets which schemes
// are installed (none by default); the answer comes later, as the native side sends it.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class URLSchemeChecker {
    public static readonly List<string> installed = new List<string>();

    /// <summary>Sends CheckURLSchemeCallback to the object with "1" or "0" for each of the comma-joined schemes.</summary>
    public static void CheckInstalled(string schemes, GameObject callbackObject) {
        PluginRunner.Later(0f, () => {
            StringBuilder answer = new StringBuilder();
            foreach (string scheme in schemes.Split(',')) {
                answer.Append(installed.Contains(scheme) ? "1" : "0");
            }
            if (callbackObject != null) { callbackObject.SendMessage("CheckURLSchemeCallback", answer.ToString()); }
        });
    }
}
