// Stand-in for Prime31's MoPub plug-in for Android (MoPubAndroid, MoPubAndroidManager, MoPubAdPlacement): ads load and show at once.
using System;
using UnityEngine;

public enum MoPubAdPlacement { BottomCenter }

public class MoPubAndroidManager : MonoBehaviour
{
	public static Action onInterstitialLoadedEvent;
	public static Action onInterstitialFailedEvent;
	public static Action onInterstitialShownEvent;
	public static Action onInterstitialDismissedEvent;
}

public static class MoPubAndroid
{
	static string banner, interstitial;
	static bool bannerShown;

	// Makes the banner and shows it.
	public static void createBanner(string adUnitId, MoPubAdPlacement position)
	{
		banner = adUnitId + " " + position;
		bannerShown = false;
		hideBanner(false);
	}

	// A line is printed each time a hidden banner comes up.
	public static void hideBanner(bool shouldHide)
	{
		if (banner != null && !shouldHide && !bannerShown)
		{
			Player.Print("Ad shown: MoPub banner " + banner);
		}
		bannerShown = banner != null && !shouldHide;
	}

	// No ad unit id (none set for the placement): nothing loads.
	public static void requestInterstitalAd(string adUnitId)
	{
		interstitial = string.IsNullOrEmpty(adUnitId) ? null : adUnitId;
		(interstitial == null ? MoPubAndroidManager.onInterstitialFailedEvent : MoPubAndroidManager.onInterstitialLoadedEvent)?.Invoke();
	}

	// Shows the loaded interstitial once; nothing when none is loaded.
	public static void showInterstitalAd()
	{
		if (interstitial == null) return;
		Player.Print("Ad shown: MoPub interstitial " + interstitial);
		interstitial = null;
		MoPubAndroidManager.onInterstitialShownEvent?.Invoke();
		MoPubAndroidManager.onInterstitialDismissedEvent?.Invoke();
	}
}
