using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

/// <summary>
/// Persistent singleton for Unity Ads rewarded videos and a single AdMob interstitial.
/// </summary>
public class AdsController : MonoBehaviour 
{
	public static AdsController instance;

	[Header("UnityAds")]
	private string unityAdsZoneIdRewarded = "rewardedVideo";

	private string adMobInterstitialId;

	[Header("AdMob")]
	private string iOSAdMobInterstitialId = "YOUR_IOS_ADMOB_INTERSTITIAL_ID";
	private string androidAdMobInterstitialId = "YOUR_ANDROID_ADMOB_INTERSTITIAL_ID";

	[HideInInspector]
	public InterstitialAd interstitial;

	void Start ()
	{	
		if(!instance)
			instance = this;
		else
		{
			// A copy from a scene loaded again leaves, so the kept one stays the only one.
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);

		// The Android id is always used; the iOS id is never selected.
		adMobInterstitialId = androidAdMobInterstitialId;
		RequestInterstitial();
	}

	public void ShowUnityAds(bool retry)
	{
		if(retry)
		{
			// Empty zone ids are turned into null so Unity Ads uses its default placement.
			if (string.IsNullOrEmpty(unityAdsZoneIdRewarded))
			{
				unityAdsZoneIdRewarded = null;
			}
			
			// The retry path rewards a revive through HandleShowRetryResult; the other path
			// doubles diamonds. If not ready, nothing is shown; a retry then counts as a failed
			// video, while the other path gets no callback.
			if (Advertisement.IsReady(unityAdsZoneIdRewarded))
			{
				ShowOptions options = new ShowOptions();
				options.resultCallback = HandleShowRetryResult;

				Advertisement.Show(unityAdsZoneIdRewarded, options);
			}
			else 
			{
				Debug.Log("UnityAds rewarded zone not ready");
				HandleShowRetryResult(ShowResult.Failed);
			}
			return;
		}


		if (string.IsNullOrEmpty(unityAdsZoneIdRewarded))
			unityAdsZoneIdRewarded = null;

		if (Advertisement.IsReady(unityAdsZoneIdRewarded)) 
		{
			ShowOptions options = new ShowOptions();
			options.resultCallback = HandleShowResult;

			Advertisement.Show(unityAdsZoneIdRewarded, options);
		}
		else 
		{
			Debug.Log("UnityAds rewarded zone not ready");
		}
	}
	
	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log("Video rewarded completed.");

			// Log event AdsDoubleDiamonds
			EventController.instance.LogEvent("AdsDoubleDiamonds", 1);

			// Reward is granted only on Finished; skipped or failed views give nothing.
			GameManager.Instance.MoreDiamonds();
			UIController.Instance.DeactivateBonusDiamondsButton();

			break;
		case ShowResult.Skipped:
			Debug.LogWarning("Video was skipped.");
			break;
		case ShowResult.Failed:
			Debug.LogError("Video failed to show.");
			break;
		}
	}


	private void HandleShowRetryResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log("Video retry rewarded completed.");

			// Log event AdsRevived
			EventController.instance.LogEvent("AdsRevived", 1);

			GameManager.Instance.ContinueAfterVideo();
			break;
		case ShowResult.Skipped:
			Debug.LogWarning("Video was skipped.");
			break;
		case ShowResult.Failed:
			Debug.LogError("Video failed to show.");
			break;
		}

		// Without a finished video the countdown goes on, with its tick, so Skip can end the run.
		if (result != ShowResult.Finished)
		{
			GameManager.Instance.State = GameState.Countdown;
			UIController.Instance.ShowCountdownUnpause(false);
		}
	}

	public bool IsReady()
	{
		return Advertisement.IsReady(unityAdsZoneIdRewarded);
	}

	/// <summary>
	/// Loads at start and again after each ShowAdMobInterstitial, so the next one is ready.
	/// </summary>
	private void RequestInterstitial()
	{
		//Interstitial
		interstitial = new InterstitialAd(adMobInterstitialId);

		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		
		// Load the interstitial with the request.
		interstitial.LoadAd(request);
	}

	public void ShowAdMobInterstitial()
	{
		if(interstitial.IsLoaded())
			interstitial.Show();
		RequestInterstitial();
	}

}
