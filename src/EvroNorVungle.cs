/*
 * Adapts the Vungle Android plugin for rewarded video only; Vungle availability does not depend on
 * location. ShowRewardedVideo stores the caller's location in rewardLocation, and the view and
 * cache events report against it. When no video is available, failure is reported at once without
 * calling the plugin.
 */
using UnityEngine;

public class EvroNorVungle : ScriptableObject, DrameDor.AdAdaptor
{
	/// <summary>
	/// Static and shared across instances; it stays empty until the first successful
	/// ShowRewardedVideo call.
	/// </summary>
	static string rewardLocation = string.Empty;
	
	public void Init ()
	{
		VungleAndroid.init(DrameDor.AdServiceSettings.getVungleAndroidId());
	}

	
	/// <summary>
	/// Handlers stay on the static plugin events until OnDisable removes them.
	/// </summary>
	void OnEnable()
	{
		VungleAndroidManager.onVideoViewEvent += onVideoViewEvent;
		VungleAndroidManager.onAdStartEvent += vungleSDKwillShowAdEvent;
		VungleAndroidManager.onCachedAdAvailableEvent += vungleSDKhasCachedAdAvailableEvent;
	}
	void OnDisable()
	{
		VungleAndroidManager.onVideoViewEvent -= onVideoViewEvent;
		VungleAndroidManager.onAdStartEvent -= vungleSDKwillShowAdEvent;
		VungleAndroidManager.onCachedAdAvailableEvent -= vungleSDKhasCachedAdAvailableEvent;
	}

	public void CacheInterstitial (string location)
	{
	}

	public bool HasInterstitial (string location)
	{
		// does not have a dedicated interstitial
		return false;
	}

	public void ShowInterstitial (string location)
	{
		// does not have a dedicated interstitial
	}

	public void CacheRewardedVideo (string location)
	{
	}

	public bool HasRewardedVideo (string location)
	{
		return VungleAndroid.isVideoAvailable();
	}

	public void ShowRewardedVideo (string location)
	{
		if(VungleAndroid.isVideoAvailable())
		{
			rewardLocation = location;
			VungleAndroid.playIncentivizedAd(string.Empty);
		}
		else
		{
			DrameDor.AdServiceSDK.ShowRewardedVideoFailed(location);
		}
	}

	// Find out the duration of the ad and the amount the user has viewed
	private void onVideoViewEvent (double timeWatched, double totalDuration)
	{
		if(timeWatched >= totalDuration)
		{
			DrameDor.AdServiceSDK.CompletedRewardedVideoSuccess(rewardLocation);
		}
		else
		{
			DrameDor.AdServiceSDK.ShowRewardedVideoSuccess(rewardLocation);
		}
	}
	
	private void vungleSDKwillShowAdEvent ()
	{}
	
	/// <summary>
	/// Reports against the last shown location, which is empty before any video has been played.
	/// </summary>
	private void vungleSDKhasCachedAdAvailableEvent ()
	{
		DrameDor.AdServiceSDK.CacheRewardedVideoSuccess(rewardLocation);
	}


}
