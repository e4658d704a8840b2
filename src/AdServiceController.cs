/*
 * Wraps the static AdService calls in one persistent object that throttles interstitials and
 * passes rewarded-video results back to the caller. A non-forced interstitial show only goes
 * through after MINIMUM_REQUESTS requests and MINIMUM_TIME seconds of real time, and each such
 * show restarts both counters. Caching checks the same gates without counting. All state is
 * static, so every caller shares one count, one deadline and one pending video callback.
 */
using UnityEngine;
using DrameDor;
using System.Collections;

public class AdServiceController : MonoBehaviour {

    private static AdServiceController instance = null;

    private const int MINIMUM_REQUESTS = 3;
    private const float MINIMUM_TIME = 120;

    private static int _requestCount = 0;
    private static float _nextShowTime;

    private static System.Action<bool> _videoCallback;

    private static int _hasVideoFailedCount = 0;
    private static bool waitingForInit = false;
    

	// Use this for initialization
	void Awake ()
	{
        // A second copy destroys itself, so the static state and event subscription belong to the
        // first object only.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            AdService.Init();
            waitingForInit = true;

            _requestCount = 0;
            _nextShowTime = Time.realtimeSinceStartup + MINIMUM_TIME;
            _hasVideoFailedCount = 0;
        }
        else
            Destroy(gameObject);
	}

    void OnEnable()
    {
        AdService.completedRewardDel += new AdService.CompletedRewardedVideo(videoCompleted);
    }

    void OnDisable()
    {
        AdService.completedRewardDel -= new AdService.CompletedRewardedVideo(videoCompleted);
    }

    public static bool HasInterstitial(string location)
    {
        return AdService.HasInterstitial(location);
    }

    public static void CacheInterstitialAd(string location, bool force = false)
    {
        if (!force)
        {
            if (_requestCount < MINIMUM_REQUESTS)
                return;
            if (Time.realtimeSinceStartup < _nextShowTime)
                return;
        }

        AdService.CacheInterstitial(location);
    }

    public static void ShowInterstitialAd(string location, bool force = false)
    {
        if (!force)
        {
            // Trace: calls one to three raise the count to 3 and return; the fourth shows if the
            // deadline has passed, otherwise it returns without counting, so the first call after
            // the deadline shows.
            if (_requestCount < MINIMUM_REQUESTS)
            {
                _requestCount++;
                return;
            }
            if (Time.realtimeSinceStartup < _nextShowTime)
                return;
            _requestCount = 0;
            _nextShowTime = Time.realtimeSinceStartup + MINIMUM_TIME;
        }
        AdService.ShowInterstitial(location);
    }

    public static void CacheAndShowInterstitialAd(string location)
    {
        // Runs the coroutine on the instance, so Awake must have run; each call made while waiting
        // starts its own wait.
        if (waitingForInit)
            instance.StartCoroutine(instance.WaitForInit(location));
        else
            AdService.CacheAndShowInterstitial(location);
    }

    IEnumerator WaitForInit(string location)
    {
        while (!AdServiceSDK.isInitiated)
            yield return 5;

        waitingForInit = false;
        AdService.CacheAndShowInterstitial(location);
    }

    public static bool HasRewardedVideo()
    {
        bool hasVideo = AdService.HasRewardedVideo("sz2reward");
        // Misses are counted in total, since a hit does not reset the count; every fifth miss
        // reports a failed cache and starts again.
        if (!hasVideo)
        {
            _hasVideoFailedCount++;
            if (_hasVideoFailedCount > 4)
            {
                AdServiceSDK.CacheRewardedVideoFailed("sz2reward");
                _hasVideoFailedCount = 0;
            }
        }
        return hasVideo;
    }

    public static void CacheRewardedVideo()
    {
        AdService.CacheRewardedVideo("sz2reward");
    }

    public static void ShowRewardedVideo(System.Action<bool> callback)
    {
        _videoCallback = callback;
        AdService.ShowRewardedVideo("sz2reward");
    }

    void videoCompleted(string location, bool completed)
    {
        // The callback stays stored after it runs, so later completion events also reach it until
        // ShowRewardedVideo replaces it.
        if (_videoCallback != null)
            _videoCallback(completed);
    }
}
