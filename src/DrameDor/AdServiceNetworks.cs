/*
 * Chooses the ad networks to try and steps through them. AdServiceMap turns a lowercase network
 * name into a ScriptableObject adaptor, creating and initialising each one once and then caching
 * it. AdServiceNetworkList draws a random order from weighted names with CalculateNetworkOrder.
 * Callers then walk that order with ResetNetworkOrder, CurrentNetwork and IncrementNetwork, and
 * track pending cache and show locations alongside it. AdServicePlacements keeps on/off flags per
 * placement, with a default for names it does not know.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace DrameDor
{
	public static class AdServiceMap
	{
        private static Dictionary<string,string> adNetworkClassMap;
        private static Dictionary<string,AdAdaptor> initiatedNetworks;
        
		public static void Init()
		{
            // Calling Init again replaces both dictionaries, so adaptors made earlier drop out of
            // the cache and are created anew on the next lookup.
            initiatedNetworks = new Dictionary<string,AdAdaptor>();
            
            adNetworkClassMap = new Dictionary<string, string>();
            
            adNetworkClassMap.Add( "chartboost", "EvroNorChartboost" );
            adNetworkClassMap.Add( "unityads", "EvroNorUnityAds" );
            adNetworkClassMap.Add( "vungle", "EvroNorVungle" );
            adNetworkClassMap.Add( "flurry", "EvroNorFlurryAds" );
            // Both keys name the same class, but the cache is keyed by name, so "flurry" and
            // "flurryads" each get their own adaptor instance.
            adNetworkClassMap.Add( "flurryads", "EvroNorFlurryAds" );
            adNetworkClassMap.Add( "mopub", "EvroNorMopub" );
            
            //prepopulate known networks
            GetAdaptorClass( "chartboost" );
		}
        
        public static AdAdaptor GetAdaptorClass( string name )
		{
            // Names are lowercased before lookup, so "Chartboost" and "chartboost" reach the same
            // entry. Init runs lazily here and does not recurse, because it fills the map before
            // its own lookup.
            name = name.ToLower();
            
            if( adNetworkClassMap == null )
            {
                Init();
            }
            
            if( adNetworkClassMap.ContainsKey( name ) )
			{
                if( initiatedNetworks.ContainsKey( name ) )
                {
                    return initiatedNetworks[name];
                }
                else
                {
                    // The adaptor is created by class name, initialised and cached, so its Init
                    // runs once per cached name.
                    AdAdaptor adaptor = (ScriptableObject.CreateInstance( adNetworkClassMap[name] ) as AdAdaptor);
                    adaptor.Init();
                    initiatedNetworks.Add( name, adaptor );
                    return adaptor;
                }
			}
			// An unknown name is logged and gives null, which CurrentNetwork uses to drop that
			// entry from the order.
			Debug.Log( "AdService: no adaptor for " + name );
			return null;
		}
        
        private static bool SupportVungle()
        {
            return true;
        }
    }
    
    public class AdServiceNetworkList
    {
        List<string> countryCodes;
        Dictionary<string,int> rawNetworkOrder;
        List<string> networkOrder;
        int currentOrderIndex;
        System.Random randomNumber;
        List<string> cacheRequests;
        List<string> showRequests;
        
        public AdServiceNetworkList()
        {
            randomNumber = new System.Random();
            ClearAdData();
        }
        
        public void ClearAdData()
        {
            countryCodes = new List<string>();
            rawNetworkOrder = new Dictionary<string, int>();
            networkOrder = new List< string >();
            cacheRequests = new List< string >();
            showRequests = new List< string >();
            
            currentOrderIndex = 0;
        }
        
        public void AddCountryCode( string country )
        {
            countryCodes.Add( country.ToLower() );
        }
        
        public bool ContainsCountry( string country )
        {
            if( countryCodes.Contains( country.ToLower() ) )
            {
                return true;
            }
            return false;
        }
        
        public void AddRawNetwork( string network, int weight )
        {
            // Dictionary.Add throws ArgumentException if the same network name is added twice.
            rawNetworkOrder.Add( network, weight );
        }
        
        public void CalculateNetworkOrder()
        {
            // Each pass draws one network and removes it from rawNetworkOrder, so the raw weights
            // are used up and must be added again before another calculation.
            networkOrder = new List<string>();
            int count = rawNetworkOrder.Count;
            for( int i = 0; i < count; i ++ )
            {
                string foundNetwork = FindNextRandomLoop();
                if( !String.IsNullOrEmpty( foundNetwork ) )
                {
                    rawNetworkOrder.Remove( foundNetwork );
                }
            }
        }
        
        private string FindNextRandomLoop()
        {
            int totalWeightRemaining = 0;
            foreach( string networkID in rawNetworkOrder.Keys )
            {
                totalWeightRemaining += rawNetworkOrder[networkID];
            }
            
            // Weighted draw: with weights a=3 and b=1 the total is 4, so rand is 0 to 3. Rand 0 to
            // 2 falls under a's weight and picks a; rand 3 is reduced by 3 to 0 and picks b.
            int rand = randomNumber.Next( 0, totalWeightRemaining );
            foreach( string networkID in rawNetworkOrder.Keys )
            {
                // With a total weight of 0, the first remaining key is taken. This way zero-weight
                // networks still end up in the order, after the weighted ones.
                if( rand < rawNetworkOrder[networkID] || totalWeightRemaining == 0 )
                {
                    networkOrder.Add( networkID );
                    totalWeightRemaining -= rawNetworkOrder[networkID];
                    return networkID;
                }
                rand -= rawNetworkOrder[networkID];
            }
            return String.Empty;
        }
        
        public void AddSavedNetwork(string network)
        {
            networkOrder.Add( network );
        }
        
        public List<string> GetNetworkList()
        {
            return networkOrder;
        }
        
        public AdAdaptor ResetNetworkOrder()
        {
            currentOrderIndex = 0;
            return CurrentNetwork();
        }
        
        public AdAdaptor CurrentNetwork()
        {
            // Past the end, as after IncrementNetwork has returned false, this gives null.
            if( currentOrderIndex < 0 || currentOrderIndex >= networkOrder.Count )
            {
                return null;
            }
            AdAdaptor adaptor = AdServiceMap.GetAdaptorClass( networkOrder[currentOrderIndex] );
            
            if( adaptor == null )
            {
            	// An entry with no adaptor is removed and the index goes back to 0.
            	// ResetNetworkOrder then checks the new first entry and removes it too if it is
            	// unknown, but this call still returns null even if valid entries remain.
            	networkOrder.RemoveAt( currentOrderIndex );
            	ResetNetworkOrder();
            	return null;
            }
            
            return adaptor;
        }
        
        public bool IncrementNetwork()
        {
            // When this returns false the index stays past the end, so CurrentNetwork gives null
            // until ResetNetworkOrder.
            currentOrderIndex ++;
            if( currentOrderIndex < networkOrder.Count )
            {
                return true;
            }
            return false;
        }
        
        public bool IsCacheRequested( string location )
        {
            return cacheRequests.Contains( location );
        }
        
        public void AddCacheRequest( string location )
        {
            // Each location is kept at most once, so one RemoveCacheRequest clears it however
            // often it was added.
            if( !cacheRequests.Contains( location ) )
            {
                cacheRequests.Add( location );
            }
        }
        
        public void RemoveCacheRequest( string location )
        {
            if( cacheRequests.Contains( location ) )
            {
                cacheRequests.Remove( location );
            }
        }
        
        public bool IsShowRequested( string location )
        {
            return showRequests.Contains( location );
        }
        
        public void AddShowRequest( string location )
        {
            if( !showRequests.Contains( location ) )
            {
                showRequests.Add( location );
            }
        }
        
        public void RemoveShowRequest( string location )
        {
            if( showRequests.Contains( location ) )
            {
                showRequests.Remove( location );
            }
        }
        
        public void InitiateNetworks( int count )
        {
            // Adaptors are created for the first count names only; indexes past the end of the
            // list are skipped, so a larger count adds nothing.
            for( int i =0; i < count; i ++ )
            {
                if( i < networkOrder.Count )
                {
                    AdServiceMap.GetAdaptorClass( networkOrder[i] );
                }
            }
        }
    }
    
    public class AdServicePlacements
    {
        Dictionary<string,bool> placements;
        
        public AdServicePlacements()
        {
            placements = new Dictionary<string, bool>();
        }
        
        public Dictionary<string,bool> GetPlacementList()
        {
            return placements;
        }
        
        public void AddPlacement(string name, bool on)
        {
            // Adding the same placement name twice throws ArgumentException.
            placements.Add( name, on );
        }
        
        public bool PlacementAvailable( string name, bool showIfNotInList = true )
        {
            // A listed placement returns its stored flag; any other name returns showIfNotInList,
            // which is true unless the caller passes false.
            if( placements.ContainsKey(name) )
            {
              return placements[name];  
            }
            return showIfNotInList;
        }
    }
}
