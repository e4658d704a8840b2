/*
 * Checks the consumables (airstrikes, ammo refills and the rewarded video continue) and the store
 * screen, which here lists no items and cannot purchase. Every test starts from Commands.Start.
 * The counts at that point, one airstrike and two refills, come from a first-run grant. The last
 * test shows those counts are saved to the data folder and not granted again after a relaunch.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests : EngineTest
{
	public StoreTests()
	{
		Host.Commands.Start();
	}

	// Three shots into the sky, then long enough for the refill and video buttons to come up.
	void MissAll()
	{
		// Aiming at -14 6 misses every zombie, so three presses use up the level's shots.
		for (int i = 0; i < 3; i++) Run("down -14 6", "up", "wait 1");
		Run("wait 6");
	}

	static bool Active(string name)
	{
		return Player.ActiveObjects().Any(o => o.name == name);
	}

	[Fact]
	public void AirstrikeUsesTheOneOwnedFinishesWithOneStarThenTheStoreWhenNone()
	{
		PlayLab1();
		Run("tap Airstrike", "wait 0.5", "show");
		Assert.Contains("ConfirmTitle: use an airstrike?", lines);
		Run("tap Yes");
		Assert.Equal(0, ProgressKeeper.airstrikes);
		HashSet<AirstrikeBomb> bombs = new HashSet<AirstrikeBomb>();
		// The loop steps frame by frame, at most 900 times, until the level-complete menu shows.
		// The set collects every bomb seen, so bombs present across several frames count once.
		for (int i = 0; i < 900 && !InGameMenu.instance.levelCompleteMenu.activeSelf; i++)
		{
			Player.Step();
			bombs.UnionWith(Object.FindObjectsOfType(typeof(AirstrikeBomb)).Cast<AirstrikeBomb>());
		}
		Assert.Equal(30, bombs.Count);
		Assert.All(Object.FindObjectsOfType(typeof(Zombie)).Cast<Zombie>(), z => Assert.True(z.dead));
		// A win by airstrike earns just one star.
		Assert.Equal(1, ProgressKeeper.CurrentLevelStars());

		// Again with none left: the store over the paused level, and play goes on when it closes.
		lines.Clear();
		Run("wait 2", "tap AchievementPopup", "wait 1", "tap Replay", "wait 2", "show");
		// With no airstrikes left, no count is shown. Tapping Airstrike then opens the store over
		// the paused level instead of the confirm prompt.
		Assert.DoesNotContain(lines, l => l.StartsWith("AirstrikeCount"));
		Run("tap Airstrike", "wait 0.5", "show");
		Assert.Contains("StoreCounts: airstrikes: 0   refills: 2   (store unavailable)", lines);
		Assert.Equal(InGameMenu.MIN_TIME_SCALE, Time.timeScale);
		Run("tap StoreBack", "wait 0.5");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Active("StoreBack"));
	}

	[Fact]
	public void RefillFromTheAmmoPopupSpendsOneThenTheStoreWhenNone()
	{
		PlayLab1();
		MissAll();
		// A null nextShot means no shots are left.
		Assert.Null(LevelManager.nextShot);
		Run("tap Refill", "wait 0.5", "show");
		Assert.Contains("ConfirmTitle: Ammo Resurrection?", lines);
		Run("tap Yes", "wait 0.5");
		Assert.Equal(1, ProgressKeeper.refills);
		Assert.Same(LevelManager.shots[0], LevelManager.nextShot);

		// This spends the last refill, so the next Refill tap opens the store and gives back no
		// shot.
		ProgressKeeper.UseRefill();
		MissAll();
		lines.Clear();
		Run("tap Refill", "wait 0.5", "show");
		Assert.Contains("StoreCounts: airstrikes: 1   refills: 0   (store unavailable)", lines);
		Assert.Null(LevelManager.nextShot);
	}

	[Fact]
	public void VideoContinueShowsTheVideoAndRefillsOncePerAttempt()
	{
		PlayLab1();
		MissAll();
		Run("tap VideoContinue", "wait 0.5");
		Assert.Contains(lines, l => l.StartsWith("Ad shown: ") && l.Contains("rewarded"));
		Assert.Same(LevelManager.shots[0], LevelManager.nextShot);
		// The video refill leaves the refill count at 2.
		Assert.Equal(2, ProgressKeeper.refills);

		// Out again: no second video this attempt; a retry offers it again.
		MissAll();
		// Only one video continue is offered per attempt, while Refill stays available. A retry
		// begins a new attempt.
		Assert.False(Active("VideoContinue"));
		Assert.True(Active("Refill"));
		Run("tap Pause", "wait 0.5", "tap Retry", "wait 1");
		MissAll();
		Assert.True(Active("VideoContinue"));
	}

	[Fact]
	public void StoreFromTheMenuListsNothingForSaleAndSaysSo()
	{
		Run("wait 0.5", "tap Store", "wait 1", "show");
		Assert.Contains("StoreCounts: airstrikes: 1   refills: 2   (store unavailable)", lines);
		Transform view = GameObject.Find("StoreBack").transform.parent;
		Assert.Equal(3, view.childCount);
		Assert.Null(IAPManager.items);
		Assert.False(IAPManager.canPurchase);
		Run("tap StoreBack", "wait 1");
		Assert.False(view.gameObject.activeSelf);
		Assert.False(((MainMenu)Object.FindObjectOfType(typeof(MainMenu))).screenDimmer.gameObject.activeSelf);
		// No purchase is requested, since there are no items to buy.
		Assert.DoesNotContain(lines, l => l.StartsWith("Purchase asked"));
	}

	[Fact]
	public void CountsAreKeptInTheDataFolderAndTheFirstRunGrantIsGivenOnce()
	{
		Run("wait 0.1");
		// The grant holds one airstrike, so a second use fails.
		Assert.True(ProgressKeeper.UseAirstrike());
		Assert.False(ProgressKeeper.UseAirstrike());
		Assert.True(ProgressKeeper.UseRefill());
		Player.Reset(dir);
		Host.Commands.Start();
		Run("wait 0.1", "show");
		Assert.Equal(0, ProgressKeeper.airstrikes);
		Assert.Equal(1, ProgressKeeper.refills);
		Assert.Contains("Airstrikes: 0", lines);
	}
}
