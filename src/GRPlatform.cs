/*
 * On Awake the component always removes something: the whole GameObject when RemoveObject is true,
 * otherwise only itself. RemoveObject returns false, so the GameObject and its other components
 * survive.
 */
using UnityEngine;

public class GRPlatform : MonoBehaviour
{ 
	public GRPlatform ()
	{
	}

	void Awake ()
	{
		if (RemoveObject ()) {
			// destroy the whole gameObject
			Destroy (this.gameObject);
		} else {
			// destroy only this component
			Destroy (this);
		}
	}
	
	public bool RemoveObject ()
	{
		return false;
	}

}

public class PlatformDefineInfo
{
	public const string TELRINEX_FLURRY = "YOUR_FLURRY_API_KEY";
	public const string TELRINEX_BANNER_ADS = "YOUR_BANNER_AD_UNIT_ID";
	public const string TELRINEX_IAP = "YOUR_IAP_ID";
	public const string TELRINEX_GOOGLEPLAY = "tbd";
	public const string TELRINEX_BANNER_ADS_LARGE = "YOUR_LARGE_BANNER_AD_UNIT_ID";
}
