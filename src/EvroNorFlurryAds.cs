/*
 * Adapts the Flurry Android plugin to the AdAdaptor calls, fetching and displaying both ad types
 * through the same interstitial placement and sending the plugin's per-space events back to
 * AdServiceSDK. The events do not tell the ad types apart. For that reason rewardSpaces marks
 * which space names were used for rewarded video, and interstitialReady records interstitial
 * spaces that have received an ad. Init must run before any request, since it creates both lists
 * and starts the session.
 */
using UnityEngine;
using System.Collections.Generic;
using DrameDor;

public class EvroNorFlurryAds : ScriptableObject, AdAdaptor
{

	/// <summary>
	/// A space, once added, stays here, so all later events for it are treated as rewarded.
	/// </summary>
	private List<string> rewardSpaces;
	private List<string> interstitialReady;

	public EvroNorFlurryAds ()
	{
	}
	
	public void Init()
	{
		rewardSpaces = new List<string>();
		interstitialReady = new List<string>();
		
		FlurryAndroid.onStartSession(AdServiceSettings.getFlurryAdsAndroidId (), true, false);
    
	}

 
	private void OnEnable()
	{
		FlurryAndroidManager.onAdClosedEvent += spaceDidDismissEvent;
		FlurryAndroidManager.onRenderFailedEvent += spaceDidFailToRenderEvent;
		FlurryAndroidManager.spaceDidReceiveAdEvent += spaceDidReceiveAdEvent;
		FlurryAndroidManager.spaceDidFailToReceiveAdEvent += spaceDidFailToReceiveAdEvent;
		FlurryAndroidManager.onVideoCompletedEvent += videoDidFinishEvent;
	}
	
	private void OnDisable()
	{
		FlurryAndroidManager.onAdClosedEvent -= spaceDidDismissEvent;
		FlurryAndroidManager.onRenderFailedEvent -= spaceDidFailToRenderEvent;
		FlurryAndroidManager.spaceDidReceiveAdEvent -= spaceDidReceiveAdEvent;
		FlurryAndroidManager.spaceDidFailToReceiveAdEvent -= spaceDidFailToReceiveAdEvent;
		FlurryAndroidManager.onVideoCompletedEvent -= videoDidFinishEvent;
	}
	
	// ad types
	public void CacheInterstitial (string location)
	{
		FlurryAndroid.fetchAdsForSpace(location, FlurryAdPlacement.INTERSTITIAL_MOBILE_APP);
	}
	
	public bool HasInterstitial (string location)
	{
        // Readiness comes only from spaceDidReceiveAdEvent, not from a query to Flurry.
        if (interstitialReady.Contains (location))
        {
            return true;
        }
        return false;
	}
	
	public void ShowInterstitial (string location)
	{
		// Removed before display, so a shown space reports not ready until a new ad is received.
		if(interstitialReady.Contains(location))
		{
			interstitialReady.Remove(location);
		}

		FlurryAndroid.displayAd(location, FlurryAdPlacement.INTERSTITIAL_MOBILE_APP, 5);
	}
	
	public void CacheRewardedVideo (string location)
	{
		if(!rewardSpaces.Contains(location))
		{
			rewardSpaces.Add(location);
		}
		
		FlurryAndroid.fetchAdsForSpace(location, FlurryAdPlacement.INTERSTITIAL_MOBILE_APP);
	}
	
	public bool HasRewardedVideo (string location)
	{
		//this should return true all the time. Can't be sure that the video will load anyway, so just load it.
		return true;
	}
	
	public void ShowRewardedVideo (string location)
	{
		if(!rewardSpaces.Contains(location))
		{
			rewardSpaces.Add(location);
		}

		FlurryAndroid.displayAd(location, FlurryAdPlacement.INTERSTITIAL_MOBILE_APP, 5);
	}

  /// <summary>
  /// Dismissing the ad counts as a successful show, which ends the request in AdServiceSDK.
  /// </summary>
  private void spaceDidDismissEvent(string space)
	{
    if(rewardSpaces.Contains(space))
		{
      AdServiceSDK.ShowRewardedVideoSuccess(space);
    }
    else
		{
      AdServiceSDK.ShowInterstitialSuccess(space);
    }
	}

	private void spaceDidFailToRenderEvent(string space)
	{
    if(rewardSpaces.Contains(space))
		{
      AdServiceSDK.ShowRewardedVideoFailed(space);
    }
    else
    {
      AdServiceSDK.ShowInterstitialFailed(space);
    }
	}
	
	private void spaceDidReceiveAdEvent(string space)
	{
    if(rewardSpaces.Contains(space))
		{
      AdServiceSDK.CacheRewardedVideoSuccess(space);
    }
    else
    {
			if(!interstitialReady.Contains(space))
			{
				interstitialReady.Add(space);
			}
			AdServiceSDK.CacheInterstitialSuccess(space);
    }
	}

	private void spaceDidFailToReceiveAdEvent(string space)
	{
    if(rewardSpaces.Contains(space))
		{
      AdServiceSDK.CacheRewardedVideoFailed(space);
    }
    else
    {
			// The interstitial mark is cleared before the failure is reported, so HasInterstitial
			// returns false while the next network is tried.
			if(interstitialReady.Contains(space))
			{
				interstitialReady.Remove(space);
			}
			AdServiceSDK.CacheInterstitialFailed(space);
    }
	}
  
	/// <summary>
	/// Every finished video is reported as a completed rewarded video, whichever list its space is
	/// in.
	/// </summary>
	private void videoDidFinishEvent(string space)
	{
    AdServiceSDK.CompletedRewardedVideoSuccess(space);
	}
}
