/*
 * Shares static state across scenes: the selected theme and level, how many times that level has
 * been replayed, and a few menu flags. Only SetLevel writes the theme and level. It checks them
 * against LevelOrganizer.savedData, resets the play count when the selection changes, and stores
 * the level in PlayerPrefs under a key per theme. The airstrike prompt combines that play count
 * with a cooldown kept in PlayerPrefs.
 */
using System;

using UnityEngine;

public class StaticData {
	private const float AIRSTRIKE_PROMPT_DELAY = 5f;

	private static int _timesPlayedCurrentLevel;
	public static int timesPlayedCurrentLevel {
		get {
			return _timesPlayedCurrentLevel;
		}
	}

	private static bool			_reload;
	public static bool			fromGame;

	public static bool			showStore;

	// Public facing info, (set it via SetLevel)
	public static bool			reload {
		get {
			return _reload;
		}
		// Setting true counts one more play, while setting false leaves the count untouched.
		set {
			_reload = value;
			if(_reload) {
				++_timesPlayedCurrentLevel;
			}
		}
	}

	/// <summary>
	/// A value of -1 means no level is chosen. Until SetLevel succeeds, currentLevelName returns
	/// null and nextLevelAvailable returns false.
	/// </summary>
	private static int _currentTheme		= -1;
	public static int currentTheme {
		get {
			return _currentTheme;
		}
	}
	private static int _currentLevel		= -1;
	public static int currentLevel {
		get {
			return _currentLevel;
		}
	}

	public static string currentLevelName {
		get {
			if(_currentTheme < 0 || _currentLevel < 0) {
				return null;
			}
			return LevelOrganizer.savedData[_currentTheme][_currentLevel];
		}
	}

	public static bool nextLevelAvailable {
		get {
			if(_currentTheme < 0 || _currentLevel < 0) {
				return false;
			}
			return _currentLevel+1 < LevelOrganizer.savedData[_currentTheme].LevelCount;
		}
	}

	public static bool currentLevelSet {
		get {
			return _currentTheme >= 0 && _currentLevel >= 0;
		}
	}

	public static bool shouldPromptForAirstrike {
		get {
			if(ProgressKeeper.storeAvailable && AirstrikeCheck()) {
				// The prompt appears only after at least ten plays of the same level since it was
				// selected.
				return timesPlayedCurrentLevel >= 10;
			}
			return false;
		}
		set {
			// Remember the date only after user chooses no
			if(false == value) {
				// Setting true stores nothing. The day is written in the current culture's format,
				// which AirstrikeCheck parses back.
				PlayerPrefs.SetString("last_airstrike", DateTime.Today.ToString());
			}
		}
	}

	// Level Setting API
	public static bool MoveToNextLevel() {
		return SetLevel(_currentTheme, _currentLevel+1);
	}
	public static bool SetLevel(int theme, int level) {
		LevelOrganizer savedData = LevelOrganizer.savedData;

		if(theme >= savedData.ThemeCount) {
			return false;
		}

		if(level >= savedData[theme].LevelCount) {
			return false;
		}

		if(_currentTheme != theme || _currentLevel != level) {
			_timesPlayedCurrentLevel = 0;
		}

		_currentTheme = theme;
		_currentLevel = level;

		// The key is the theme's MainMenu.Theme name plus "curLevel". The reload = false that
		// follows goes through the setter, so it clears the flag without counting a play.
		PlayerPrefs.SetInt(((MainMenu.Theme)theme).ToString()+"curLevel", level);

		// Our "fake" reload function, holla
		reload = false;
		return true;
	}

	private static bool AirstrikeCheck() {
		DateTime today = DateTime.Today;
		DateTime lastAir = today;
		// If the key is absent or won't parse, TryParse leaves lastAir at DateTime.MinValue and
		// the check passes. For example, a refusal on day D gives minAllowed D+5, and the strict
		// comparison first passes on D+6.
		DateTime.TryParse(PlayerPrefs.GetString("last_airstrike"), out lastAir);
		DateTime minAllowed = lastAir.AddDays(AIRSTRIKE_PROMPT_DELAY);
		return today.CompareTo(minAllowed) > 0;
	}
}
