/*
 * Adapts the MoPub Android plugin to the AdAdaptor interface for interstitials only. MoPub's load
 * and show events carry no location, so the code records the location of the latest cache or show
 * call in lastLocation and reports every event to AdServiceSDK against it. A list of ready
 * locations answers HasInterstitial. Init must run before HasInterstitial or ShowInterstitial,
 * since it creates that list. The rewarded-video members do nothing or return false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EvroNorMopub : ScriptableObject, DrameDor.AdAdaptor
{
	/// <summary>
	/// Static so the manager is created only once per process, even if several adapter instances
	/// call Init.
	/// </summary>
	static MoPubAndroidManager mopub = null;
	List<string> interstitialReady;
	/// <summary>
	/// Shared by all instances; a second CacheInterstitial before the first load event arrives
	/// makes that event count for the newer location.
	/// </summary>
	static string lastLocation = string.Empty;

	public void Init ()
	{
		interstitialReady = new List<string>();

		// A new manager is created only when no GameObject with that name exists yet.
		if(mopub == null)
		{
			GameObject managerObject = GameObject.Find("MoPubAndroidManager"); 
			if(managerObject == null)
			{
				managerObject = new GameObject("MoPubAndroidManager");
				mopub = managerObject.AddComponent("MoPubAndroidManager") as MoPubAndroidManager;
				// Keeps the manager alive across scene loads so its events keep firing.
				DontDestroyOnLoad(mopub);
			}
		}
	}

	static string GetMopubID(string location)
	{
		return DrameDor.AdServiceSettings.getMopubAndroidId(location, isTablet());
	}

	/// <summary>
	/// Treats a screen whose diagonal exceeds 7.1 inches as a tablet, e.g. 1200x1920 px at 320 dpi
	/// gives 3.75 and 6.0 inches, diagonal about 7.08, so it counts as a phone.
	/// </summary>
	static bool isTablet ()
	{
		float horizontal = (float)Screen.width / Screen.dpi;
		float vertical = (float)Screen.height / Screen.dpi;
		float diag = Mathf.Sqrt(horizontal*horizontal + vertical*vertical);
		if (diag > 7.1f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Unity calls this when the object becomes active; handlers stay subscribed to the static
	/// events until OnDisable.
	/// </summary>
	void OnEnable()
	{
		// Listen to all impression-related events
		MoPubAndroidManager.onInterstitialLoadedEvent += interstitialDidLoadAdEvent;
		MoPubAndroidManager.onInterstitialFailedEvent += interstitialDidFailToLoadAdEvent;
		MoPubAndroidManager.onInterstitialDismissedEvent += interstitialDidDismissEvent;
		MoPubAndroidManager.onInterstitialShownEvent += onInterstitialShownEvent;
	}

	void OnDisable()
	{
		// Remove all event handlers
		MoPubAndroidManager.onInterstitialLoadedEvent -= interstitialDidLoadAdEvent;
		MoPubAndroidManager.onInterstitialFailedEvent -= interstitialDidFailToLoadAdEvent;
		MoPubAndroidManager.onInterstitialDismissedEvent -= interstitialDidDismissEvent;
		MoPubAndroidManager.onInterstitialShownEvent -= onInterstitialShownEvent;
	}

	public void CacheInterstitial (string location)
	{
		lastLocation = location;
		MoPubAndroid.requestInterstitalAd(GetMopubID(location));
	}

	public bool HasInterstitial (string location)
	{
		if(interstitialReady.Contains(location))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The location leaves the ready list before showing, so HasInterstitial is false until another
	/// load succeeds.
	/// </summary>
	public void ShowInterstitial (string location)
	{
		if(interstitialReady.Contains(location))
		{
			interstitialReady.Remove(location);
		}
		lastLocation = location;
		MoPubAndroid.showInterstitalAd();
	}

	public void CacheRewardedVideo (string location)
	{
		// mopub does not have this
	}

	public bool HasRewardedVideo (string location)
	{
		// mopub does not have this, return false
		return false;
	}

	public void ShowRewardedVideo (string location)
	{
		// mopub does not have this
	}
	
	/// <summary>
	/// Credits the load to the last requested location and adds it to the list at most once.
	/// </summary>
	public void interstitialDidLoadAdEvent ()
	{
		if(!interstitialReady.Contains(lastLocation))
		{
			interstitialReady.Add(lastLocation);
		}
		DrameDor.AdServiceSDK.CacheInterstitialSuccess(lastLocation);
	}
	
	/// <summary>
	/// A failed load also clears any earlier ready state for that location.
	/// </summary>
	public void interstitialDidFailToLoadAdEvent ()
	{
		if(interstitialReady.Contains(lastLocation))
		{
			interstitialReady.Remove(lastLocation);
		}
		DrameDor.AdServiceSDK.CacheInterstitialFailed(lastLocation);
	}
	
	/// <summary>
	/// Both dismissal and display report a successful show.
	/// </summary>
	public void interstitialDidDismissEvent ()
	{
		DrameDor.AdServiceSDK.ShowInterstitialSuccess(lastLocation);
	}

	public void onInterstitialShownEvent ()
	{
		DrameDor.AdServiceSDK.ShowInterstitialSuccess(lastLocation);
	}
	

}
