using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Adaptor for Unity Ads on Android. Readiness is read from the SDK for each zone, so the cache
/// calls do nothing, and the location argument is only passed back in reports.
/// </summary>
public class EvroNorUnityAds : ScriptableObject, DrameDor.AdAdaptor
{
	// Unity ADs keeps track of ready states
	// Init() wraps the unity ads intialize
	
	public void Init ()
	{
		// Initializes only once, and only where the platform supports it.
		if(!Advertisement.isInitialized && Advertisement.isSupported)
		{
			Advertisement.allowPrecache = true;
			Advertisement.Initialize (DrameDor.AdServiceSettings.getUnityAndroidAdsId(), false);
		}
	}

	public void CacheInterstitial (string location)
	{
	}

	public bool HasInterstitial (string location)
	{
		// Every location maps to the single "pictureZone".
		return Advertisement.isReady("pictureZone");
	}

	public void ShowInterstitial (string location)
	{
		if(Advertisement.isReady("pictureZone"))
		{
			// making a resultCallback variable, so we can do more then one thing at a time.
			// Look up Unity Ads HandleShowResult() for the example, but some games might need
			// custom stuff, so the variable gives us that power
			Advertisement.Show("pictureZone", new ShowOptions {
				pause = true,
				resultCallback = result => {
					Debug.Log(result.ToString());
					switch (result)
					{
					case ShowResult.Failed:
						// Ad draw Failed, No Biggie, didn't get shown
						DrameDor.AdServiceSDK.ShowInterstitialFailed(location);
						break;
					case ShowResult.Finished:
						// Ad Shown, successfully AND completed the entire ad, -.-;
						DrameDor.AdServiceSDK.ShowInterstitialSuccess(location);
						break;
					case ShowResult.Skipped:
						// Ad was skipped.  "Gasp this person is so evil" = ( Doesn't happen in Interstitial yet
						DrameDor.AdServiceSDK.ShowInterstitialSuccess(location);
						break;
					}
				}
			});
		}
		else
		{
			Debug.Log("UnityAds are not ready");
			DrameDor.AdServiceSDK.ShowInterstitialFailed(location);
		}
	}

	public void CacheRewardedVideo (string location)
	{
	}

	public bool HasRewardedVideo (string location)
	{
		// Android rewarded videos use "rewardedVideoZone"; the iOS adaptor uses a different zone
		// name.
		return Advertisement.isReady("rewardedVideoZone");
	}

	public void ShowRewardedVideo (string location)
	{
		if(Advertisement.isReady("rewardedVideoZone"))
		{
			// making a resultCallback variable, so we can do more then one thing at a time.
			// Look up Unity Ads HandleShowResult() for the example, but some games might need
			// custom stuff, so the variable gives us that power
			Advertisement.Show("rewardedVideoZone", new ShowOptions {
				pause = true,
				resultCallback = result => {
					Debug.Log(result.ToString());
					switch (result)
					{
				case ShowResult.Failed:
						// Ad draw Failed, No Biggie, didn't get shown
						DrameDor.AdServiceSDK.ShowRewardedVideoFailed(location);
						break;
					case ShowResult.Finished:
						// Ad Shown, successfully AND completed the entire ad, -.-;
						DrameDor.AdServiceSDK.CompletedRewardedVideoSuccess(location);
						break;
					case ShowResult.Skipped:
						// Ad was skipped.  "Gasp this person is so evil" = (
						DrameDor.AdServiceSDK.ShowRewardedVideoSuccess(location);
						break;
					}
				}
			});
		}
		else
		{
			Debug.Log("UnityAds video is not ready");
			DrameDor.AdServiceSDK.ShowRewardedVideoFailed(location);
		}
	}

}
