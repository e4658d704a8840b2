/*
 * Chooses, per device country, an ordered list of ad networks for interstitials and another for
 * rewarded videos, plus a set of enabled placement locations, and sends cache, check and show
 * requests to the current network of each list. The constructor loads the last saved config, then
 * a coroutine downloads a new one and uses a bundled default only when nothing was saved. After
 * that it starts the lists and sets isInitiated. Network adapters report results through the
 * static callbacks, which reach the live object through instance. A failure moves a list to its
 * next network and retries, while a success or running out of networks drops the pending request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

namespace DrameDor
{
	public class AdServiceSDK
	{
		/// <summary>
		/// Version read from the saved file; DecodeJson skips a downloaded config whose version
		/// equals it.
		/// </summary>
		private string savedConfigVersion = string.Empty;
		private static string configFileName = "drameDorConfig";
		private static string configPW = "dramedor";
		
		/// <summary>
		/// Set by the constructor so the static callbacks can reach the live lists; a second
		/// construction replaces it.
		/// </summary>
		private static AdServiceSDK instance;
		private AdServiceNetworkList interstitialNetwork;
		private AdServiceNetworkList incentiveNetwork;
		
		private AdServicePlacements adServicePlacements;
		/// <summary>
		/// Reset to false by the constructor and set true only at the end of DownloadConfigFile,
		/// whether or not the download worked.
		/// </summary>
		public static bool isInitiated = false;
		
		private string configURL;
		private string defaultConfigFileName;
		private AdService adService;
		
		public AdServiceSDK(AdService service, string url, string defaultConfigName)
		{
			instance = this;
			defaultConfigFileName = defaultConfigName;
			isInitiated = false;
			adService = service;
			configURL = url;
			AdServiceMap.Init();


			// The saved config is loaded before the coroutine starts, so lists and placements
			// exist while the download runs, and the result tells the coroutine whether a bundled
			// default is needed.
			bool hasSavedConfig = LoadCurrentConfigFile();
			
			adService.StartCoroutine(DownloadConfigFile(hasSavedConfig));
		}


		/// <summary>
		/// Rebuilds the lists from the saved file, which holds plain network names in order rather
		/// than country groups, and returns true only when the file gave a non-empty string.
		/// </summary>
		private bool LoadCurrentConfigFile()
		{
			FileHelper fileHelper = new FileHelper(configFileName);
			string json = fileHelper.Load(configPW);

			// Created whether or not a file exists, so adServicePlacements is set before any
			// request method reads it.
			adServicePlacements = new AdServicePlacements();

			if(!string.IsNullOrEmpty(json))
			{
				Dictionary<string, object> dict = Json.Deserialize(json) as Dictionary<string, object>;

				if(dict.ContainsKey("version"))
				{
					savedConfigVersion = dict["version"].ToString();
				}

				if(dict.ContainsKey("interstitial"))
				{
					List<object> networkList = dict["interstitial"] as List<object>;
					
					interstitialNetwork = new AdServiceNetworkList();
					for(int i = 0; i < networkList.Count; i++)
					{
						interstitialNetwork.AddSavedNetwork(networkList[i].ToString());
					}
					
					interstitialNetwork.ResetNetworkOrder();
				}
				
				if(dict.ContainsKey("incentive"))
				{
					List<object> networkList = dict["incentive"] as List<object>;
					
					incentiveNetwork = new AdServiceNetworkList();
					for(int i = 0; i < networkList.Count; i++)
					{
						incentiveNetwork.AddSavedNetwork(networkList[i].ToString());
					}
					
					incentiveNetwork.ResetNetworkOrder();
				}

				// "placement" is the key SaveCurrentConfigFile writes.
				if(dict.ContainsKey("placement"))
				{
					Dictionary<string, object> placements = dict["placement"] as Dictionary<string, object>;
					
					foreach(string key in placements.Keys)
					{
						// A placement value of 0 turns the location off, and any other integer
						// turns it on. The saved file holds the bools SaveCurrentConfigFile wrote.
						adServicePlacements.AddPlacement(key, placements[key] is bool ? (bool)placements[key] : int.Parse(placements[key].ToString()) != 0);
					}
				}

				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Writes the chosen lists and placements under the keys LoadCurrentConfigFile reads.
		/// Nothing is written unless both lists exist, so a config lacking either type leaves the
		/// old file in place.
		/// </summary>
		private void SaveCurrentConfigFile(string version)
		{
			FileHelper fileHelper = new FileHelper(configFileName);

			if(interstitialNetwork != null && incentiveNetwork != null)
			{
				Dictionary<string, object> dict = new Dictionary<string, object>();
				dict.Add("version", version);
				dict.Add("interstitial", interstitialNetwork.GetNetworkList());
				dict.Add("incentive", incentiveNetwork.GetNetworkList());
				dict.Add("placement", adServicePlacements.GetPlacementList());
				
				string json = Json.Serialize(dict);
				
				fileHelper.Save(json, configPW);
			}
		}
    /// <summary>
    /// Runs as a coroutine on adService; the yield resumes once the WWW request for configURL has
    /// ended.
    /// </summary>
    private IEnumerator DownloadConfigFile(bool hasSavedConfig)
		{
			WWW www = new WWW(configURL);
			yield return www;
			
			// check for errors
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.Log(www.error);

				// A failed download falls back to the bundled TextAsset only when no saved config
				// was loaded; otherwise the saved lists stay in use.
				if(!hasSavedConfig)
				{
					TextAsset defaultConfig = Resources.Load(defaultConfigFileName, typeof(TextAsset)) as TextAsset;
					
					if(defaultConfig != null && !string.IsNullOrEmpty(defaultConfig.text))
					{
						DecodeJson(defaultConfig.text);
					}
				}
			}
			else
			{
				DecodeJson(www.text);
			}
			
			// The lists are started here after any decode, whether their data came from the saved
			// file, the download or the default; a list that is still null is skipped.
			if(interstitialNetwork != null)
			{
				interstitialNetwork.InitiateNetworks(2);
			}
			
			if(incentiveNetwork != null)
			{
				incentiveNetwork.InitiateNetworks(2);
			}
			
			isInitiated = true;
		}
		
		/// <summary>
		/// Parses a full config: for each ad type it builds one list per country group, picks the
		/// group for the device country, orders it, and then saves the result. Each group holds a
		/// "country" array and a "networks" object.
		/// </summary>
		private void DecodeJson(string json)
		{
			string countryCode = DrameDorBinding.GetCountryCode();
			List<AdServiceNetworkList> interstitialNetworks = new List<AdServiceNetworkList>();
			List<AdServiceNetworkList> incentiveNetworks = new List<AdServiceNetworkList>();
			
			Dictionary<string, object> dict = Json.Deserialize(json) as Dictionary<string, object>;

			// A body that is no JSON object leaves the saved lists in use.
			if(dict == null)
			{
				return;
			}

			//check if JSON has changed since last update
			string version = string.Empty;
			// An unchanged version returns before anything is parsed or saved. A config without a
			// version is always parsed and saved with an empty version, so it is parsed again on
			// every launch.
			if(dict.ContainsKey("version"))
			{
				version = dict["version"].ToString();
				
				if(version.Equals(savedConfigVersion))
				{
					return;
				}
			}

			//Read interstitial info
			if(dict.ContainsKey("interstitial"))
			{
				List<object> networkList = dict["interstitial"] as List<object>;
				
				for(int i = 0; i < networkList.Count; i++)
				{
					AdServiceNetworkList adNetworkList = new AdServiceNetworkList();
					Dictionary<string, object> countryGroup = networkList[i] as Dictionary<string, object>;
					
					List<object> countries = countryGroup["country"] as List<object>;
					
					for(int j = 0; j < countries.Count; j++)
					{
						adNetworkList.AddCountryCode(countries[j].ToString());
					}
					
					Dictionary<string, object> networks = countryGroup["networks"] as Dictionary<string, object>;
					
					foreach(string key in networks.Keys)
					{
						// Each network's value goes through ToString and int.Parse, so a
						// fractional or non-numeric value throws.
						adNetworkList.AddRawNetwork(key, int.Parse(networks[key].ToString()));
					}
					
					interstitialNetworks.Add(adNetworkList);
				}
				
				// The first group whose country list holds the device code wins, and failing that
				// the first group listing "ALL". For example, with groups ["US","CA"] and ["ALL"],
				// a device reporting "DE" gets the second group. If neither matches, the field
				// becomes null and interstitial requests only log.
				interstitialNetwork = FindCountryInList(interstitialNetworks, countryCode);
				
				if( interstitialNetwork == null )
				{
					interstitialNetwork = FindCountryInList(interstitialNetworks, "ALL");
				}

				if( interstitialNetwork != null )
				{
					interstitialNetwork.CalculateNetworkOrder();
				}
			}
			else
			{
				Debug.Log("ERROR reading interstitial");
			}
			
			//Read incentive info
			if(dict.ContainsKey("incentive"))
			{
				List<object> networkList = dict["incentive"] as List<object>;
				
				for(int i = 0; i < networkList.Count; i++)
				{
					AdServiceNetworkList adNetworkList = new AdServiceNetworkList();
					Dictionary<string, object> countryGroup = networkList[i] as Dictionary<string, object>;
					
					List<object> countries = countryGroup["country"] as List<object>;
					
					for(int j = 0; j < countries.Count; j++)
					{
						adNetworkList.AddCountryCode(countries[j].ToString());
					}
					
					Dictionary<string, object> networks = countryGroup["networks"] as Dictionary<string, object>;
					
					foreach(string key in networks.Keys)
					{
						adNetworkList.AddRawNetwork(key, int.Parse(networks[key].ToString()));
					}
					
					incentiveNetworks.Add(adNetworkList);
				}
				
				incentiveNetwork = FindCountryInList(incentiveNetworks, countryCode);
				
				if( incentiveNetwork == null )
				{
					incentiveNetwork = FindCountryInList(incentiveNetworks, "ALL");
				}

				if( incentiveNetwork != null )
				{
					incentiveNetwork.CalculateNetworkOrder();
				}
			}
			else
			{
				Debug.Log("ERROR reading incentive");
			}

			//Read placements info
			if(dict.ContainsKey("placement"))
			{
				// Placements are replaced only when the config has a "placement" object; otherwise
				// the ones from the saved file stay.
				adServicePlacements = new AdServicePlacements();
				
				Dictionary<string, object> placements = dict["placement"] as Dictionary<string, object>;
				
				foreach(string key in placements.Keys)
				{
					adServicePlacements.AddPlacement(key, int.Parse(placements[key].ToString()) != 0);
				}
			}
			
			// The save stores the device-specific choice, which the next launch loads as plain
			// network names.
			SaveCurrentConfigFile(version);
		}
		
		/// <summary>
		/// Linear search that returns the first list containing the code, or null, so group order
		/// in the config decides ties.
		/// </summary>
		private AdServiceNetworkList FindCountryInList(List<AdServiceNetworkList> networkList, string country)
		{
			for(int j = 0; j < networkList.Count; j++)
			{ 
				if(networkList[j].ContainsCountry(country))
				{
					return networkList[j];
				}
			}
			
			return null;
		}

		public void CacheInterstitial(string location, bool newRequest = true)
		{
			if( interstitialNetwork == null )
			{
				Debug.Log("CacheInterstitial: interstitialNetwork is null");
				return;
			}

			// Locations that are not enabled in the placements are ignored without a log.
			if(adServicePlacements.PlacementAvailable(location))
			{
				bool addedNew = false;

					// Only the first request for a location resets the list to its first network
					// and records the request. A retry from CacheInterstitialFailed finds the
					// request already recorded and keeps the advanced network.
					if(!interstitialNetwork.IsCacheRequested(location))
					{
						interstitialNetwork.ResetNetworkOrder();
						interstitialNetwork.AddCacheRequest(location);
						addedNew = true;
					}
				
				if( interstitialNetwork.CurrentNetwork() != null )
				{
					interstitialNetwork.CurrentNetwork().CacheInterstitial(location);
				}
				else 
				{
					// With no current network the pending request is dropped, which also clears a
					// matching cache-and-show location.
					RemoveCacheRequest(interstitialNetwork, location);
					Debug.Log("AdService: Currentnetwork is null");
				}
			}
		}
		
		public bool HasInterstitial(string location)
		{
			if( interstitialNetwork == null )
			{
				Debug.Log("HasInterstitial: interstitialNetwork is null");
				return false;
			}

			if(adServicePlacements.PlacementAvailable(location))
			{
				if( interstitialNetwork.CurrentNetwork() != null )
				{
					return interstitialNetwork.CurrentNetwork().HasInterstitial(location);
				}
			}
			
			return false;
		}

		public void ShowInterstitial(string location, bool newRequest = true)
		{
			if( interstitialNetwork == null )
			{
				Debug.Log("ShowInterstitial: interstitialNetwork is null");
				return;
			}

			if(adServicePlacements.PlacementAvailable(location))
			{
				bool cacheRequested = interstitialNetwork.IsCacheRequested(location);

				// A fresh show with no pending cache request starts from the first network. A
				// pending request keeps the network that cached it, and a retry (newRequest false)
				// keeps the one IncrementNetwork moved to.
				if(newRequest && !cacheRequested)
				{
					interstitialNetwork.ResetNetworkOrder();
				}
				
				if( interstitialNetwork.CurrentNetwork() != null )
				{
					interstitialNetwork.CurrentNetwork().ShowInterstitial(location);
				}
				else 
				{
					RemoveCacheRequest(interstitialNetwork, location);
					Debug.Log("AdService: Currentnetwork is null");
				}
			}
		}

		/// <summary>
		/// Holds at most one location waiting to be shown once its interstitial is cached; a later
		/// call overwrites it, and RemoveCacheRequest clears it.
		/// </summary>
		private static string cacheAndShowInterstitial = string.Empty;
		public void CacheAndShowInterstitial(string location)
		{
			cacheAndShowInterstitial = location;
			
			CacheInterstitial(location);
		}
		
		public void CacheRewardedVideo(string location, bool newRequest = true)
		{
			if( incentiveNetwork == null )
			{
				Debug.Log("CacheRewardedVideo: incentiveNetwork is null");
				return;
			}

			if(adServicePlacements.PlacementAvailable(location))
			{
					if(!incentiveNetwork.IsCacheRequested(location))
					{
						incentiveNetwork.ResetNetworkOrder();
						incentiveNetwork.AddCacheRequest(location);
					}

				if( incentiveNetwork.CurrentNetwork() != null )
				{
					incentiveNetwork.CurrentNetwork().CacheRewardedVideo(location);
				}
				else 
				{
					RemoveCacheRequest(incentiveNetwork, location);
					Debug.Log("AdService: Currentnetwork is null");
				}
			}
		}
		
		public bool HasRewardedVideo(string location)
		{
			if( incentiveNetwork == null )
			{
				Debug.Log("HasRewardedVideo: incentiveNetwork is null");
				return false;
			}

			if(adServicePlacements.PlacementAvailable(location))
			{
				if( incentiveNetwork.CurrentNetwork() != null )
				{
					return incentiveNetwork.CurrentNetwork().HasRewardedVideo(location);
				}
			}
			
			return false;
		}
		
		public void ShowRewardedVideo(string location, bool newRequest = true)
		{
			if( incentiveNetwork == null )
			{
				Debug.Log("ShowRewardedVideo: incentiveNetwork is null");
				return;
			}
			
			if(adServicePlacements.PlacementAvailable(location))
			{
				bool cacheRequested = incentiveNetwork.IsCacheRequested(location);

				if(newRequest && !cacheRequested)
				{
					incentiveNetwork.ResetNetworkOrder();
				}
					
				if( incentiveNetwork.CurrentNetwork() != null )
				{
					incentiveNetwork.CurrentNetwork().ShowRewardedVideo(location);
				}
				else 
				{
					RemoveCacheRequest(incentiveNetwork, location);
					Debug.Log("AdService: Currentnetwork is null");
				}
			}
		}

		/// <summary>
		/// When IncrementNetwork returns true, the request is retried on the list's new current
		/// network with newRequest false; when it returns false, the request is dropped.
		/// </summary>
		public static void CacheInterstitialFailed(string location)
		{
			if(instance.interstitialNetwork.IncrementNetwork())
			{
				instance.CacheInterstitial(location, false);
			}
			else
			{
				RemoveCacheRequest(instance.interstitialNetwork, location);
			}
		}
		
		/// <summary>
		/// Shows the ad only when the cached location is the one CacheAndShowInterstitial is
		/// waiting for, then clears the wait.
		/// </summary>
		public static void CacheInterstitialSuccess(string location)
		{
			if(cacheAndShowInterstitial.Equals(location))
			{
				instance.ShowInterstitial(location, true);
				cacheAndShowInterstitial = string.Empty;
			}
		}
		
		public static void ShowInterstitialFailed(string location)
		{
			if(instance.interstitialNetwork.IncrementNetwork())
			{
				instance.ShowInterstitial(location, false);
			}
			else
			{
				RemoveCacheRequest(instance.interstitialNetwork, location);
			}
		}
		
		/// <summary>
		/// A shown interstitial ends the request, so the next cache or show for this location
		/// starts from the first network again.
		/// </summary>
		public static void ShowInterstitialSuccess(string location)
		{
			RemoveCacheRequest(instance.interstitialNetwork, location);
		}
		
		public static void CacheRewardedVideoFailed(string location)
		{
			if( instance.incentiveNetwork == null )
			{
				Debug.Log("CacheRewardedVideoFailed: incentiveNetwork is null");
				return;
			}

			if(instance.incentiveNetwork.IncrementNetwork())
			{
				instance.CacheRewardedVideo(location, false);
			}
			else
			{
				RemoveCacheRequest(instance.incentiveNetwork, location);
			}
		}
		
		public static void CacheRewardedVideoSuccess(string location)
		{
			
		}

		public static void ShowRewardedVideoFailed(string location)
		{
			if(instance.incentiveNetwork.IncrementNetwork())
			{
				instance.ShowRewardedVideo(location, false);
			}
			else
			{
				RemoveCacheRequest(instance.incentiveNetwork, location);
			}
		}
		
		/// <summary>
		/// Reports a displayed rewarded video to completedRewardDel with false.
		/// CompletedRewardedVideoSuccess reports the same location with true, so a listener may get
		/// both calls for one video.
		/// </summary>
		public static void ShowRewardedVideoSuccess(string location)
		{
			RemoveCacheRequest(instance.incentiveNetwork, location);

			if(AdService.completedRewardDel != null)
			{
				AdService.completedRewardDel(location, false);
			}
		}
		
		public static void CompletedRewardedVideoSuccess(string location)
		{
			RemoveCacheRequest(instance.incentiveNetwork, location);

			if(AdService.completedRewardDel != null)
			{
				AdService.completedRewardDel(location, true);
			}
		}

		/// <summary>
		/// Static so the callbacks can use it. It clears cacheAndShowInterstitial for a matching
		/// location even when it is called for the incentive list.
		/// </summary>
		private static void RemoveCacheRequest(AdServiceNetworkList networkList, string location)
		{
			if(cacheAndShowInterstitial.Equals(location))
			{
				cacheAndShowInterstitial = string.Empty;	
			}

			networkList.RemoveCacheRequest(location);
		}
	}
}
