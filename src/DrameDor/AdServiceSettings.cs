using System;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace DrameDor
{
	public class AdServiceSettings : ScriptableObject
	{
		private const string settingsAssetName = "AdServiceSettings";
		private const string settingsPath = "TelriNex/AdService/Resources";
		private const string settingsAssetExtension = ".asset";
		
		private static AdServiceSettings instance;

		[SerializeField]
		public List<MopubPlacement> mopubIds;
		[SerializeField]
		public List<MopubPlacement> mopubAndroidIds;

		[Serializable]
		public struct MopubPlacement
		{
			[SerializeField]
			public string placementName;
			[SerializeField]
			public bool tablet;
			[SerializeField]
			public string adId;
		}

		[SerializeField]
		public string configUrl = "https://adconfig.example/sz_adconfig.txt";
		[SerializeField,HideInInspector]
		public string chartboostAppId = "0";
		[SerializeField,HideInInspector]
		public string chartboostAppSecret = "0";
		[SerializeField]
		public string unityAdsId = "0";
		[SerializeField]
		public string vungleAdsId = "0";
		[SerializeField]
		public string flurryAdsId = "0";

  [SerializeField]
  public string configAndroidUrl = "https://adconfig.example/sz_android_adconfig.txt";
  [SerializeField,HideInInspector]
  public string chartboostAndroidAppId = "0";
  [SerializeField,HideInInspector]
  public string chartboostAndroidAppSecret = "0";
  [SerializeField]
  public string unityAdsAndroidId = "0";
  [SerializeField]
  public string vungleAdsAndroidId = "0";
  [SerializeField]
  public string flurryAdsAndroidId = "0";

		public AdServiceSettings()
		{
			
		}
		
		private static AdServiceSettings Instance
		{
			get
			{
				if(instance == null)
				{
					instance = Resources.Load(settingsAssetName) as AdServiceSettings;
					
					if(instance == null)
					{
						// If not found, autocreate the asset object.
						instance = CreateInstance<AdServiceSettings>();
					}
				}
				
				return instance;
			}
		}

		#region Config (shared)
		public static string getConfigUrl()
		{
			return Instance.configUrl;
		}
		#endregion

		#region Chartboost
		public void SetChartboostAppId(string appid)
		{
			chartboostAppId = appid;
			ChartboostSDK.CBSettings.Instance.SetIOSAppId(appid);
			DirtyEditor();
		}
		
		public void SetChartboostAppSecret(string secret)
		{
			chartboostAppSecret = secret;
			ChartboostSDK.CBSettings.Instance.SetIOSAppSecret(secret);
			DirtyEditor();
		}

      #endregion

      #region Unity Ads

      public static string getUnityAdsId()
      {
          return Instance.unityAdsId;
      }


      #endregion

      #region Vungle

      public static string getVungleId()
      {
          return Instance.vungleAdsId;
      }

      #endregion

      #region Flurry
      
      public static string getFlurryAdsId()
      {
          return Instance.flurryAdsId;
      }

      #endregion

      #region Mopub
      public static string getMopubId(string location, bool isTablet)
      {
          for (int i = 0; i < Instance.mopubIds.Count; i++)
          {
              if (Instance.mopubIds[i].placementName.Equals(location))
              {
                  if (isTablet == Instance.mopubIds[i].tablet)
                  {
                      return Instance.mopubIds[i].adId;
                  }
              }
          }
          return string.Empty;
      }

      #endregion

      #region Config (Android)
      public static string getAndroidConfigUrl()
      {
          return Instance.configAndroidUrl;
      }
      #endregion

      #region ChartboostAndroid
      public void SetChartboostAndroidAppId(string appid)
      {
          chartboostAndroidAppId = appid;
          ChartboostSDK.CBSettings.Instance.SetAndroidAppId(appid);
          DirtyEditor();
      }

      public void SetChartboostAndroidAppSecret(string secret)
      {
          chartboostAndroidAppSecret = secret;
          ChartboostSDK.CBSettings.Instance.SetAndroidAppSecret(secret);
          DirtyEditor();
      }

      #endregion

      #region Flurry Android

      public static string getFlurryAdsAndroidId()
      {
          return Instance.flurryAdsAndroidId;
      }

      #endregion

      #region Unity Ads Android

      public static string getUnityAndroidAdsId()
      {
          return Instance.unityAdsAndroidId;
      }


      #endregion

      #region Vungle Android

      public static string getVungleAndroidId()
      {
          return Instance.vungleAdsAndroidId;
      }

      #endregion

      #region MopubAndroid

      public static string getMopubAndroidId(string location, bool isTablet)
      {
          for (int i = 0; i < Instance.mopubAndroidIds.Count; i++)
          {
              if (Instance.mopubAndroidIds[i].placementName.Equals(location))
              {
                  if (isTablet == Instance.mopubAndroidIds[i].tablet)
                  {
                      return Instance.mopubAndroidIds[i].adId;
                  }
              }
          }
          return string.Empty;
      }
      #endregion

      private static void DirtyEditor()
		{
#if UNITY_EDITOR
			EditorUtility.SetDirty(Instance);
#endif
		}
	}
}
