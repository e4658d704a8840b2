/*
 * Checks that stats and achievements persist across relaunches and that each completed achievement
 * is handed out once. Restart rebuilds the engine on the same data folder. It then clears
 * ProgressKeeper's private static _initialized flag by reflection, so Initialize loads the saved
 * data again as on a fresh start. The second test plays a win through the menus and reads the
 * achievements panel twice, with a relaunch in between, so its counts must come from saved data.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ProgressTests : EngineTest
{
	// A restart of the game: fresh engine on the same data folder, ProgressKeeper loaded again.
	void Restart()
	{
		Player.Reset(dir);
		// Without clearing this flag, the static ProgressKeeper would keep the in-memory state
		// from before the reset.
		typeof(ProgressKeeper).GetField("_initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		ProgressKeeper.Initialize();
	}

	[Fact]
	public void AchievementsCompleteFromStatsPopOnceAndAreKept()
	{
		Restart();
		StaticData.SetLevel(1, 0);
		ProgressKeeper.zombiesKilled++;
		ProgressKeeper.SetCurrentLevelStars(3);
		bool level, theme;
		// One kill and three stars on theme 1 level 0 complete two achievements, which come out in
		// order. A third pop finds the queue empty and returns null.
		ProgressKeeper.CompleteCurrentLevel(out level, out theme);
		ProgressKeeper.Save();
		Assert.Equal("First Blood", ProgressKeeper.PopFirstCompletedAchievement().name);
		Assert.Equal("Perfect Start", ProgressKeeper.PopFirstCompletedAchievement().name);
		Assert.Null(ProgressKeeper.PopFirstCompletedAchievement());
		// Completing the level again does not queue achievements that are already completed.
		ProgressKeeper.CompleteCurrentLevel(out level, out theme);
		Assert.False(ProgressKeeper.hasCompletedAchievements);

		Restart();
		Assert.Equal(1, ProgressKeeper.zombiesKilled);
		Assert.True(ProgressKeeper.achievements[0].completed);
		// Progress toward killing 100 zombies after one kill is 1 / 100 = 0.01.
		Assert.Equal(0.01f, ProgressKeeper.achievements[1].progress);
		Assert.False(ProgressKeeper.hasCompletedAchievements);
	}

	[Fact]
	public void LevelWinPopsTheAchievementAndThePanelListsItAcrossRestart()
	{
		Host.Commands.Start();
		Run("tap Play", "wait 1", "tap ThemeLab", "wait 1", "tap 1", "wait 3", "down 3 -6", "up", "wait 8", "show");
		// The body shot tore the near arm from its joint and left the bloody material on the body's renderers.
		Zombie z = (Zombie)Object.FindObjectOfType(typeof(Zombie));
		// The body shot from 3 -6 removed the joint from the first arm only.
		Assert.Equal(new[] { false, true }, z.zombieRagdoll.arms.Select(a => a.GetComponent<FixedJoint>() != null));
		Assert.Equal(4, z.zombieRagdoll.renderers.Count(r => r.sharedMaterial == z.zombieRagdoll.bloodyMaterial));
		Assert.Contains("AchievementTitle: 'FIRST BLOOD'", lines);
		Assert.Contains("AchievementText: KILLED A ZOMBIE", lines);
		Run("tap AchievementPopup", "wait 1", "show", "tap AchievementPopup", "wait 1", "tap Exit", "wait 2", "key Escape", "wait 1", "key Escape", "wait 1");
		Assert.Contains("AchievementTitle: 'PERFECT START'", lines);
		// The second pass runs after a relaunch, so the panel must rebuild the same list from
		// disk.
		for (int run = 0; run < 2; run++)
		{
			lines.Clear();
			Run("tap Achievements", "wait 1", "show");
			Assert.Equal(ProgressKeeper.achievements.Length, lines.Count(l => l.StartsWith("AchievementName: ")));
			Assert.Equal(2, lines.Count(l => l == "Complete: [x]"));
			Assert.Contains("Description: killed a zombie", lines);
			Assert.Contains("Description: kill 100 zombies", lines);
			Transform grid = ((AchievementPanel)Object.FindObjectOfType(typeof(AchievementPanel))).achievementGrid.transform;
			Assert.Equal(ProgressKeeper.achievements.Length, grid.childCount);
			// The bar's x scale equals the achievement's progress fraction.
			Assert.Equal(0.01f, grid.GetChild(1).GetComponent<AchievementDisplay>().progressBar.transform.localScale.x);
			// The body shot from the player's side tore an arm: one of Disarming's 25.
			Assert.Equal(0.04f, grid.GetChild(5).GetComponent<AchievementDisplay>().progressBar.transform.localScale.x);
			Player.Reset(dir);
			// Output is hooked to lines again after the reset, so later show output is still
			// collected.
			Player.Output = lines.Add;
			Host.Commands.Start();
			Run("wait 0.1");
		}
	}
}
