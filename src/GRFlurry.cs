/*
 * Sets up Flurry analytics once per run: Initialize creates a persistent object whose pause and
 * quit callbacks end or restart the Flurry session, starts the session, and on the first launch
 * logs a first-run event and a Game Analytics new user. A static flag keeps session starts and
 * ends from repeating.
 */
using UnityEngine;
using System.Collections.Generic;

public class GRFlurry : MonoBehaviour
{
	public const string FIRST_RUN = "firstRun";
	public const string GAME_PLAYED = "gamePlayed";
	public const string CHARACTER_SWITCHED = "characterSwitched";
	public const string STORE_VISITED = "storeVisited";
	public const string ITEM_PURCHASED = "itemPurchased";
	public const string REFILL_PURCHASED = "refillPurchased";

	static bool _sessionActive;

	static bool _initialized = false;
	
	public static void Initialize()
	{
		if(_initialized)
		{
			return;
		}
		_initialized = true;

		//add a component to take care of pausing/exiting the application
		GameObject obj = new GameObject();
		obj.AddComponent<GRFlurry>();
		obj.AddComponent<FlurryManager>();
		// Kept across scene loads, as Initialize runs only once.
		DontDestroyOnLoad(obj);

		//this sets _sessionActive and flips the session on
		ActivateSession(true);

		//log first run event
		bool firstRun = PlayerPrefs.GetInt(FIRST_RUN) == 0;
		// PlayerPrefs.GetInt returns 0 for a missing key, so this branch runs until the flag is
		// saved as 1.
		if(firstRun)
		{
			LogEvent(FIRST_RUN, false);
			// GA_User.NewUser is sent "at first runtime of the game".
			new GA_User().NewUser(GA_User.Gender.Unknown, null, null, null, null, "Android", SystemInfo.deviceModel, null, null, null);
			PlayerPrefs.SetInt(FIRST_RUN, 1);
		}
	}
		
	public static void LogEvent(string eventName, bool isTimed)
	{
		FlurryAndroid.logEvent(eventName, isTimed);
	}

	public static void LogEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed = false)
	{
		FlurryAndroid.logEvent(eventName, parameters, isTimed);
	}

	public static void EndTimedEvent(string eventName)
	{
		FlurryAndroid.endTimedEvent(eventName);
	}

	public static void EndTimedEvent(string eventName, Dictionary<string, string> parameters)
	{
		FlurryAndroid.endTimedEvent(eventName, parameters);
	}

	void OnApplicationPause(bool paused)
	{
		// Pausing ends the session and resuming starts it again.
		ActivateSession(!paused);
	}

	void OnApplicationQuit()
	{
		ActivateSession(false);
	}

	static void ActivateSession(bool active)
	{
		// Skipping a repeated state stops a second start or end call, such as a quit arriving
		// after a pause.
		if(_sessionActive == active)
		{
			return;
		}
		_sessionActive = active;

		if(_sessionActive)
		{
			FlurryAndroid.onStartSession(PlatformDefineInfo.TELRINEX_FLURRY, true, false);
		}
		else
		{
			FlurryAndroid.onEndSession();
		}
	}
}
