using System.Collections;
using System.IO;
using System.Linq;
using DrameDor;
using Host;
using UnityEngine;
using Xunit;

public class AdsTests : EngineTest
{
	static readonly string[] WinLab1 = { "down 3 -6", "up", "wait 8" };
	int configs;

	// A start of the host on the save folder; url replaces the shipped config download (a file the test wrote, or a missing one).
	void Start(string url = null)
	{
		Player.Reset(dir);
		Player.Output = lines.Add;
		if (url != null)
		{
			Resources.Load<AdServiceSettings>("AdServiceSettings").configAndroidUrl = url;
		}
		Commands.Start();
		Run("wait 0.1");
	}

	// A config to download (a new version each time), its interstitial groups given, the rest as shipped (or no rewarded-video list).
	string Config(string interstitial, string placement = "\"startup\": 1", bool incentive = true)
	{
		string file = Path.Combine(dir, "config" + ++configs + ".txt");
		File.WriteAllText(file, "{ \"version\": \"t" + configs + "\", \"interstitial\": [" + interstitial + "], " + (incentive ? "\"incentive\": [{ \"country\": [\"ALL\"], \"networks\": { \"chartboost\": 1 } }], " : "") + "\"placement\": {" + placement + "} }");
		return "file://" + file;
	}

	string Missing { get { return "file://" + Path.Combine(dir, "missing.txt"); } }
	static string Saved { get { return new FileHelper("drameDorConfig").Load(null); } }
	int Count(string line) { return lines.Count(l => l.StartsWith(line)); }

	[Fact]
	public void AdsShowAtStartOnTheMenuAndOnReturnFromALevel()
	{
		Start();
		Assert.Equal(1, Count("Ad shown: MoPub banner"));
		Assert.Contains("Ad shown: Chartboost interstitial startup", lines);
		Assert.Contains("\"version\":\"2\"", Saved);
		// The banner hides in play and comes back on the pause screen.
		PlayLab1();
		Run("tap Pause", "wait 1");
		Assert.Equal(2, Count("Ad shown: MoPub banner"));
		Run("tap Exit", "wait 3");
		Assert.Equal("Ad shown: Chartboost interstitial mainmenu", lines.Last());
	}

	[Fact]
	public void ConfigComesFromTheDownloadTheSavedCopyOrTheBundledFallback()
	{
		// No download, no saved copy: the bundled config, which switches the start-up ad off.
		Start(Missing);
		Assert.Contains(lines, l => l.StartsWith("Couldn't open file"));
		Assert.Equal(0, Count("Ad shown: Chartboost interstitial"));
		Assert.False(AdService.HasInterstitial("startup"));
		Assert.True(AdService.HasInterstitial("mainmenu"));
		Assert.Contains("\"version\":\"1\"", Saved);
		// The download replaces it, then stays in use when the next download fails.
		lines.Clear();
		Start();
		Assert.Contains("Ad shown: Chartboost interstitial startup", lines);
		Assert.Contains("\"version\":\"2\"", Saved);
		lines.Clear();
		Start(Missing);
		Assert.Contains(lines, l => l.StartsWith("Couldn't open file"));
		Assert.Contains("Ad shown: Chartboost interstitial startup", lines);
	}

	[Fact]
	public void NetworksAreOrderedByWeightForTheCountryGroup()
	{
		int first = 0;
		for (int i = 0; i < 400; i++)
		{
			AdServiceNetworkList list = new AdServiceNetworkList();
			list.AddRawNetwork("mopub", 3);
			list.AddRawNetwork("chartboost", 1);
			list.CalculateNetworkOrder();
			first += list.GetNetworkList()[0] == "mopub" ? 1 : 0;
		}
		Assert.InRange(first, 240, 360);
		// A network of weight 0 comes after the weighted ones.
		for (int i = 0; i < 20; i++)
		{
			AdServiceNetworkList list = new AdServiceNetworkList();
			list.AddRawNetwork("mopub", 1);
			list.AddRawNetwork("vungle", 0);
			list.AddRawNetwork("chartboost", 1);
			list.CalculateNetworkOrder();
			Assert.Equal("vungle", list.GetNetworkList()[2]);
		}
		// The device's country (US) picks its group, others fall back to "ALL".
		string all = "{ \"country\": [\"ALL\"], \"networks\": { \"chartboost\": 1 } }";
		Start(Config("{ \"country\": [\"CA\", \"US\"], \"networks\": { \"flurry\": 1 } }, " + all));
		Assert.Contains("Ad shown: Flurry interstitial startup", lines);
		lines.Clear();
		Start(Config("{ \"country\": [\"GB\"], \"networks\": { \"flurry\": 1 } }, " + all));
		Assert.Contains("Ad shown: Chartboost interstitial startup", lines);
	}

	[Fact]
	public void ANetworkThatFailsToCacheHandsOnToTheNext()
	{
		// No rewarded-video list: out of shots, the pause menu still closes past the fifth missing video.
		Start(Config("{ \"country\": [\"ALL\"], \"networks\": { \"chartboost\": 1 } }", incentive: false));
		Assert.Contains("ERROR reading incentive", lines);
		PlayLab1();
		Run("down -14 6", "up", "wait 1", "down -14 6", "up", "wait 1", "down -14 6", "up", "wait 2");
		for (int i = 0; i < 5; i++) Run("tap Pause", "wait 1", "tap Resume", "wait 1");
		Assert.Equal(1f, Time.timeScale);
		lines.Clear();
		// MoPub has no ad unit id for the placement: nothing loads.
		Start(Config("{ \"country\": [\"ALL\"], \"networks\": { \"mopub\": 1, \"chartboost\": 0 } }"));
		Assert.Contains("\"interstitial\":[\"mopub\",\"chartboost\"]", Saved);
		Assert.Contains("Ad shown: Chartboost interstitial startup", lines);
		lines.Clear();
		Start(Config("{ \"country\": [\"ALL\"], \"networks\": { \"mopub\": 1 } }"));
		Assert.Equal(0, Count("Ad shown: ") - Count("Ad shown: MoPub banner"));
	}

	[Fact]
	public void InGameAdShowsOnNextLevelAfterThreeRequestsAndTwoMinutes()
	{
		// Lab 1 won (its first two achievements closed), Next (one request), then out through the pause menu, three times in under two minutes.
		string[] next = { "tap Next", "wait 3", "tap Pause", "wait 1", "tap Exit", "wait 3", "tap 1", "wait 3" };
		Start();
		PlayLab1();
		Run(WinLab1);
		Run("tap AchievementPopup", "wait 1", "tap AchievementPopup", "wait 1");
		Run(next.Concat(WinLab1).Concat(next).Concat(WinLab1).Concat(next).ToArray());
		Assert.Equal(3, Count("Ad shown: Chartboost interstitial mainmenu"));
		Assert.Equal(0, Count("Ad shown: Chartboost interstitial ingame"));
		// The fourth ends past 120 s: the ad is cached on the complete screen (with its banner) and shown on Next.
		lines.Clear();
		Run("wait 80");
		Run(WinLab1);
		Assert.Equal(1, Count("Ad shown: MoPub banner"));
		Run("tap Next", "wait 1");
		Assert.Equal(1, Count("Ad shown: Chartboost interstitial ingame"));
	}

	[Fact]
	public void AnalyticsLogFirstRunStoreCharacterAndGamePlayed()
	{
		Start();
		Assert.Equal(1, Count("Flurry: firstRun"));
		Assert.Contains("GameAnalytics: GA_User {device=" + SystemInfo.deviceModel + ", platform=Android}", lines);
		Run("tap Store", "wait 1", "tap StoreBack", "wait 1", "tap Character", "wait 1");
		Assert.Contains("Flurry: storeVisited {currentTheme=-1, currentLevel=-1, attempts=0}", lines);
		PlayLab1();
		Assert.Contains("Flurry: characterSwitched {character=1}", lines);
		Run(WinLab1);
		Assert.Contains("Flurry: gamePlayed {theme=1, level=0, completed=True, score=7000, stars=3, zombiesKilled=1, zombiesInLevel=1, character=1, airstrike=False, attempts=0}", lines);
		// Replay after the win: the won attempt is not logged again.
		Run("tap AchievementPopup", "wait 1", "tap AchievementPopup", "wait 1", "tap Replay", "wait 1");
		Assert.Equal(1, Count("Flurry: gamePlayed"));
		// Back on the menu, Exit still ends the session begun on the first one.
		Run("tap Pause", "wait 1", "tap Exit", "wait 3", "key Escape", "wait 1", "key Escape", "wait 1", "tap Exit");
		Assert.Equal("Flurry: session end", lines.Last());
		lines.Clear();
		Start();
		Assert.Equal(0, Count("Flurry: firstRun") + Count("GameAnalytics"));
	}

	[Fact]
	public void NewUserQueuesOnlyTheFieldsGiven()
	{
		new GA_User().NewUser(GA_User.Gender.Unknown, null, null);
		Assert.Empty(GA_Queue.Items);
		new GA_User().NewUser(GA_User.Gender.Female, 0, 0);
		Hashtable user = GA_Queue.Items.Single().Parameters;
		Assert.Equal(2, user.Count);
		Assert.Equal('F', user["gender"]);
		Assert.Equal("0", user["friend_count"]);
	}
}
