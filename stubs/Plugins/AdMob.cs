// Stand-in for the Prime31 AdMob plug-in: requested ads arrive and shown ads reward, a frame later. Not its maker's code.
using System;

namespace Prime31
{
    public static class AdMob
    {
        public static event Action receivedAdEvent;
        public static event Action<string> failedToReceiveAdEvent;
        public static event Action interstitialReceivedAdEvent;
        public static event Action<string> interstitialFailedToReceiveAdEvent;
        public static event Action interstitialPresentingScreenEvent;
        public static event Action interstitialDismissingScreenEvent;
        public static event Action interstitialLeavingApplicationEvent;
        public static event Action rewardBasedAdReceivedEvent;
        public static event Action<string> rewardBasedAdFailedEvent;
        public static event Action<string, float> rewardBasedAdRewardedUserEvent;

        public static void requestRewardBasedAd(string androidAdUnitId, string iosAdUnitId)
        {
            PluginFrames.Next(() => rewardBasedAdReceivedEvent?.Invoke());
        }

        public static void showRewardBasedAd()
        {
            PluginFrames.Next(() => rewardBasedAdRewardedUserEvent?.Invoke("reward", 1f));
        }

        /// <summary>
        /// Always true here, even before any request; the real plug-in reports true only once an
        /// interstitial has loaded.
        /// </summary>
        public static bool isInterstitialReady() { return true; }

        public static void requestInterstitial(string androidAdUnitId, string iosAdUnitId)
        {
            PluginFrames.Next(() => interstitialReceivedAdEvent?.Invoke());
        }

        public static void displayInterstitial()
        {
            PluginFrames.Next(() =>
            {
                interstitialPresentingScreenEvent?.Invoke();
                interstitialDismissingScreenEvent?.Invoke();
            });
        }
    }
}
