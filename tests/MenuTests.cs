/*
 * Tests the main menu: startup output and saved progress, navigation between screens, themes and
 * level pages, settings that last across a restart, link and exit taps, level loading and the
 * theme store. Each test starts a fresh host on the test's save folder. The replaced Run clears
 * the collected lines first, so each assertion sees only what its own batch of commands printed.
 * The menu's screen is read from the vertical position of the movement controller.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class MenuTests : EngineTest
{
	public MenuTests()
	{
		Start();
	}

	// A fresh run of the host on the same save folder; scene 1 is stood in for, to see it asked for.
	void Start()
	{
		// The save folder is kept rather than replaced, so calling this again within a test acts
		// as an app restart that keeps saved prefs.
		Player.Reset(dir);
		Player.Output = lines.Add;
		Commands.Start();
		Player.RegisterScene(1, "Level", () => { });
		Commands.Run("wait 0.02");
	}

	/// <summary>
	/// This hides the base Run. Besides clearing lines, it ANDs each command's result, so a false
	/// return means at least one command returned false.
	/// </summary>
	new bool Run(params string[] commands)
	{
		lines.Clear();
		bool go = true;
		foreach (string c in commands) go &= Commands.Run(c);
		Assert.Null(lines.FirstOrDefault(l => l.Contains("Exception") || l.EndsWith(" is not on screen")));
		return go;
	}

	static MainMenu Menu { get { return (MainMenu)Object.FindObjectOfType(typeof(MainMenu)); } }
	/// <summary>
	/// From the asserts: 0 is the main screen, 640 the theme screen and 1280 a theme's level page.
	/// </summary>
	static float Screen { get { return Menu.movementController.transform.localPosition.y; } }

	[Fact]
	public void StartLoadsProgressAdsAndLabels()
	{
		Assert.Contains("Flurry: session start", lines);
		Assert.Contains("Flurry: firstRun", lines);
		Assert.Contains(lines, l => l.StartsWith("Ad shown: MoPub banner"));
		Assert.Contains("Ad shown: Chartboost interstitial startup", lines);
		Assert.True(ProgressKeeper.themeStats[1].unlocked);
		Assert.False(ProgressKeeper.themeStats[2].unlocked);
		Run("wait 0.3");
		float light = Shader.GetGlobalFloat("_AmbientLight");
		// The shadow level follows the light level as |1 - light| + 0.2, checked to four decimals.
		Assert.Equal(Mathf.Abs(1f - light) + 0.2f, Shader.GetGlobalFloat("_AmbientShadow"), 4);
		Run("wait 0.3", "show");
		// The ambient light has changed after another 0.3 s, so it is animated.
		Assert.NotEqual(light, Shader.GetGlobalFloat("_AmbientLight"));
		Assert.Contains("Title: Zombie Game", lines);
		Assert.Contains("Airstrikes: 1", lines);
	}

	[Fact]
	public void NavigatesThemesAndLevels()
	{
		Run("tap Play", "wait 1", "show");
		Assert.Equal(640f, Screen, 1);
		Assert.Contains("Name: lab", lines);
		// A drag to the left with the pointer moves the theme selection from 0 to 1.
		Run("down 0.5 -0.2", "move -1.2 -0.2", "up", "wait 1", "show");
		Assert.Equal(1, Menu.themePanel.selectedIndex);
		Assert.Equal(Color.white, Menu.themeNavDot.dots[1].color);
		Assert.Contains("Score: to unlock", lines);
		Run("tap ThemeCity", "wait 1");
		// The second theme is still locked here, so tapping it leaves the menu on the theme
		// screen.
		Assert.Equal(640f, Screen, 1);
		Run("down -1.44 0", "wait 0.2", "up", "wait 1");
		Assert.Equal(0, Menu.themePanel.selectedIndex);
		ProgressKeeper.themeStats[1][0].SetStars(2);
		ProgressKeeper.themeStats[1][15].SetStars(3);
		Run("tap ThemeLab", "wait 1", "show");
		Assert.Equal(1280f, Screen, 1);
		Assert.Contains("Number: 1", lines);
		// With one page of levels shown, 14 locks means only the first level is open; the two
		// stars come from level 0, while the three set on index 15 are not counted on this page.
		Assert.Equal(14, lines.Count(l => l == "Lock: locked"));
		Assert.Equal(2, lines.Count(l => l == "Star: *"));
		// City's second page after Lab's: slots 16-30 have no level, so no stars or locks.
		ProgressKeeper.UnlockTheme(2);
		Run("tap Back", "wait 1", "down 0.5 -0.2", "move -1.2 -0.2", "up", "wait 1", "tap ThemeCity", "wait 1", "down 1.44 0", "wait 1", "up", "wait 1", "show");
		Assert.Contains("Number: 30", lines);
		Assert.DoesNotContain("Lock: locked", lines);
		Assert.DoesNotContain("Star: *", lines);
		Run("tap Back", "wait 1", "key Escape", "wait 1");
		Assert.Equal(0f, Screen, 1);
	}

	[Fact]
	public void CharacterAndSoundKeptAcrossRestart()
	{
		Run("tap Character", "tap Options", "wait 1", "tap Sound", "wait 1", "show");
		Assert.Contains("MaleIcon: character: male", lines);
		Assert.Contains("SoundOff: sound: off", lines);
		Assert.Equal(0f, AudioListener.volume);
		Vector3 male = Menu.maleCharacter.transform.localPosition;
		Assert.Equal(-200f, male.x, 1);
		Start();
		Run("tap Options", "wait 1", "show");
		Assert.Equal(1, PlayerPrefs.GetInt("Player"));
		Assert.Contains("MaleIcon: character: male", lines);
		Assert.Contains("SoundOff: sound: off", lines);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(male, Menu.maleCharacter.transform.localPosition);
	}

	[Fact]
	public void LinksOpenTheirUrlsAndExitQuits()
	{
		Run("tap Twitter", "tap Facebook", "tap MoreGames", "tap Privacy");
		Assert.Equal(new[] { "URL opened: http://twitter.com/telrinex", "URL opened: http://www.facebook.com/TelriNex",
			"URL opened: http://market.android.com/developer?pub=TelriNex", "URL opened: http://www.telrinex.example/privacy" }, lines);
		// Exit makes Run return false and prints a quit line.
		Assert.False(Run("tap Exit"));
		Assert.Contains("Application.Quit", lines);
	}

	[Fact]
	public void OnlyAnOpenLevelLoadsTheLevelScene()
	{
		Run("tap Play", "wait 1", "tap ThemeLab", "wait 1", "tap 2", "wait 1");
		// Level 2 is locked, so its tap does not load scene 1.
		Assert.Equal(0, Application.loadedLevel);
		Run("tap 1", "wait 1");
		Assert.Contains("scene loaded: Level", lines);
		Assert.Equal(0, StaticData.currentLevel);
		Assert.Equal("Lab_01", StaticData.currentLevelName);
	}

	[Fact]
	public void BoughtThemeOpensAndBackWaitsForTheStore()
	{
		Run("tap Play", "wait 1", "down 0.5 -0.2", "move -1.2 -0.2", "up", "wait 1", "tap Buy", "wait 1", "key Escape");
		Assert.True(Menu.screenDimmer.gameObject.activeSelf);
		// Escape while the store is open leaves the dimmer up and the menu on the theme screen.
		Assert.Equal(640f, Screen, 1);
		Run("tap StoreBack", "wait 1");
		ProgressKeeper.UnlockTheme(2);
		Run("wait 0.1", "show", "tap ThemeCity", "wait 1");
		Assert.Contains("Name: city", lines);
		Assert.DoesNotContain("Buy: unlock", lines);
		Assert.Equal(1280f, Screen, 1);
		// Opening a theme also saves it as the current theme in PlayerPrefs.
		Assert.Equal((int)MainMenu.Theme.THEME_CITY, PlayerPrefs.GetInt(MainMenu.CURRENT_THEME));
	}
}
