/*
 * Plays levels through scripted input and checks the results. Each test drives the engine with Run
 * command strings: pointer down at x y, release, wait in seconds, tap a named object, press a key,
 * and show. Show prints the visible text into lines. The tests then assert on those lines and on
 * static state in LevelManager, ProgressKeeper, ScoreManager, StaticData and Time. The constructor
 * calls Commands.Start, so every test begins from the start-up flow. A relaunch is simulated by
 * Player.Reset on the same data folder followed by Commands.Start. Lines is cleared before any
 * show whose counts must cover only later output.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class PlayLoopTests : EngineTest
{
	public PlayLoopTests()
	{
		Commands.Start();
	}

	/// <summary>
	/// Sorts the zombies by x so an index picks the same zombie on every call. In Lab_16 the two
	/// near ones come first and index 2 is the far one.
	/// </summary>
	static Zombie[] Zombies()
	{
		return Object.FindObjectsOfType(typeof(Zombie)).Cast<Zombie>().OrderBy(z => z.transform.position.x).ToArray();
	}

	[Fact]
	public void ShotKillsZombieWithHeadshotScoreAndStats()
	{
		PlayLab1();
		// Aiming at 3 -4.9 scores a headshot worth 2,000, where 3 -6 in the other tests scores a
		// body kill worth 1,000.
		Run("down 3 -4.9", "up", "wait 0.9", "show");
		Assert.Contains("ScorePopup(Clone): HEADSHOT!\\n2000", lines);
		Assert.Contains("Score: 2,000", lines);
		Zombie z = Zombies()[0];
		Assert.True(z.dead && z.zombieRagdoll.gameObject.activeSelf);
		Assert.True(LevelManager.winner);
		// The single shot adds one to each counter: fired, killed and headshots.
		Assert.Equal(new[] { 1, 1, 1 }, new[] { ProgressKeeper.bulletsFired, ProgressKeeper.zombiesKilled, ProgressKeeper.headShots });
	}

	[Fact]
	public void ExplosionKillsTheZombiesInItsRadius()
	{
		// Lab_16: an explosive shot, two zombies near where it lands and one far off.
		Open(16);
		Run("down 0.5 -7", "up", "wait 1");
		Zombie[] z = Zombies();
		Assert.True(z[0].dead && z[1].dead);
		Assert.False(z[2].dead);
		Assert.False(LevelManager.winner);
		Assert.Equal(2, ProgressKeeper.zombiesKilled);
		Assert.Equal(2, ProgressKeeper.zombiesExploded);
		Assert.Equal(2000, ScoreManager.score);
	}

	[Fact]
	public void WinShowsScoreStarsAndKeepsThemAcrossRestart()
	{
		PlayLab1();
		Run("down 3 -6", "up", "wait 8", "show");
		Assert.Contains("CompleteMessage: New High Score!", lines);
		// The asserted totals fit 1,000 for the kill plus 3,000 per unused shot. That gives 1,000
		// + 2 × 3,000 = 7,000 here, 4,000 after one miss and 1,000 after two.
		Assert.Contains("CompleteScore: 7,000", lines);
		Assert.Equal(3, lines.Count(l => l.StartsWith("CompleteStar")));
		// Three stars are held and 47 are still needed, so the next chapter asks for 50.
		Assert.Contains("ProgressText: 47 more stars needed", lines);
		// This first win raises two achievement popups, and each needs its own tap.
		Run("tap AchievementPopup", "wait 1", "tap AchievementPopup", "wait 1", "tap Exit", "wait 2");
		Player.Reset(dir);
		lines.Clear();
		Commands.Start();
		Run("tap Play", "wait 1", "tap ThemeLab", "wait 1", "show");
		Assert.Equal(3, lines.Count(l => l == "Star: *"));
		Assert.Contains("Number: 2", lines);
		// themeStats is indexed by theme, then level, so [1][0] is the Lab level played above.
		Assert.Equal(7000, ProgressKeeper.themeStats[1][0].highScore);
	}

	[Fact]
	public void StarsByShotsAndHighScoreKeptOnlyWhenHigher()
	{
		PlayLab1();
		// Second shot: 1000 and one unused shot, two stars.
		Run("down -14 6", "up", "wait 1", "down 3 -6", "up", "wait 6");
		Assert.Equal(4000, ProgressKeeper.CurrentLevelHighScore());
		Assert.Equal(2, ProgressKeeper.CurrentLevelStars());
		Run("tap AchievementPopup", "wait 1", "tap AchievementPopup", "wait 1", "tap Replay", "wait 1");
		// Replay refills all three shots and points nextShot back at the first one.
		Assert.Equal(3, LevelManager.shots.Length);
		Assert.Same(LevelManager.shots[0], LevelManager.nextShot);
		// Third shot: one star, lower score: neither kept.
		lines.Clear();
		// Two misses leave no unused shot, so the run scores 1,000 and one star. Both are below
		// the stored 4,000 and two stars, so neither replaces them.
		Run("down -14 6", "up", "wait 1", "down -14 6", "up", "wait 1", "down 3 -6", "up", "wait 6", "show");
		Assert.Contains("CompleteMessage: Level Complete!", lines);
		Assert.Contains("CompleteScore: 1,000", lines);
		Assert.Equal(1, lines.Count(l => l.StartsWith("CompleteStar")));
		Assert.Equal(4000, ProgressKeeper.CurrentLevelHighScore());
		Assert.Equal(2, ProgressKeeper.CurrentLevelStars());
	}

	[Fact]
	public void WinReachingTheStarsUnlocksTheNextThemeAndNextLoadsTheNextLevel()
	{
		ProgressKeeper.Initialize();
		// Giving the other 16 Lab levels three stars each makes 48. The three from this win bring
		// the total to 51, which passes the 50 the chapter needs.
		for (int i = 1; i < 17; i++) ProgressKeeper.themeStats[1][i].SetStars(3);
		PlayLab1();
		Run("down 3 -6", "up", "wait 8", "show");
		Assert.Contains("ProgressText: You unlocked a new chapter!", lines);
		Assert.True(ProgressKeeper.themeStats[1][1].unlocked && ProgressKeeper.themeStats[2].unlocked);
		Run("tap AchievementPopup", "wait 1", "tap AchievementPopup", "wait 1", "tap Next", "wait 3");
		Assert.Equal("Lab_02", StaticData.currentLevelName);
		// The Level scene has loaded twice, once for Lab_01 and once for Lab_02.
		Assert.Equal(2, lines.Count(l => l == "scene loaded: Level"));
	}

	[Fact]
	public void OutOfShotsRetryAndPause()
	{
		PlayLab1();
		// The fourth press comes with no shots left, so show runs before the release to catch the
		// ammo popup.
		Run("down -14 6", "up", "wait 1", "down -14 6", "up", "wait 1", "down -14 6", "up", "wait 1", "down -14 6", "show", "up");
		Assert.Contains("AmmoPopup: out of ammo!", lines);
		Run("tap Pause", "wait 1", "show");
		// Pausing lowers the time scale to MIN_TIME_SCALE rather than stopping it. Resume and
		// Retry both set it back to 1.
		Assert.Equal(InGameMenu.MIN_TIME_SCALE, Time.timeScale);
		Assert.Contains("PauseDay: Day 1", lines);
		Run("tap Resume", "wait 1");
		Assert.Equal(1f, Time.timeScale);
		Run("tap Pause", "wait 1", "tap Retry", "wait 1");
		Assert.Equal(1f, Time.timeScale);
		Assert.Same(LevelManager.shots[0], LevelManager.nextShot);
		lines.Clear();
		Run("show");
		// Retry puts all three shot icons back.
		Assert.Equal(3, lines.Count(l => l == "ShotIcon: shot"));
		// A 3-star win after the 0-star pause: the next pause shows all three.
		Run("down 3 -6", "up", "wait 8", "tap AchievementPopup", "wait 1", "tap AchievementPopup", "wait 1", "tap Replay", "wait 1");
		lines.Clear();
		Run("tap Pause", "wait 1", "show", "tap Exit", "wait 2", "show");
		Assert.Equal(3, lines.Count(l => l.StartsWith("PauseStar")));
		Assert.Contains("scene: MainMenu", lines);
		Assert.Contains("Number: 1", lines);
	}

	[Fact]
	public void RetryRebuildsTheLevelWithPoolsFreed()
	{
		Open(16);
		Run("down 0.5 -7", "up", "wait 0.6", "tap Pause", "wait 1");
		GameObject popup = GameObject.Find("ScorePopup(Clone)");
		Run("tap Retry", "wait 1");
		// The popup is still a live object after the retry, only deactivated, so it was returned
		// to its pool rather than destroyed.
		Assert.True(popup != null && !popup.activeSelf);
		Assert.Equal(3, Zombies().Length);
		Assert.True(Zombies().All(z => !z.dead && z.zombieSkinned.activeSelf));
		Assert.Equal(0, ScoreManager.score);
		Assert.Equal(1, StaticData.timesPlayedCurrentLevel);
	}

	[Fact]
	public void RetryThatOpensTheAirstrikePromptStaysPaused()
	{
		PlayLab1();
		// StaticData.reload is set nine times before the retry. With that, the retry opens the
		// airstrike prompt instead of resuming play, and time stays slowed until NoAirstrike is
		// tapped.
		for (int i = 0; i < 9; i++) StaticData.reload = true;
		Run("tap Pause", "wait 1", "tap Retry", "wait 1", "show");
		Assert.Contains("AirstrikeInfo: (you have 1 left)", lines);
		Assert.Equal(InGameMenu.MIN_TIME_SCALE, Time.timeScale);
		Run("tap NoAirstrike", "wait 1");
		Assert.Equal(1f, Time.timeScale);
	}
}
