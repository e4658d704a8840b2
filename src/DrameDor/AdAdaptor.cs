namespace DrameDor
{
	// One ad network as the ad service drives it; each adaptor is a ScriptableObject.
	public interface AdAdaptor
	{
		void Init();
		void CacheInterstitial( string location );
		bool HasInterstitial( string location );
		void ShowInterstitial( string location );
		void CacheRewardedVideo( string location );
		bool HasRewardedVideo( string location );
		void ShowRewardedVideo( string location );
	}
}
