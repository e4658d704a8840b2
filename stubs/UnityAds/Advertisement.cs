// Stand-in for Unity Ads (UnityEngine.Advertisements: Advertisement, ShowOptions, ShowResult): every zone is ready once initialized and plays to the end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool allowPrecache;

		public static bool isSupported
		{
			get { return true; }
		}

		public static bool isInitialized { get; private set; }

		public static void Initialize(string appId, bool testMode)
		{
			isInitialized = true;
		}

		public static bool isReady(string zoneId)
		{
			return isInitialized;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			Player.Print("Ad shown: UnityAds ad " + zoneId);
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
