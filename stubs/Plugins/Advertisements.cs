// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad is always ready and is watched to the end. Not Unity's code.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId) { return true; }

        /// <summary>The ad "plays" until the next frame, then reports Finished.</summary>
        public static void Show(string placementId, ShowOptions options)
        {
            var callback = options == null ? null : options.resultCallback;
            if (callback != null) PluginFrames.Next(() => callback(ShowResult.Finished));
        }
    }
}
