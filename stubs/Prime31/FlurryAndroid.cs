// Stand-in for Prime31's Flurry plug-in for Android (FlurryAndroid, FlurryAndroidManager, FlurryManager, FlurryAdPlacement): events printed, ads shown at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum FlurryAdPlacement { INTERSTITIAL_MOBILE_APP }

public static class FlurryAndroidManager
{
	public static Action<string> onAdClosedEvent;
	public static Action<string> onRenderFailedEvent;
	public static Action<string> spaceDidReceiveAdEvent;
	public static Action<string> spaceDidFailToReceiveAdEvent;
	public static Action<string> onVideoCompletedEvent;
}

// The plug-in's event receiver, added to an object by the scripts: the events here are raised directly.
public class FlurryManager : MonoBehaviour
{
}

public static class FlurryAndroid
{
	static bool session;

	public static void onStartSession(string apiKey, bool initializeAds, bool enableTestAds)
	{
		if (!session)
		{
			session = true;
			Player.Print("Flurry: session start");
		}
	}

	public static void onEndSession()
	{
		if (session)
		{
			session = false;
			Player.Print("Flurry: session end");
		}
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		logEvent(eventName, null, isTimed);
	}

	// One line: "Flurry: <event> {k=v, ...}".
	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		string p = parameters == null || parameters.Count == 0 ? "" : " {" + string.Join(", ", parameters.Select(kv => kv.Key + "=" + kv.Value)) + "}";
		Player.Print("Flurry: " + eventName + p + (isTimed ? " (timed)" : ""));
	}

	public static void endTimedEvent(string eventName)
	{
		Player.Print("Flurry: end " + eventName);
	}

	public static void endTimedEvent(string eventName, Dictionary<string, string> parameters)
	{
		logEvent("end " + eventName, parameters, false);
	}

	// An ad is there at once for any space.
	public static void fetchAdsForSpace(string adSpace, FlurryAdPlacement placement)
	{
		FlurryAndroidManager.spaceDidReceiveAdEvent?.Invoke(adSpace);
	}

	// Shows an interstitial and closes it; no video, so no completion is reported.
	public static void displayAd(string adSpace, FlurryAdPlacement placement, long timeout)
	{
		Player.Print("Ad shown: Flurry interstitial " + adSpace);
		FlurryAndroidManager.onAdClosedEvent?.Invoke(adSpace);
	}
}
