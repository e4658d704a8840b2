/*
 * Exposes the ad SDK as static calls on one persistent Unity object. The Instance getter creates
 * that object on first use, and Init builds the AdServiceSDK from the Android config URL and file
 * name. Every other static method passes its location string on to that SDK. Init must run before
 * any cache, check or show call, since they all read adServiceSDK from the instance.
 */
using UnityEngine;
using DrameDor;


public class AdService : MonoBehaviour
{
    public delegate void CompletedRewardedVideo( string location, bool completedView );
    public static CompletedRewardedVideo completedRewardDel;

    private AdServiceSDK adServiceSDK;
    private static AdService instance;
    public static AdService Instance
    {
        get
        {
            // The component is added by type name and the object survives scene loads, so later
            // calls reuse this instance for as long as it exists.
            if( instance == null )
            {
                GameObject gameObject = new GameObject( "AdService" );
                instance = gameObject.AddComponent( "AdService" ) as AdService;
                DontDestroyOnLoad( instance.gameObject );
            }
            return instance;
        }
    }

    public static void Init()
    {
		string url = AdServiceSettings.getAndroidConfigUrl();
		string file = "androidAdconfig";
        Instance.adServiceSDK = new AdServiceSDK( Instance, url, file );
    }
    
    public static void CacheInterstitial( string location )
    {
        Instance.adServiceSDK.CacheInterstitial( location, true );
    }
    
    public static bool HasInterstitial( string location )
    {
        return Instance.adServiceSDK.HasInterstitial( location );
    }
    
    public static void ShowInterstitial( string location )
    {
        Instance.adServiceSDK.ShowInterstitial( location, true );
    }
    
    public static void CacheAndShowInterstitial( string location )
    {
        Instance.adServiceSDK.CacheAndShowInterstitial( location );
    }
    
    // rewarded
    public static void CacheRewardedVideo( string location )
    {
        Instance.adServiceSDK.CacheRewardedVideo( location, true );
    }
    
    public static bool HasRewardedVideo( string location )
    {
        return Instance.adServiceSDK.HasRewardedVideo( location );
    }
    
    public static void ShowRewardedVideo( string location )
    {
        Instance.adServiceSDK.ShowRewardedVideo( location, true );
    }
}
