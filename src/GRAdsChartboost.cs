/*
 * Adapts the Chartboost SDK to the AdAdaptor interface for both interstitials and rewarded videos.
 * Each request turns its location string into a CBLocation through locationFromName and calls the
 * matching static Chartboost method. SDK callbacks arrive with a CBLocation and are passed on to
 * AdServiceSDK as location.ToString(), so the location string the caller gets back comes from that
 * conversion. Events are subscribed while the object is enabled and removed when it is disabled.
 */
using UnityEngine;
using ChartboostSDK;

public class GRAdsChartboost : ScriptableObject, DrameDor.AdAdaptor
{
	/// <summary>
	/// Instance field, so each adapter instance that calls Init creates its own Chartboost
	/// GameObject.
	/// </summary>
	private Chartboost chartboost;

	public void Init ()
	{
		if(chartboost == null)
		{
			GameObject cb = new GameObject("Chartboost");
			// Adds the component by type name; the 'as' cast leaves the field null if the
			// component cannot be created.
			chartboost = cb.AddComponent("Chartboost") as Chartboost;
		}
	}

	void OnEnable()
	{
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;
		
		Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
		Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
	}

	void OnDisable()
	{
		Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		Chartboost.didCacheInterstitial  -= didCacheInterstitial;
		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
		
		Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
		Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
		Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		Chartboost.didDisplayRewardedVideo  -= didDisplayRewardedVideo;
	}

	public void CacheInterstitial (string location)
	{
		// Only starts a download; the outcome arrives later through didCacheInterstitial or
		// didFailToLoadInterstitial.
		Chartboost.cacheInterstitial (CBLocation.locationFromName(location));

	}

	public bool HasInterstitial (string location)
	{
		return Chartboost.hasInterstitial (CBLocation.locationFromName(location));
	}

	public void ShowInterstitial (string location)
	{
		Chartboost.showInterstitial (CBLocation.locationFromName(location));
	}

	/// <summary>
	/// Requests caching for the location, the same call as CacheInterstitial.
	/// </summary>
	public void CacheAndShowInterstitial (string location)
	{
		Chartboost.cacheInterstitial (CBLocation.locationFromName(location));
	}

	public void CacheRewardedVideo (string location)
	{
		Chartboost.cacheRewardedVideo (CBLocation.locationFromName(location));
	}

	public bool HasRewardedVideo (string location)
	{
		return Chartboost.hasRewardedVideo (CBLocation.locationFromName(location));
	}

	public void ShowRewardedVideo (string location)
	{
		Chartboost.showRewardedVideo (CBLocation.locationFromName(location));
	}

	/// <summary>
	/// The error detail is not passed on; AdServiceSDK receives only the location.
	/// </summary>
	void didFailToLoadInterstitial (CBLocation location, CBImpressionError error) 
	{
		DrameDor.AdServiceSDK.CacheInterstitialFailed(location.ToString());
	}
	
	void didCacheInterstitial (CBLocation location) 
	{
		DrameDor.AdServiceSDK.CacheInterstitialSuccess(location.ToString());
	}

	void didDisplayInterstitial (CBLocation location) 
	{
		DrameDor.AdServiceSDK.ShowInterstitialSuccess(location.ToString());
	}
	
	void didFailToLoadRewardedVideo (CBLocation location, CBImpressionError error) 
	{
		DrameDor.AdServiceSDK.CacheRewardedVideoFailed(location.ToString());
	}
	
	void didCacheRewardedVideo (CBLocation location) 
	{
		DrameDor.AdServiceSDK.CacheRewardedVideoSuccess(location.ToString());
	}

	/// <summary>
	/// Completion goes to CompletedRewardedVideoSuccess, kept separate from the display report in
	/// didDisplayRewardedVideo.
	/// </summary>
	void didCompleteRewardedVideo (CBLocation location, int reward) 
	{
		DrameDor.AdServiceSDK.CompletedRewardedVideoSuccess(location.ToString());
	}

	void didDisplayRewardedVideo (CBLocation location) 
	{
		DrameDor.AdServiceSDK.ShowRewardedVideoSuccess(location.ToString());
	}
}
