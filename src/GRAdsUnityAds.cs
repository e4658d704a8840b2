using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Adaptor for Unity Ads on iOS. It matches the Android version except for the ID getter and the
/// rewarded zone name.
/// </summary>
public class GRAdsUnityAds : ScriptableObject, DrameDor.AdAdaptor
{
	// Unity ADs keeps track of ready states
	// Init() wraps the unity ads intialize
	
	public void Init ()
	{
		
		if(!Advertisement.isInitialized && Advertisement.isSupported)
		{
			Advertisement.allowPrecache = true;
			// Uses the iOS Unity Ads ID, not the Android one.
			Advertisement.Initialize (DrameDor.AdServiceSettings.getUnityAdsId(), false);
		}
	}
	
	public void CacheInterstitial (string location)
	{
	}
	
	public bool HasInterstitial (string location)
	{
		return Advertisement.isReady("pictureZone");
	}
	
	public void ShowInterstitial (string location)
	{
		 Debug.Log("SHOW UNITY!!!!!!");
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
			 					Debug.Log("FAILED!");
						DrameDor.AdServiceSDK.ShowInterstitialFailed(location);
						break;
					case ShowResult.Finished:
						// Ad Shown, successfully AND completed the entire ad, -.-;
						DrameDor.AdServiceSDK.ShowInterstitialSuccess(location);
						    Debug.Log("Finished!");
						break;
					case ShowResult.Skipped:
						// Ad was skipped.  "Gasp this person is so evil" = ( Doesn't happen in Interstitial yet
						DrameDor.AdServiceSDK.ShowInterstitialSuccess(location);
						    Debug.Log("Skipped!");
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
		// iOS rewarded videos use "incentivisedVideoZone".
		return Advertisement.isReady("incentivisedVideoZone");
	}
	
	public void ShowRewardedVideo (string location)
	{
		if(Advertisement.isReady("incentivisedVideoZone"))
		{
			// making a resultCallback variable, so we can do more then one thing at a time.
			// Look up Unity Ads HandleShowResult() for the example, but some games might need
			// custom stuff, so the variable gives us that power
			Advertisement.Show("incentivisedVideoZone", new ShowOptions {
				pause = true,
				resultCallback = result => {
					Debug.Log(result.ToString());
					switch (result)
					{
					case ShowResult.Failed:
						// Ad draw Failed, No Biggie, didn't get shown
						  Debug.Log("FAILED!");		
						DrameDor.AdServiceSDK.ShowRewardedVideoFailed(location);
						break;
					case ShowResult.Finished:
						// Ad Shown, successfully AND completed the entire ad, -.-;
						DrameDor.AdServiceSDK.CompletedRewardedVideoSuccess(location);
						  Debug.Log("Finished!");
						break;
					case ShowResult.Skipped:
						// Ad was skipped.  "Gasp this person is so evil" = (
						DrameDor.AdServiceSDK.ShowRewardedVideoSuccess(location);
						  Debug.Log("Skipped!");
						break;
					}
				}
			});
		}
		else
		{
			Debug.Log("UnityAds video is not ready");
			// When no video is ready, the failure is reported right away and no result callback
			// will follow.
			DrameDor.AdServiceSDK.ShowRewardedVideoFailed(location);
		}
	}
}
