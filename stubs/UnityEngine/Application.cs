using System;
using System.IO;

namespace UnityEngine {
    public static class Application {
        /// <summary>Set by the host.</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// Always Android here; Unity reports the real platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>StreamingAssets beside the program.</summary>
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        /// <summary>
        /// Only logs; Unity opens the URL.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        /// <summary>Switches scene at the end of the frame.</summary>
        public static void LoadLevel(string name) { Player.pendingScene = name; }

        public static AsyncOperation LoadLevelAsync(string name) {
            AsyncOperation op = new AsyncOperation(name);
            Player.loads.Add(op);
            return op;
        }
    }
}
