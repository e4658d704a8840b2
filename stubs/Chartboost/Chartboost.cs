// Stand-in for the Chartboost SDK (ChartboostSDK: Chartboost, CBLocation, CBImpressionError, CBSettings): ads load and show at once.
using System;
using UnityEngine;

namespace ChartboostSDK
{
	public enum CBImpressionError { }

	public class CBLocation
	{
		readonly string name;

		CBLocation(string name)
		{
			this.name = name;
		}

		public static CBLocation locationFromName(string name)
		{
			return new CBLocation(name);
		}

		public override string ToString()
		{
			return name;
		}
	}

	public class CBSettings
	{
		public static readonly CBSettings Instance = new CBSettings();

		public void SetIOSAppId(string id) { }
		public void SetIOSAppSecret(string secret) { }
		public void SetAndroidAppId(string id) { }
		public void SetAndroidAppSecret(string secret) { }
	}

	public class Chartboost : MonoBehaviour
	{
		public static Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static Action<CBLocation> didCacheInterstitial;
		public static Action<CBLocation> didDisplayInterstitial;
		public static Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static Action<CBLocation> didCacheRewardedVideo;
		public static Action<CBLocation, int> didCompleteRewardedVideo;
		public static Action<CBLocation> didDisplayRewardedVideo;

		public static void cacheInterstitial(CBLocation location)
		{
			didCacheInterstitial?.Invoke(location);
		}

		/// <summary>
		/// Always true in this stub; the real Chartboost hasInterstitial is true only once an ad
		/// for that location has been cached.
		/// </summary>
		public static bool hasInterstitial(CBLocation location)
		{
			return true;
		}

		public static void showInterstitial(CBLocation location)
		{
			Player.Print("Ad shown: Chartboost interstitial " + location);
			didDisplayInterstitial?.Invoke(location);
		}

		public static void cacheRewardedVideo(CBLocation location)
		{
			didCacheRewardedVideo?.Invoke(location);
		}

		public static bool hasRewardedVideo(CBLocation location)
		{
			return true;
		}

		// Shown, then watched to the end.
		public static void showRewardedVideo(CBLocation location)
		{
			Player.Print("Ad shown: Chartboost rewarded " + location);
			didDisplayRewardedVideo?.Invoke(location);
			didCompleteRewardedVideo?.Invoke(location, 1);
		}

		// An ad closes as soon as it is shown.
		public static bool isImpressionVisible()
		{
			return false;
		}
	}
}
