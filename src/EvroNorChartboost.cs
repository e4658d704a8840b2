/*
 * Adapts the Chartboost plugin to the AdAdaptor calls. Each request turns the location name into a
 * CBLocation and calls the matching static Chartboost method, and each plugin event is passed back
 * by location string to the static AdServiceSDK callbacks. Init must run before any request so
 * that the plugin's GameObject exists. Event handlers are attached in OnEnable and detached in
 * OnDisable.
 */
using UnityEngine;
using DrameDor;

public class EvroNorChartboost : ScriptableObject, AdAdaptor
{

	/// <summary>
	/// Static, so Init creates the Chartboost GameObject only while none exists, however many
	/// adapter objects there are.
	/// </summary>
	static ChartboostSDK.Chartboost chartboost;

	public EvroNorChartboost ()
	{
	}

	public void Init()
	{
		if(chartboost == null)
		{
			GameObject go = new GameObject("Chartboost");
			chartboost = go.AddComponent("Chartboost") as ChartboostSDK.Chartboost;
		}
	}
	
	#region Listeners

	/// <summary>
	/// Unity calls OnEnable when the ScriptableObject is created or loaded, so the handlers are
	/// attached before Init runs; OnDisable removes the same set.
	/// </summary>
	private void OnEnable()
	{
		ChartboostSDK.Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		ChartboostSDK.Chartboost.didCacheInterstitial += didCacheInterstitial;
		ChartboostSDK.Chartboost.didDisplayInterstitial += didDisplayInterstitial;
		
		ChartboostSDK.Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
		ChartboostSDK.Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		ChartboostSDK.Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		ChartboostSDK.Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
	}

	private void OnDisable()
	{
		ChartboostSDK.Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		ChartboostSDK.Chartboost.didCacheInterstitial -= didCacheInterstitial;
		ChartboostSDK.Chartboost.didDisplayInterstitial -= didDisplayInterstitial;

		ChartboostSDK.Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
		ChartboostSDK.Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
		ChartboostSDK.Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		ChartboostSDK.Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
	}
	
	#endregion

	public void CacheInterstitial(string location)
	{
		ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.locationFromName(location));
	}

	public bool HasInterstitial(string location)
	{
		return ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.locationFromName(location));
	}

	public void ShowInterstitial(string location)
	{
		ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.locationFromName(location));
	}

	/// <summary>
	/// Only caches; the show after caching comes from AdServiceSDK.CacheInterstitialSuccess when
	/// its waiting location matches.
	/// </summary>
	public void CacheAndShowInterstitial(string location)
	{
		ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.locationFromName(location));
	}

	public void CacheRewardedVideo(string location)
	{
		ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.locationFromName(location));
	}

	public bool HasRewardedVideo(string location)
	{
		return ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.locationFromName(location));
	}

	public void ShowRewardedVideo(string location)
	{
		ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.locationFromName(location));
	}
	
	#region Chartboost Interstitial Listener

	/// <summary>
	/// The error detail is dropped; AdServiceSDK needs only the location to move to the next
	/// network.
	/// </summary>
	void didFailToLoadInterstitial(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
	{
		AdServiceSDK.CacheInterstitialFailed(location.ToString());
	}

	void didCacheInterstitial(ChartboostSDK.CBLocation location)
	{
		AdServiceSDK.CacheInterstitialSuccess(location.ToString());
	}
	
	void didDisplayInterstitial(ChartboostSDK.CBLocation location)
	{
		AdServiceSDK.ShowInterstitialSuccess(location.ToString());
	}

	#endregion
	
	#region Chartboost Rewarded Video Listener

	void didFailToLoadRewardedVideo(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
	{
		AdServiceSDK.CacheRewardedVideoFailed(location.ToString());
	}
	
	/// <summary>
	/// Forwards to CacheRewardedVideoSuccess, which is empty, so a cached rewarded video changes no
	/// state.
	/// </summary>
	void didCacheRewardedVideo(ChartboostSDK.CBLocation location)
	{
		AdServiceSDK.CacheRewardedVideoSuccess(location.ToString());
	}

	/// <summary>
	/// The reward amount is ignored; completion is reported with the location only.
	/// </summary>
	void didCompleteRewardedVideo(ChartboostSDK.CBLocation location, int reward)
	{
		AdServiceSDK.CompletedRewardedVideoSuccess(location.ToString());
	}

	void didDisplayRewardedVideo(ChartboostSDK.CBLocation location)
	{
		AdServiceSDK.ShowRewardedVideoSuccess(location.ToString());
	}

	#endregion

}
