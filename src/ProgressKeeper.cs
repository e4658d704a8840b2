/*
 * Keeps the player's saved progress as static state on one data file: stars, high scores and
 * unlocks per theme and level, play statistics, achievements, airstrike and refill counts, and a
 * visit-day streak that earns a reward. Initialize must run first. It binds every value to the
 * file, seeds first-run values, builds achievements and stats, and spawns a persistent object that
 * forwards resume events to UpdateLastVisited. CompleteLevel unlocks the next level and, once the
 * star total reaches the next threshold, the next locked theme; it then logs stats and checks
 * achievements. Newly completed achievements wait in a queue that PopFirstCompletedAchievement
 * drains.
 */
using UnityEngine;
using System.Collections.Generic;
using System;




public class ProgressKeeper
{
    /// <summary>
    /// Returns the current figure an achievement compares against its target; each achievement is
    /// built with one.
    /// </summary>
    public delegate int achievementFunction();

    // Progress
    const int STARS_FOR_THEME_2 = 50;
    /// <summary>
    /// Thresholds are cumulative star totals summed over themes from index 1. GetNeededStars maps
    /// themes 2 to 6 onto them, so theme 3 needs 150 stars in total, not 150 more.
    /// </summary>
    const int STARS_FOR_THEME_3 = 150;
    const int STARS_FOR_THEME_4 = 400;
    const int STARS_FOR_THEME_5 = 600;
    const int STARS_FOR_THEME_6 = 900;

    // Refills
    const int DAYS_FOR_REWARD = 4;
    /// <summary>
    /// Written only by OnScoreSubmitted, with the total points across themes.
    /// </summary>
    static GRHiddenInt _submittedHighScore;



    // Stats
    static GRHiddenInt _zombiesKilled;
    static GRHiddenInt _headshots;
    static GRHiddenInt _zombieArmDetachments;
    static GRHiddenInt _zombieLegDetachments;
    static GRHiddenInt _zombiesBurned;
    static GRHiddenInt _zombiesExploded;
    static GRHiddenInt _lumberjacksKilled;
    static GRHiddenInt _batsKilled;
    static GRHiddenInt _turretsDeployed;
    static GRHiddenInt _bulletsFired;
    /// <summary>
    /// Holds the same objects as the ten stat fields above, so LogGameData can save them in one
    /// loop; it is null until InitializeGameData.
    /// </summary>
    static GRHiddenInt[] _stats;


    // Internal
    static bool _initialized = false;
    /// <summary>
    /// Null before Initialize. StartLevel checks for that, while the other members assume the file
    /// exists. Clear resets _initialized so that Initialize can rebuild everything.
    /// </summary>
    static GRDataFile _dataFile = null;

    /// <summary>
    /// Each stat reads 0 and ignores writes while its backing field is null, that is until
    /// InitializeGameData has made them.
    /// </summary>
    public static int zombiesKilled
    {
        get
        {
            if (_zombiesKilled == null)
                return 0;
            return _zombiesKilled.Value;
        }
        set
        {
            if (_zombiesKilled == null)
                return;
            _zombiesKilled.Value = value;
        }
    }

    public static int headShots
    {
        get
        {
            if (_headshots == null)
                return 0;
            return _headshots.Value;
        }
        set
        {
            if (_headshots == null)
                return;
            _headshots.Value = value;
        }
    }

    public static int zombieArmDetachments
    {
        get
        {
            if (_zombieArmDetachments == null)
                return 0;
            return _zombieArmDetachments.Value;
        }
        set
        {
            if (_zombieArmDetachments == null)
                return;

            _zombieArmDetachments.Value = value;
        }
    }

    public static int zombieLegDetachments
    {
        get
        {
            if (_zombieLegDetachments == null)
                return 0;
            return _zombieLegDetachments.Value;
        }
        set
        {
            if (_zombieLegDetachments == null)
                return;

            _zombieLegDetachments.Value = value;
        }
    }

    public static int zombiesBurned
    {
        get
        {
            if (_zombiesBurned == null)
                return 0;
            return _zombiesBurned.Value;
        }
        set
        {
            if (_zombiesBurned == null)
                return;

            _zombiesBurned.Value = value;
        }
    }

    public static int zombiesExploded
    {
        get
        {
            if (_zombiesExploded == null)
                return 0;
            return _zombiesExploded.Value;
        }
        set
        {
            if (_zombiesExploded == null)
                return;

            _zombiesExploded.Value = value;
        }
    }

    public static int lumberjacksKilled
    {
        get
        {
            if (_lumberjacksKilled == null)
                return 0;
            return _lumberjacksKilled.Value;
        }
        set
        {
            if (_lumberjacksKilled == null)
                return;

            _lumberjacksKilled.Value = value;
        }
    }

    public static int batsKilled
    {
        get
        {
            if (_batsKilled == null)
                return 0;
            return _batsKilled.Value;
        }
        set
        {
            if (_batsKilled == null)
                return;

            _batsKilled.Value = value;
        }
    }

    public static int turretsDeployed
    {
        get
        {
            if (_turretsDeployed == null)
                return 0;
            return _turretsDeployed.Value;
        }
        set
        {
            if (_turretsDeployed == null)
                return;

            _turretsDeployed.Value = value;
        }
    }

    public static int bulletsFired
    {
        get
        {
            if (_bulletsFired == null)
                return 0;
            return _bulletsFired.Value;
        }
        set
        {
            if (_bulletsFired == null)
                return;

            _bulletsFired.Value = value;
        }
    }



    static ThemeStats[] _themeStats;
    /// <summary>
    /// The star, point and next-theme loops all start at 1, so index 0 never counts and the first
    /// playable theme is index 1.
    /// </summary>
    public static ThemeStats[] themeStats { get { return _themeStats; } }

    
    static Achievement[] _achievements;
    public static Achievement[] achievements { get { return _achievements; } }

    static List<Achievement> _currentCompletedAchievements;
    /// <summary>
    /// An achievement is added only on its change to completed, in CompleteAchievement or
    /// CheckAllAchievements, so it cannot enter the queue twice.
    /// </summary>
    public static List<Achievement> currentCompletedAchievements { get { return _currentCompletedAchievements; } }

    /// <summary>
    /// True while achievements completed since the last pop-up wait in the queue.
    /// </summary>
    public static bool hasCompletedAchievements
    {
        get { return _currentCompletedAchievements != null && _currentCompletedAchievements.Count > 0; }
    }

    static Dictionary<string, Achievement> _levelAchievements;
    public static Dictionary<string, Achievement> levelAchievements { get { return _levelAchievements; } }


    static GRHiddenInt _airstrikes;
    /// <summary>
    /// airstrikes and refills read their values without a null check, so Initialize must have run.
    /// </summary>
    public static int airstrikes { get { return _airstrikes.Value; } }

    static GRHiddenInt _refills;
    public static int refills { get { return _refills.Value; } }

    static GRHiddenInt _likedOnFacebook;
    public static bool likedOnFacebook
    {
        get { return _likedOnFacebook.Value == 1; }
        // The flag is one-way: setting false is ignored, so once stored as 1 it stays until Clear.
        set
        {
            if (value == false)
                return;
            _likedOnFacebook.Value = 1;
            _likedOnFacebook.Save();
        }
    }

    static GRHiddenInt _followedOnTwitter;
    public static bool followedOnTwitter
    {
        get { return _followedOnTwitter.Value == 1; }
        set
        {
            if (value == false)
                return;
            _followedOnTwitter.Value = 1;
            _followedOnTwitter.Save();
        }
    }

    /// <summary>
    /// _lastVisitDay is a whole-day count in UTC from a fixed epoch. _visitDays is the streak
    /// counted by UpdateLastVisited and capped at DAYS_FOR_REWARD.
    /// </summary>
    static GRHiddenInt _lastVisitDay;
    static GRHiddenInt _visitDays;

    public static int consecutiveVisitDays
    {
        get { return _visitDays.Value; }
    }

    public static bool rewardAvailable
    {
        // On a first run lastVisit defaults to today, so the streak starts at 0 and this turns
        // true after four later counted days.
        get { return _visitDays.Value >= DAYS_FOR_REWARD; }
    }

    /// <summary>
    /// Initialize sets it to true; StoreAvailableButtonRemoval reads it.
    /// </summary>
    public static bool storeAvailable { get; protected set; }

    public static void Initialize()
    {
        if (_initialized)
            return;

        _initialized = true;
        // The file comes first because every value object below is bound to it by key.
        _dataFile = new GRDataFile("PlayerProgress");


        // Load up the ThemeStats
        _themeStats = new ThemeStats[LevelOrganizer.savedData.ThemeCount];
        // One ThemeStats per theme in LevelOrganizer's saved data, in the same order, so theme
        // indices match between the two.
        for (int i = 0; i < _themeStats.Length; i++)
        {
            _themeStats[i] = new ThemeStats(_dataFile, LevelOrganizer.savedData[i]);
        }

        _submittedHighScore = new GRHiddenInt(_dataFile, "subHighScore", 0);

        _airstrikes = new GRHiddenInt(_dataFile, "airstrikes", 0);
        // Refills default to -1 rather than 0, so a missing key can be told apart from a spent
        // balance and gets the starting grant of 2 below.
        _refills = new GRHiddenInt(_dataFile, "refills", -1);
        _likedOnFacebook = new GRHiddenInt(_dataFile, "fbLike", 0);
        _followedOnTwitter = new GRHiddenInt(_dataFile, "twFollow", 0);

        // today counts whole UTC days since a fixed epoch, and a clock set before the epoch clamps
        // to day 0. Passing the same count as lastVisit's default makes a first run record today.
        DateTime start = new DateTime(2001, 1, 1);
        long delta = System.DateTime.UtcNow.Ticks - start.Ticks;
        if (delta < 0)
            delta = 0;
        int today = (int)new System.TimeSpan(delta).TotalDays;

        _lastVisitDay = new GRHiddenInt(_dataFile, "lastVisit", today);
        _visitDays = new GRHiddenInt(_dataFile, "visitDays", 0);


        // Unlock stuff if there was nothing there
        if (!_themeStats[1].unlocked)
        {
            // A locked first theme means no progress is saved, as on a first run or after Clear.
            // Unlocking it also sets airstrikes to 1.
            _themeStats[1].Unlock();
            _airstrikes.Value = 1;
            _airstrikes.Save();
        }
        if (_refills.Value < 0)
        {
            _refills.Value = 2;
            _refills.Save();
        }


        // Achievements are built before the stats exist. Their functions read the stat properties
        // only when checked, which comes later, and those properties return 0 while unset.
        InitializeAchievements();
        InitializeGameData();

        storeAvailable = true;
        // Counts today toward the streak and writes the file.
        UpdateLastVisited();

        // The object outlives scene loads, so pause and resume keep reaching OnApplicationPause.
        GameObject g = new GameObject("_progressMessages");
        g.AddComponent<ProgressKeeperMessages>();
        GameObject.DontDestroyOnLoad(g);
    }

    public static void OnApplicationPause(bool paused)
    {
        // Only a resume updates the streak, so an app left in the background past midnight counts
        // the new day when it returns.
        if(paused == false)
            UpdateLastVisited();
    }

    public static void Save()
    {
        // Value objects have to call their own Save first for changes to be included, as the
        // methods below do before this.
        _dataFile.Save();
    }

    /// <summary>
    /// Unlocks every level of every theme, index 0 included, and sets both consumables to 100.
    /// </summary>
    public static void UnlockAll()
    {
        for (int i = 0; i < _themeStats.Length; i++)
        {
            _themeStats[i].UnlockAll();
        }
        _airstrikes.Value = 100;
        _airstrikes.Save();
        _refills.Value = 100;
        _refills.Save();
        _dataFile.Save();
    }

    public static void Clear()
    {
        // Wipes every key and writes the empty file, then rebuilds all state from defaults as on a
        // first run.
        _dataFile.DeleteAll();
        _dataFile.Save();
        _initialized = false;
        // Initialize makes the messages object anew.
        GameObject.Destroy(GameObject.Find("_progressMessages"));
        Initialize();
    }

    public static void StartLevel()
    {
        if (_dataFile == null)
            return;
    }


    /// <summary>
    /// Unlocks level + 1 in the same theme if it exists and is locked; after the last level the
    /// indexer returns null and nothing unlocks. The star sum reads saved counts, so stars set for
    /// this level before the call count. Example: the next locked theme needs 50 and 52 stars are
    /// saved, so that theme unlocks. At most one theme unlocks per call. A threshold of 0 means no
    /// locked theme remains, or that theme has no mapped threshold.
    /// </summary>
    public static void CompleteLevel(int theme, int level, out bool unlockedNewLevel, out bool unlockedNewTheme)
    {
        unlockedNewLevel = false;
        unlockedNewTheme = false;

        // Get the next new level to unlock, if any
        int levelToUnlock = level + 1;

        ThemeStats curTheme = _themeStats[theme];
        LevelStats nextLevel = curTheme[levelToUnlock];
        if (nextLevel != null && nextLevel.unlocked == false)
        {
            unlockedNewLevel = true;
            nextLevel.Unlock();
        }

        int neededStars = GetNextThemeNeededStars();
        int curStars = GetTotalStars();
        if(neededStars != 0 && curStars >= neededStars)
        {
            unlockedNewTheme = true;
            GetNextLockedTheme().Unlock();
        }

        // Stats and achievement progress go into the data file here, but the file itself is not
        // written in this method.
        LogGameData();
        CheckAllAchievements();
    }

    /// <summary>
    /// With no current level set, reports no unlocks and changes nothing.
    /// </summary>
    public static void CompleteCurrentLevel(out bool unlockedNewLevel, out bool unlockedNewTheme)
    {
        unlockedNewLevel = false;
        unlockedNewTheme = false;
        if (StaticData.currentLevelSet == false)
            return;

        CompleteLevel(StaticData.currentTheme, StaticData.currentLevel, out unlockedNewLevel, out unlockedNewTheme);
    }


    /// <summary>
    /// The level keeps its best star count: true only when stars beat the saved value.
    /// </summary>
    public static bool SetCurrentLevelStars(int stars)
    {
        if (StaticData.currentLevelSet == false)
            return false;

        LevelStats curLevel = _themeStats[StaticData.currentTheme][StaticData.currentLevel];
        return curLevel.SetStars(stars);
    }

    /// <summary>
    /// True only when the score beats the saved high score; a new high also calls the theme's
    /// Submit.
    /// </summary>
    public static bool SetCurrentLevelHighScore(int score)
    {
        if (StaticData.currentLevelSet == false)
            return false;

        LevelStats curLevel = _themeStats[StaticData.currentTheme][StaticData.currentLevel];
        return curLevel.SetHighScore(score);
    }

    /// <summary>
    /// Returns 0 when no level is set, the same as an unplayed level.
    /// </summary>
    public static int CurrentLevelHighScore()
    {
        if (StaticData.currentLevelSet == false)
            return 0;

        LevelStats curLevel = _themeStats[StaticData.currentTheme][StaticData.currentLevel];
        return curLevel.highScore;
    }

    public static int CurrentLevelStars()
    {
        if (StaticData.currentLevelSet == false)
            return 0;

        LevelStats curLevel = _themeStats[StaticData.currentTheme][StaticData.currentLevel];
        return curLevel.stars;
    }

    /// <summary>
    /// Sums high scores over themes from index 1 and leaves index 0 out, as GetTotalStars does.
    /// </summary>
    public static int GetTotalPoints()
    {
        int pts = 0;
        for (int i = 1; i < _themeStats.Length; i++)
        {
            pts += _themeStats[i].GetTotalPoints();
        }
        return pts;
    }

    public static int GetTotalStars()
    {
        int stars = 0;
        for (int i = 1; i < _themeStats.Length; i++)
        {
            stars += _themeStats[i].GetTotalStars();
        }
        return stars;
    }

    /// <summary>
    /// Cumulative threshold for unlocking themes 2 to 6; theme 1 and any other index need 0.
    /// </summary>
    public static int GetNeededStars(int theme)
    {
        switch (theme)
        {
            case 1:
                return 0;
            case 2:
                return STARS_FOR_THEME_2;
            case 3:
                return STARS_FOR_THEME_3;
            case 4:
                return STARS_FOR_THEME_4;
            case 5:
                return STARS_FOR_THEME_5;
            case 6:
                return STARS_FOR_THEME_6;
        }

        return 0;
    }

    /// <summary>
    /// Finds the first locked theme from index 1 and returns its threshold, or 0 when all are
    /// unlocked. With themes 1 and 2 unlocked and 3 locked it returns 150.
    /// </summary>
    public static int GetNextThemeNeededStars()
    {
        int i = 0;
        for (i = 1; i < _themeStats.Length; i++)
        {
            if(_themeStats[i].unlocked == false)
                break;
        }
        if (i == _themeStats.Length)
            return 0;
        return GetNeededStars(i);
    }

    /// <summary>
    /// Same search, returning the theme or null. CompleteLevel calls it only after a nonzero
    /// threshold, which means a locked theme exists.
    /// </summary>
    public static ThemeStats GetNextLockedTheme()
    {
        for (int i = 1; i < _themeStats.Length; i++)
        {
            if (_themeStats[i].unlocked == false)
                return _themeStats[i];
        }
        return null;
    }


    /// <summary>
    /// Amounts of zero or less are ignored, so this cannot subtract.
    /// </summary>
    public static void AddAirstrikes(int amount)
    {
        if (amount <= 0)
            return;
        _airstrikes.Value = _airstrikes.Value + amount;
        _airstrikes.Save();
        _dataFile.Save();
    }

    /// <summary>
    /// Returns false with no change at zero or below; otherwise spends one and writes the file at
    /// once.
    /// </summary>
    public static bool UseAirstrike()
    {
        if (_airstrikes.Value <= 0)
            return false;
        _airstrikes.Value = _airstrikes.Value - 1;
        _airstrikes.Save();
        _dataFile.Save();
        return true;
    }


    public static void AddRefills(int amount)
    {
        if (amount <= 0)
            return;
        _refills.Value = _refills.Value + amount;
        _refills.Save();
        _dataFile.Save();
    }

    public static bool UseRefill()
    {
        if (_refills.Value <= 0)
            return false;
        _refills.Value = _refills.Value - 1;
        _refills.Save();
        _dataFile.Save();
        return true;
    }

    /// <summary>
    /// Needs a streak of DAYS_FOR_REWARD. The first reward unlocks theme 6 and later ones give one
    /// refill. Either way the streak resets to 0, so the next reward takes four more counted days.
    /// </summary>
    public static bool CollectReward(out string notification)
    {
        notification = string.Empty;
        if (_visitDays.Value < DAYS_FOR_REWARD)
            return false;

        if (_themeStats[6].unlocked == false)
        {
            _themeStats[6].Unlock();
            notification = "You unlocked the Circus!";
        }
        else
        {
            _refills.Value = _refills.Value + 1;
            _refills.Save();
            notification = "You got 1 Ammo Resurrection!";
        }

        _visitDays.Value = 0;
        _visitDays.Save();
        _dataFile.Save();
        return true;
    }

    /// <summary>
    /// index must lie within the theme array; it is not range-checked.
    /// </summary>
    public static void UnlockTheme(int index)
    {
        _themeStats[index].Unlock();
        _dataFile.Save();
    }


    public static void UpdateLastVisited()
    {
        DateTime start = new DateTime(2001, 1, 1);
        long delta = System.DateTime.UtcNow.Ticks - start.Ticks;
        if(delta < 0)
            delta = 0;
        int today = (int) new System.TimeSpan(delta).TotalDays;

        // A later day adds one however many days have passed, and a second visit on the same day
        // adds nothing. Example: last day 100 and today 103 adds one. A clock turned back adds
        // nothing but still moves lastVisit to today.
        int days = today - _lastVisitDay.Value;
        if(days > 0)
            _visitDays.Value = _visitDays.Value + 1;
        // The cap holds the streak at 4, so rewardAvailable stays true until CollectReward resets
        // it.
        _visitDays.Value = Mathf.Min(_visitDays.Value, DAYS_FOR_REWARD);

        _lastVisitDay.Value = today;
        _lastVisitDay.Save();
        _visitDays.Save();
        _dataFile.Save();
    }

    /// <summary>
    /// Forces an achievement to its target. It is queued only if it was not already complete, and
    /// the file is written either way.
    /// </summary>
    public static void CompleteAchievement(int index)
    {
        if (_achievements[index].CompleteAchievement())
            _currentCompletedAchievements.Add(_achievements[index]);
        _dataFile.Save();
    }

    /// <summary>
    /// Takes the oldest newly completed achievement off the queue; null when it is empty.
    /// </summary>
    public static Achievement PopFirstCompletedAchievement()
    {
        if (!hasCompletedAchievements)
            return null;
        Achievement a = _currentCompletedAchievements[0];
        _currentCompletedAchievements.RemoveAt(0);
        return a;
    }

    /// <summary>
    /// Each assignment inside the initializer sets the named field and puts the same object in
    /// _stats, so the properties and LogGameData share instances.
    /// </summary>
    static void InitializeGameData()
    {
        _stats = new GRHiddenInt[]
        {
            _zombiesKilled = new GRHiddenInt(_dataFile, "zombiesKilled", 0),
            _headshots = new GRHiddenInt(_dataFile, "headshots", 0),
            _zombieArmDetachments = new GRHiddenInt(_dataFile, "armDetachments", 0),
            _zombieLegDetachments = new GRHiddenInt(_dataFile, "legDetachments", 0),
            _zombiesBurned = new GRHiddenInt(_dataFile, "zombiesBurned", 0),
            _zombiesExploded = new GRHiddenInt(_dataFile, "zombiesExploded", 0),
            _lumberjacksKilled = new GRHiddenInt(_dataFile, "lumberjacksKilled", 0),
            _batsKilled = new GRHiddenInt(_dataFile, "batsKilled", 0),
            _turretsDeployed = new GRHiddenInt(_dataFile, "turretsDeployed", 0),
            _bulletsFired = new GRHiddenInt(_dataFile, "bulletsFired", 0),
        };
    }

    /// <summary>
    /// Puts the stats counted during play in the data file; Save writes it to disk.
    /// </summary>
    static void LogGameData()
    {
        foreach (GRHiddenInt stat in _stats)
            stat.Save();
    }

    /// <summary>
    /// Moves every achievement on from its stat (level ones only on their level) and queues the
    /// newly completed ones for the level-complete pop-up.
    /// </summary>
    static void CheckAllAchievements()
    {
        // Level-bound achievements compare against this name; the others ignore it.
        string level = StaticData.currentLevelName;
        foreach (Achievement a in _achievements)
        {
            if (a.CheckAchievement(level))
                _currentCompletedAchievements.Add(a);
        }
    }



    static void SubmitToGameCenter()
    {
        SubmitScoresRecurse();
    }

    static int _scoreSubmissionIndex;
    /// <summary>
    /// Walks themes from index 1, passing this method as each Submit callback. The last theme gets
    /// SubmitTotalScore instead, and the index returns to 0 for the next run.
    /// </summary>
    static void SubmitScoresRecurse()
    {
        _scoreSubmissionIndex++;
        if (_scoreSubmissionIndex == _themeStats.Length - 1)
        {
            int i = _scoreSubmissionIndex;
            _scoreSubmissionIndex = 0;
            _themeStats[i].Submit(SubmitTotalScore, true);
        }
        else
            _themeStats[_scoreSubmissionIndex].Submit(SubmitScoresRecurse, true);
    }



    static int _achievementSubmissionIndex = 0;
    /// <summary>
    /// Each Submit callback re-enters here with the next index. Running past the end resets the
    /// index to 0 and stops.
    /// </summary>
    static void SubmitAchievementsRecurse()
    {
        if (_achievementSubmissionIndex >= _achievements.Length)
        {
            _achievementSubmissionIndex = 0;
            return;
        }


        _achievementSubmissionIndex++;
        _achievements[_achievementSubmissionIndex - 1].Submit(SubmitAchievementsRecurse, true);
    }

    static void SubmitTotalScore()
    {
    }

    /// <summary>
    /// Records the total points as submitted only on success, then writes the file.
    /// </summary>
    static void OnScoreSubmitted(bool success)
    {
        if (success == false)
            return;
        _submittedHighScore.Value = GetTotalPoints();
        _submittedHighScore.Save();
        Save();
    }

    /// <summary>
    /// The level-bound entries read CurrentLevelStars. For example, the Lab_01 entry completes when
    /// checked on that level with 3 stars saved, and the targets of 1 need any star, that is, a
    /// finished level.
    /// </summary>
    static void InitializeAchievements()
    {
        // Ids key the saved progress: keep each one with its achievement.
        _achievements = new Achievement[]
        {
            new Achievement(_dataFile, "First Blood", () => zombiesKilled, 0, 1, "Kill a zombie", "Killed a zombie"),
            new Achievement(_dataFile, "Zombie Hunter", () => zombiesKilled, 1, 100, "Kill 100 zombies", "Killed 100 zombies"),
            new Achievement(_dataFile, "Zombie Slayer", () => zombiesKilled, 2, 1000, "Kill 1000 zombies", "Killed 1000 zombies"),
            new Achievement(_dataFile, "Sharpshooter", () => headShots, 3, 10, "Make 10 headshots", "Made 10 headshots"),
            new Achievement(_dataFile, "Head Hunter", () => headShots, 4, 100, "Make 100 headshots", "Made 100 headshots"),
            new Achievement(_dataFile, "Disarming", () => zombieArmDetachments, 5, 25, "Shoot off 25 arms", "Shot off 25 arms"),
            new Achievement(_dataFile, "Legless", () => zombieLegDetachments, 6, 25, "Shoot off 25 legs", "Shot off 25 legs"),
            new Achievement(_dataFile, "Well Done", () => zombiesBurned, 7, 10, "Burn 10 zombies", "Burned 10 zombies"),
            new Achievement(_dataFile, "Demolition", () => zombiesExploded, 8, 25, "Blow up 25 zombies", "Blew up 25 zombies"),
            new Achievement(_dataFile, "Bat Catcher", () => batsKilled, 9, 10, "Kill 10 bats", "Killed 10 bats"),
            new Achievement(_dataFile, "Trigger Happy", () => bulletsFired, 10, 500, "Fire 500 shots", "Fired 500 shots"),
            new Achievement(_dataFile, "Perfect Start", CurrentLevelStars, 11, 3, "Get 3 stars on Lab 1", "Got 3 stars on Lab 1", "Lab_01"),
            new Achievement(_dataFile, "Lab Graduate", CurrentLevelStars, 12, 1, "Finish Lab 20", "Finished Lab 20", "Lab_20"),
            new Achievement(_dataFile, "Ringmaster", CurrentLevelStars, 13, 1, "Finish Circus 15", "Finished Circus 15", "Circus_15"),
        };
        // A fresh queue, so after Clear no pop-ups are left from before.
        _currentCompletedAchievements = new List<Achievement>();
    }



    /// <summary>
    /// Tracks one achievement's progress toward its target in the data file, under keys made from
    /// its id. Progress only rises and is capped at the target.
    /// </summary>
    public class Achievement
    {
        string _name, _uncompletedDescription, _completedDescription;
        string _level;
        GRHiddenInt _progression;
        GRHiddenInt _submittedProgression;
        GRHiddenInt _id;
        GRHiddenInt _amountNeeded;
        achievementFunction _updateAchievement;

        public Achievement(GRDataFile dataFile, string name, achievementFunction f, int id, 
                            int amountNeeded, string uncompletedDescription, string completedDescription, string level = null)
        {
            _name = name;
            _progression = new GRHiddenInt(dataFile, "ach_" + id + "_prog", 0);
            _submittedProgression = new GRHiddenInt(dataFile, "ach_" + id + "_sub", 0);
            // The id and target are not bound to the file, so they come from the constructor on
            // each run.
            _id = new GRHiddenInt(id);
            _amountNeeded = new GRHiddenInt(amountNeeded);
            _updateAchievement = f;

            _uncompletedDescription = uncompletedDescription;
            _completedDescription = completedDescription;
            _level = level;
        }

        public string name { get { return _name; } }
        public bool completed { get { return _progression.Value >= _amountNeeded.Value;} }

        public float progress 
        { 
            get 
            { 
                // The fraction of the target, capped at 1: 40 of 100 kills gives 0.4.
                return Mathf.Min((float) _progression.Value / (float) _amountNeeded.Value, 1.0f); 
            } 
        }

        public bool showProgress
        {
            // A target of 1 is a one-off, so no progress bar is shown for it.
            get { return _amountNeeded.Value != 1; }
        }
        
        public string description
        {
            get
            {
                if (completed)
                    return _completedDescription;
                else
                    return _uncompletedDescription;
            }
        }

        public string level { get { return _level; } }

        public void Save()
        {
            _progression.Save();
        }

        /// <summary>
        /// When the achievement is already complete or the level is wrong, returns false without
        /// reading its stat. Otherwise it feeds the stat to UpdateAchievement and returns true only
        /// if this call completed it.
        /// </summary>
        public bool CheckAchievement(string currentLevel)
        {
            if (completed)
                return false;

            if(_level != null && _level != currentLevel)
                return false;

            UpdateAchievement(_updateAchievement());
            return completed;
        }

        public bool CompleteAchievement()
        {
            if (completed)
                return false;
            UpdateAchievement(_amountNeeded.Value);
            return true;
        }

        public void Submit(Action onFinish = null, bool forceCallback = false)
        {
        }

        public void Clear()
        {
            // Zeroes both the progress and the submitted-progress keys.
            _progression.Value = 0;
            _progression.Save();

            _submittedProgression.Value = 0;
            _submittedProgression.Save();
        }

        void UpdateAchievement(int p)
        {
            // Progress never drops and never exceeds the target. With target 100 and 40 saved, an
            // input of 30 is ignored and 150 stores 100.
            if (p <= _progression.Value)
                return;
            if (p > _amountNeeded.Value)
                p = _amountNeeded.Value;
            _progression.Value = p;
            _progression.Save();
        }


        Action _submitCallback;
        void OnAchievementSubmitted(bool success)
        {
            // The callback runs before the success check, so a submission chain goes on after a
            // failure; only success records the submitted progress.
            if (_submitCallback != null)
                _submitCallback();
            if (success == false)
                return;
            _submittedProgression.Value = _progression.Value;
            _submittedProgression.Save();
        }
    }


    /// <summary>
    /// Star count, high score and unlock flag for one level, keyed by the level's name from its
    /// theme.
    /// </summary>
    public class LevelStats
    {
        ThemeStats _theme;
        int _levelIndex;

        GRHiddenInt _stars;
        GRHiddenInt _highScore;
        GRHiddenInt _unlocked;

        public LevelStats(GRDataFile dataFile, ThemeStats theme, int levelIndex)
        {
            _theme = theme;
            _levelIndex = levelIndex;

            // name needs _theme and _levelIndex, so those are set before the keys are built.
            _stars = new GRHiddenInt(dataFile, name + "_str", 0);
            _highScore = new GRHiddenInt(dataFile, name + "_scr", 0);
            _unlocked = new GRHiddenInt(dataFile, name + "_unl", 0);
        }

        public string name { get { return _theme.theme[_levelIndex]; } }
        public int highScore { get { return _highScore.Value; } }
        public int stars { get { return _stars.Value; } }
        public bool unlocked { get { return _unlocked.Value == 1; } }
        /// <summary>
        /// A level counts as completed once any star is saved.
        /// </summary>
        public bool completed { get { return _stars.Value > 0; } }

        /// <summary>
        /// Keeps the maximum: a score that doesn't beat the saved one returns false. A raise saves
        /// it and calls the theme's Submit with SubmitTotalScore as the callback.
        /// </summary>
        public bool SetHighScore(int newScore)
        {
            if (_highScore.Value >= newScore)
                return false;
            _highScore.Value = newScore;

            _highScore.Save();
            _theme.Submit(SubmitTotalScore);
            return true;
        }

        public bool SetStars(int stars)
        {
            if (_stars.Value >= stars)
                return false;
            _stars.Value = stars;
            _stars.Save();
            return true;
        }

        public void Unlock()
        {
            _unlocked.Value = 1;
            _unlocked.Save();
        }
    }

    /// <summary>
    /// Groups one LevelStats per level of a LevelTheme, plus the theme's submitted-score key. The
    /// theme counts as unlocked when its first level is.
    /// </summary>
    public class ThemeStats
    {
        GRHiddenInt _submittedScore;
        LevelTheme _theme;
        LevelStats[] _stats;
        string _gcCode;

        public ThemeStats(GRDataFile dataFile, LevelTheme theme)
        {
            _submittedScore = new GRHiddenInt(dataFile, theme.name + "_subScore", 0);
            _theme = theme;
            int c = theme.LevelCount;
            _stats = new LevelStats[c];
            for (int i = 0; i < c; i++)
            {
                _stats[i] = new LevelStats(dataFile, this, i);
            }
        }

        public bool unlocked { get { return _stats[0].unlocked; } }
        /// <summary>
        /// Indices at or past the end return null instead of throwing, and CompleteLevel relies on
        /// this after the last level.
        /// </summary>
        public LevelStats this[int i] { get { if (i >= _stats.Length) return null; return _stats[i]; } }
        public LevelTheme theme { get { return _theme; } }
        public string gcCode { get { return _gcCode; } }

        public int GetTotalStars()
        {
            int stars = 0;
            foreach (LevelStats s in _stats)
            {
                stars += s.stars;
            }
            return stars;
        }
        public int GetTotalPoints()
        {
            int pts = 0;
            foreach (LevelStats s in _stats)
            {
                pts += s.highScore;
            }
            return pts;
        }
        /// <summary>
        /// Counts unlocked levels from the start up to the first locked one. With levels 0 to 4
        /// unlocked and 5 locked it returns 5.
        /// </summary>
        public int GetCurrentLevel()
        {
            int c = 0;
            for (int i = 0; i < _stats.Length; i++)
            {
                if (_stats[i].unlocked == false)
                    break;
                c++;
            }
            return c;
        }

        public void Unlock()
        {
            // Only the first level unlocks; later levels follow through CompleteLevel.
            _stats[0].Unlock();
        }
        public void UnlockAll()
        {
            for (int i = 0; i < _stats.Length; i++)
            {
                _stats[i].Unlock();
            }
        }

        public void Submit(Action onFinish = null, bool forceCallback = false)
        {
        }

        Action _submitCallback;
        void OnScoreSubmitted(bool success)
        {
            if (_submitCallback != null)
                _submitCallback();
            if (success == false)
                return;
            _submittedScore.Value = GetTotalPoints();
            _submittedScore.Save();
        }
    }
}
