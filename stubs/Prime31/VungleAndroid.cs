// Stand-in for Prime31's Vungle plug-in for Android (VungleAndroid, VungleAndroidManager): a rewarded video is ready at once and is watched to the end.
using System;
using UnityEngine;

public static class VungleAndroidManager
{
	public static Action<double, double> onVideoViewEvent;
	public static Action onAdStartEvent;
	public static Action onCachedAdAvailableEvent;
}

public static class VungleAndroid
{
	static bool ready;

	public static void init(string appId)
	{
		ready = true;
		VungleAndroidManager.onCachedAdAvailableEvent?.Invoke();
	}

	public static bool isVideoAvailable()
	{
		return ready;
	}

	public static void playIncentivizedAd(string user)
	{
		Player.Print("Ad shown: Vungle rewarded " + (string.IsNullOrEmpty(user) ? "default" : user));
		VungleAndroidManager.onAdStartEvent?.Invoke();
		VungleAndroidManager.onVideoViewEvent?.Invoke(30.0, 30.0);
	}
}
