using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ProgressTests
{
	readonly string dir = Directory.CreateTempSubdirectory().FullName;
	readonly List<string> lines = new List<string>();

	public ProgressTests()
	{
		Player.Reset(dir);
		Player.Output = lines.Add;
	}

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
	public void PanelListsEveryAchievementWithItsState()
	{
		Restart();
		ProgressKeeper.zombiesKilled = 50;
		bool level, theme;
		ProgressKeeper.CompleteLevel(1, 0, out level, out theme);
		// The panel as a scene wires it: a grid, an inactive entry template with icons, labels and bar.
		GameObject entry = new GameObject("Entry");
		entry.SetActive(false);
		AchievementDisplay d = entry.AddComponent<AchievementDisplay>();
		d.incompleteIcon = Child(entry, "Open");
		d.completeIcon = Child(entry, "Done");
		d.progressBar = Child(entry, "Bar");
		d.progressBarBackground = Child(entry, "BarBack");
		d.nameLabel = Child(entry, "Name").AddComponent<UILabel>();
		d.descriptionLabel = Child(entry, "Text").AddComponent<UILabel>();
		AchievementPanel panel = new GameObject("Panel").AddComponent<AchievementPanel>();
		panel.achievementGrid = Child(panel.gameObject, "Grid").AddComponent<UIGrid>();
		panel.achievement = d;
		Player.RunFrames(2);

		Transform grid = panel.achievementGrid.transform;
		Assert.Equal(ProgressKeeper.achievements.Length, grid.childCount);
		AchievementDisplay first = grid.GetChild(0).GetComponent<AchievementDisplay>(), second = grid.GetChild(1).GetComponent<AchievementDisplay>();
		Assert.Equal("first blood", first.nameLabel.text);
		Assert.Equal("killed a zombie", first.descriptionLabel.text);
		Assert.True(first.completeIcon.activeSelf);
		Assert.Equal("kill 100 zombies", second.descriptionLabel.text);
		Assert.Equal(0.5f, second.progressBar.transform.localScale.x);
		Assert.True(second.incompleteIcon.activeInHierarchy);
		Assert.NotEqual(grid.GetChild(0).localPosition, grid.GetChild(1).localPosition);
		Assert.DoesNotContain(lines, l => l.StartsWith("Exception"));
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		return g;
	}
}
