/*
 * Wraps two rewarded-video sources and one interstitial source behind a singleton. Callers first
 * call CheckRewardIsReady or CheckInterstitialIsReady with callbacks, which are kept in fields.
 * Each callback fires either at once, when an ad is already ready, or later from the AdMob events
 * subscribed in OnEnable. The readiness check sets UseUnityAD, and ShowRewardAD reads it to pick a
 * source, so the check has to come before the show. The reward callback given to ShowRewardAD runs
 * when Unity Ads reports Finished or when AdMob reports a rewarded user.
 */
using UnityEngine;
using Prime31;
using UnityEngine.Advertisements;

public class ADManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last ADManager to wake is the one other code reaches through Inst.
	/// </summary>
	public static ADManager Inst;
	public delegate void OnAdRewardLoadComplete ();
	public delegate void OnAdRewardLoadFault ();
	public delegate void OnAdRewardFinishCallBack ();
	public delegate void OnAdInterstitialLoadComplete ();
	public delegate void OnAdInterstitialLoadFault ();
	private OnAdRewardLoadComplete onAdRewardLoadComplete;
	private OnAdRewardLoadFault onAdRewardLoadFault;
	private OnAdRewardFinishCallBack onAdRewardCallBack;
	private OnAdInterstitialLoadComplete onAdInterstitialLoadComplete;
	private OnAdInterstitialLoadFault onAdInterstitialLoadFault;
	private string GameID_IOS = "YOUR_UNITY_ADS_IOS_GAME_ID";
	private string GameID_ANDROID = "YOUR_UNITY_ADS_ANDROID_GAME_ID";
	public bool IsAdReady = false;
	/// <summary>
	/// True selects the Unity Ads rewarded path in ShowRewardAD. CheckRewardIsReady sets it, and
	/// failedToReceiveAdEvent sets it back to true.
	/// </summary>
	public bool UseUnityAD = true;
	private void Awake ()
	{
		Inst = this;
		string gameID = string.Empty;
		gameID = GameID_ANDROID;
		// Initialize only runs on a supported platform that is not yet initialized, so a second
		// Awake does not initialize again.
		if (Advertisement.isSupported) {
			if (!Advertisement.isInitialized) {
				// Initialize the Ads service
				Advertisement.Initialize (GameID_ANDROID);
			}
		} else {
			print ("Advertisement.isSupported is false.");
		}
	}
	//檢查獎勵廣告是否Ready
	public void CheckRewardIsReady (OnAdRewardLoadComplete LoadCompleteCB, OnAdRewardLoadFault LoadFaultCB)
	{
		onAdRewardLoadComplete = LoadCompleteCB;
		onAdRewardLoadFault = LoadFaultCB;
		//當unity有廣告Ready 
		if (Advertisement.IsReady ("rewardedVideo")) {
			UseUnityAD = true;
			LoadCompleteCB ();
		} else {
			UseUnityAD = false;
			// When Unity has no ad ready, an AdMob rewarded ad is requested. Its outcome arrives
			// later through rewardBasedAdReceivedEvent or rewardBasedAdFailedEvent, which call the
			// callbacks stored above.
			AdMob.requestRewardBasedAd ("YOUR_ADMOB_ANDROID_AD_UNIT_ID",
			                            "YOUR_ADMOB_IOS_AD_UNIT_ID");
			onAdRewardLoadComplete = LoadCompleteCB;
		}
	}

	public void ShowRewardAD (OnAdRewardFinishCallBack callback)
	{
		if (UseUnityAD) {
			var options = new ShowOptions {
				resultCallback = HandleShowUnityADResult
			};
			Advertisement.Show ("rewardedVideo", options);
		} else {
			AdMob.showRewardBasedAd ();
		}
		// Stored for HandleShowUnityADResult (Unity path) or rewardBasedAdRewardedUserEvent (AdMob
		// path), whichever grants the reward.
		onAdRewardCallBack = callback;
	}

	private void HandleShowUnityADResult (UnityEngine.Advertisements.ShowResult result)
	{
		// Only Finished grants the reward. Skipped and Failed just log and leave the callback
		// uncalled.
		switch (result) {
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			onAdRewardCallBack ();
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.Log ("The ad failed to be shown.");

			break;
		}
	}
	//檢查插頁式廣告是否Ready
	public void CheckInterstitialIsReady (OnAdInterstitialLoadComplete LoadCompleteCB, OnAdInterstitialLoadFault LoadFaultCB)
	{
		print ("確認是否有插頁廣告");
		onAdInterstitialLoadComplete = LoadCompleteCB;
		onAdInterstitialLoadFault = LoadFaultCB;
		// If an interstitial is already loaded, the caller hears at once. Otherwise
		// interstitialReceivedAdEvent or interstitialFailedToReceiveAdEvent reports back later
		// through the stored callbacks.
		if (AdMob.isInterstitialReady ()) {
			LoadCompleteCB ();
		} else {
			print ("要求插頁廣告");
			AdMob.requestInterstitial ("YOUR_ADMOB_ANDROID_AD_UNIT_ID", 
			                           "YOUR_ADMOB_IOS_AD_UNIT_ID");
		}
	}

	public void DisplayInterstitial ()
	{
		print ("播放插頁廣告");
		AdMob.displayInterstitial ();
	}

	#region 註冊事件

	/// <summary>
	/// Each subscription here has a matching removal in OnDisable, so a disabled manager stops
	/// receiving AdMob events.
	/// </summary>
	private void OnEnable ()
	{
		AdMob.receivedAdEvent += receivedAdEvent;
		AdMob.failedToReceiveAdEvent += failedToReceiveAdEvent;
		AdMob.interstitialReceivedAdEvent += interstitialReceivedAdEvent;
		AdMob.interstitialFailedToReceiveAdEvent += interstitialFailedToReceiveAdEvent;
		AdMob.interstitialPresentingScreenEvent += interstitialPresentingScreenEvent;
		AdMob.interstitialDismissingScreenEvent += interstitialDismissingScreenEvent;
		AdMob.interstitialLeavingApplicationEvent += interstitialLeavingApplicationEvent;
		AdMob.rewardBasedAdReceivedEvent += rewardBasedAdReceivedEvent;
		AdMob.rewardBasedAdFailedEvent += rewardBasedAdFailedEvent;
		AdMob.rewardBasedAdRewardedUserEvent += rewardBasedAdRewardedUserEvent;
	}

	private void OnDisable ()
	{
		AdMob.receivedAdEvent -= receivedAdEvent;
		AdMob.failedToReceiveAdEvent -= failedToReceiveAdEvent;
		AdMob.interstitialReceivedAdEvent -= interstitialReceivedAdEvent;
		AdMob.interstitialFailedToReceiveAdEvent -= interstitialFailedToReceiveAdEvent;
		AdMob.interstitialPresentingScreenEvent -= interstitialPresentingScreenEvent;
		AdMob.interstitialDismissingScreenEvent -= interstitialDismissingScreenEvent;
		AdMob.interstitialLeavingApplicationEvent -= interstitialLeavingApplicationEvent;
		AdMob.rewardBasedAdReceivedEvent -= rewardBasedAdReceivedEvent;
		AdMob.rewardBasedAdFailedEvent -= rewardBasedAdFailedEvent;
		AdMob.rewardBasedAdRewardedUserEvent -= rewardBasedAdRewardedUserEvent;
	}
	//取得Banner
	void receivedAdEvent ()
	{
		Debug.Log ("receivedAdEvent");
	}

	void failedToReceiveAdEvent (string error)
	{
		Debug.Log ("failedToReceiveAdEvent: " + error);
		// After this failure, the next ShowRewardAD goes through Unity Ads.
		UseUnityAD = true;
	}
	//受到插頁式廣告
	void interstitialReceivedAdEvent ()
	{
		Debug.Log ("interstitialReceivedAdEvent");
		// Completes the request made by CheckInterstitialIsReady.
		onAdInterstitialLoadComplete ();

	}

	void interstitialFailedToReceiveAdEvent (string error)
	{
		Debug.Log ("interstitialFailedToReceiveAdEvent: " + error);
		onAdInterstitialLoadFault ();
	}

	void interstitialPresentingScreenEvent ()
	{
		Debug.Log ("interstitialPresentingScreenEvent");
	}

	void interstitialDismissingScreenEvent ()
	{
		Debug.Log ("interstitialDismissingScreenEvent");
	}

	void interstitialLeavingApplicationEvent ()
	{
		Debug.Log ("interstitialLeavingApplicationEvent");
	}
	//接收到獎勵廣告
	void rewardBasedAdReceivedEvent ()
	{
		Debug.Log ("rewardBasedAdReceivedEvent");
		onAdRewardLoadComplete ();
	}

	void rewardBasedAdFailedEvent (string error)
	{
		Debug.Log ("rewardBasedAdFailedEvent: " + error);
		onAdRewardLoadFault ();
	}
	//獎勵給予
	void rewardBasedAdRewardedUserEvent (string type, float amount)
	{
		Debug.Log (string.Concat ("rewardBasedAdRewardedUserEvent. type: ", type, ", amount: ", amount));
		// The AdMob reward type and amount are only logged. The caller's callback takes no
		// arguments.
		onAdRewardCallBack ();
	}


	#endregion
}
