/*
 * Creates one MoPub bottom-centre banner sized for tablet or phone, then shows or hides it, with
 * static flags stopping repeat setup and redundant show or hide calls.
 */
using UnityEngine;

public class GRBannerAd : MonoBehaviour
{
	static bool _isTablet;
	static bool _showingAd;

	static bool _initialized = false;
		
	public static void Initialize(bool testing = false)
	{
		if(_initialized)
		{
			return;
		}
		_initialized = true;

		_isTablet = isTablet();
		if(_isTablet)
		{
			MoPubAndroid.createBanner("YOUR_MOPUB_TABLET_AD_UNIT_ID", MoPubAdPlacement.BottomCenter);
		}
		else
		{
			MoPubAndroid.createBanner("YOUR_MOPUB_PHONE_AD_UNIT_ID", MoPubAdPlacement.BottomCenter);
		}
	}

	public static void CreateBanner()
	{
		if(_showingAd)
		{
			return;
		}
		_showingAd = true;
		// Passing false to hideBanner reveals the banner created in Initialize.
		MoPubAndroid.hideBanner(false);
	}
	
	public static void DestroyBanner()
	{
		if(!_showingAd)
		{
			return;
		}
		_showingAd = false;
		MoPubAndroid.hideBanner(true);
	}
	
	public static void ShowMoreApps ()
	{
		Application.OpenURL("http://market.android.com/developer?pub=TelriNex");
	}

	private static float SimplifyRatio(float ratio)
	{
		return Mathf.Floor( ratio * 10 );
	}

	public static bool isTablet()
	{
		float dpi = Screen.dpi;
		// A non-positive dpi falls back to 264 so the inch sizes stay finite.
		if(dpi <= 0) dpi = 264;
		float w = Screen.width / dpi;
		float h = Screen.height / dpi;
		// d is the screen diagonal in inches; 1536 x 2048 at 264 dpi gives about 9.7.
		float d = Mathf.Sqrt( Mathf.Pow(w,2) + Mathf.Pow(h,2) );
	
		// Checks for a minimum physical size of 7 inches.
		// Threshold is 7.1f though, since the CSV's 1080 x 1920 Nexus 7 has a diagonal of 7.08661417 for some reason...
		return (d >= 7.1f);
	}
}
