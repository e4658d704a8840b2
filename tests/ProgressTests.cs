using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ProgressTests : EngineTest
{
	[Fact]
	public void HiddenIntKeptInPlayerPrefsAcrossRestart()
	{
		GRHiddenInt stars = new GRHiddenInt(null, "stars", 3);
		Assert.Equal(3, stars.Value);
		stars.Value = 7;
		stars.Save();
		PlayerPrefs.Save();
		Player.Reset(dir);
		Assert.Equal(7, new GRHiddenInt(null, "stars", 3).Value);
	}

	[Fact]
	public void DataFileKeepsValuesAcrossRestart()
	{
		GRDataFile file = new GRDataFile("savedata");
		GRHiddenInt coins = new GRHiddenInt(file, "coins");
		coins.Value = 1200;
		coins.Save();
		file.SetString("name", "zed");
		file.SetFloat("volume", 0.5f);
		file.Save();
		Player.Reset(dir);
		file = new GRDataFile("savedata");
		Assert.Equal(1200, new GRHiddenInt(file, "coins").Value);
		Assert.Equal("zed", file.GetString("name"));
		Assert.Equal(0.5f, file.GetFloat("volume"));
		Assert.False(file.HasKey("missing"));
	}

	// A restart of the game: fresh engine on the same data folder, ProgressKeeper loaded again.
	void Restart()
	{
		Player.Reset(dir);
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
		ProgressKeeper.CompleteCurrentLevel(out level, out theme);
		ProgressKeeper.Save();
		Assert.Equal("First Blood", ProgressKeeper.PopFirstCompletedAchievement().name);
		Assert.Equal("Perfect Start", ProgressKeeper.PopFirstCompletedAchievement().name);
		Assert.Null(ProgressKeeper.PopFirstCompletedAchievement());
		ProgressKeeper.CompleteCurrentLevel(out level, out theme);
		Assert.False(ProgressKeeper.hasCompletedAchievements);

		Restart();
		Assert.Equal(1, ProgressKeeper.zombiesKilled);
		Assert.True(ProgressKeeper.achievements[0].completed);
		Assert.Equal(0.01f, ProgressKeeper.achievements[1].progress);
		Assert.False(ProgressKeeper.hasCompletedAchievements);
	}

	[Fact]
	public void LevelWinPopsTheAchievementAndThePanelListsItAcrossRestart()
	{
		Host.Commands.Start();
		Run("tap Play", "wait 1", "tap ThemeLab", "wait 1", "tap 1", "wait 3", "down 3 -6", "up", "wait 8", "show");
		Assert.Contains("AchievementTitle: 'FIRST BLOOD'", lines);
		Assert.Contains("AchievementText: KILLED A ZOMBIE", lines);
		Run("tap AchievementPopup", "wait 1", "show", "tap AchievementPopup", "wait 1", "tap Exit", "wait 2", "key Escape", "wait 1", "key Escape", "wait 1");
		Assert.Contains("AchievementTitle: 'PERFECT START'", lines);
		for (int run = 0; run < 2; run++)
		{
			lines.Clear();
			Run("tap Achievements", "wait 1", "show");
			Assert.Equal(1, lines.Count(l => l == "Complete: [x]"));
			Assert.Contains("Description: killed a zombie", lines);
			Assert.Contains("Description: kill 100 zombies", lines);
			Transform grid = ((AchievementPanel)Object.FindObjectOfType(typeof(AchievementPanel))).achievementGrid.transform;
			Assert.Equal(ProgressKeeper.achievements.Length, grid.childCount);
			Assert.True(grid.GetChild(11).GetComponent<AchievementDisplay>().completeIcon.activeSelf);
			Assert.Equal(0.01f, grid.GetChild(1).GetComponent<AchievementDisplay>().progressBar.transform.localScale.x);
			// The body shot from the player's side tore an arm: one of Disarming's 25.
			Assert.Equal(0.04f, grid.GetChild(5).GetComponent<AchievementDisplay>().progressBar.transform.localScale.x);
			Player.Reset(dir);
			Player.Output = lines.Add;
			Host.Commands.Start();
			Run("wait 0.1");
		}
	}
}
