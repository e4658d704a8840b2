/*
 * Drives the in-level HUD and its overlay screens: the level start card, pause menu, airstrike and
 * refill prompts, store hand-off, ammo warning, and the level complete screen with its stars,
 * score count-up, chapter progress bar and achievement popups. Awake stores the component in a
 * static instance, which the static entry points SetShotDisplay, CountShot, RemoveNextShot,
 * OnCompleteLevel and ShowAmmoPopup read. Menus hold the game by setting Time.timeScale to
 * MIN_TIME_SCALE and calling PauseManager. For that reason most animations here are coroutines
 * timed on Time.realtimeSinceStartup rather than scaled time. Screens slide in and out through
 * TransitionScreen, and Update accepts back, airstrike and restart commands only once the relevant
 * panel has settled at y = 0.
 */
using UnityEngine;
using System.Collections;

public class InGameMenu : MonoBehaviour 
{
	/// <summary>
	/// Time scale used while a menu or prompt holds the game; Update treats any time scale at or
	/// below it as held when deciding to show the controller cursor.
	/// </summary>
	public const float MIN_TIME_SCALE		= 0.001f;
	/// <summary>
	/// Lowest per-second catch-up rate for the HUD score counter; Update raises any smaller gap to
	/// this rate.
	/// </summary>
	private static int SCORE_INCREASE_RATE_BASE = 6000;

	public Camera hudCamera;
	public Transform cursor;
	public tk2dTextMesh scoreDisplay;
	public tk2dSprite[] shotDisplays;
	public tk2dTextMesh[] shotPointDisplays;
	public Transform activeShotMarker;
	public float shotSpacing;
	public float shotTransitionSpeed;
	/// <summary>
	/// The first icon, the next shot to fire, uses activeShotScale; queued icons use
	/// incativeShotScale. AnimateInShot and AnimateOutShot peak at activeShotScale + 0.35.
	/// </summary>
	public float activeShotScale				= 0.5f;
	public float incativeShotScale				= 0.4f;
	/// <summary>
	/// Peak scale of a per-shot point label in AnimatePointDisplay; hidden labels rest at zero
	/// scale.
	/// </summary>
	public float shotPointScale					= 0.35f;
	/// <summary>
	/// Added to a shot icon's world position to place its point label in CountShot.
	/// </summary>
	public Vector3 shotPointOffset				= new Vector3(-10f, 20f, 0f);

	public GameObject inGameDisplay;
	public tk2dTextMesh airstrikeDisplay;
	public GameObject airstrikeX;
	public tk2dTextMesh restartText;
	public tk2dTextMesh refillDisplay;
	public Transform refillButton;
	public tk2dTextMesh ammoPopup;

	public GameObject levelStartScreen;
	public tk2dTextMesh levelStartLevelDisplay;
	public tk2dTextMesh levelStartScoreDisplay;
	public GameObject[] levelStartStars;

	public GameObject pauseMenu;
	public tk2dTextMesh pauseLevelDisplay;
	public tk2dTextMesh pauseScoreDisplay;
	public GameObject[] pauseStars;

	public GameObject levelCompleteMenu;
	public tk2dTextMesh completeScoreMessage;
	public tk2dTextMesh completeScoreDisplay;
	public GameObject progressParent;
	public tk2dTextMesh progressText;
	public tk2dBaseSprite progressBar;
	public GameObject[] completeStars;
	public ParticleSystem[] completeStarParticles;
	public GameObject levelCompleteButtons;
	public GameObject nextLevelButton;
	public GameObject continueButton;

	public Transform airstrikeContainer;
	public tk2dTextMesh airstrikeInfo;
	public tk2dTextMesh airstrikeCount;

	public Transform airstrikeConfirmContainer;
	public tk2dTextMesh confirmationTitle;
	public tk2dTextMesh confirmationText;

	public Transform achievementDisplayContainer;
	public tk2dTextMesh achievementTitle;
	public tk2dTextMesh achievementDescription;

	public Transform videoContinueButton;

	public Shader transitionShader;
	/// <summary>
	/// Fade and tint effect added to the HUD camera in Awake; static so ShowAmmoPopup can test for
	/// it before touching the instance.
	/// </summary>
	private static TransitionEffect _transitionEffect;

	/// <summary>
	/// Set in Awake; the static entry points reach the HUD through it.
	/// </summary>
	private static InGameMenu _instance;
	public static InGameMenu instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// Score currently shown, which Update moves toward ScoreManager.score.
	/// </summary>
	private int displayScore;

	/// <summary>
	/// Full-width progress bar scale captured in Awake; fill fractions multiply only its x.
	/// </summary>
	private Vector3 _progressBarScale;

	/// <summary>
	/// Rewarded-video continues granted this attempt; a non-zero value stops the continue button
	/// from being offered again until ReloadLevel clears it.
	/// </summary>
	private int _videoContinueCount;

	/// <summary>
	/// True while AnimateAmmoPopup runs; _ammoPopupTime is the real time at which that popup ends.
	/// </summary>
	private static bool _showingAmmoPopup;
	private static float _ammoPopupTime;

	/// <summary>
	/// Registers this HUD globally and with the input and store code, captures the bar scale before
	/// anything resizes it, hides the end-of-shots widgets and the ammo popup, and installs the
	/// transition effect on the HUD camera.
	/// </summary>
	private void Awake()
	{
		_instance						= this;

		InputManager.inputCamera		= hudCamera;

		displayScore				= 0;

		_progressBarScale				= progressBar.scale;

		restartText.gameObject.SetActive(false);
		refillButton.gameObject.SetActive(false);

		videoContinueButton.gameObject.SetActive(false);

		_showingAmmoPopup				= false;
		ammoPopup.gameObject.SetActive(false);

		if (LoadingCamera.instance != null)
		{
			LoadingCamera.instance.Hide();
		}

		_transitionEffect				= hudCamera.gameObject.AddComponent<TransitionEffect>();
		_transitionEffect.Initialize(transitionShader, 4f);

		InputManager.showCursor			= false;

		StoreMenu.inGameMenu			= this;
	}

	/// <summary>
	/// Hides every overlay. When a level is selected, it then shows the start card with day number,
	/// high score and stars, fades in, and holds the game until DisplayStartScreen removes the
	/// card.
	/// </summary>
	private void Start()
	{
		pauseMenu.SetActive(false);
		levelCompleteMenu.SetActive(false);

		airstrikeContainer.gameObject.SetActive(false);
		airstrikeConfirmContainer.gameObject.SetActive(false);

		achievementDisplayContainer.gameObject.SetActive(false);

		PauseManager.Initialize();

		// Without a current level only the overlays are hidden; no start card, fade or hold
		// happens.
		if (!StaticData.currentLevelSet)
		{
			levelStartScreen.SetActive(false);
			return;
		}

		levelStartScreen.SetActive(true);
		// The day number is one-based: level index 0 shows as Day 1.
		levelStartLevelDisplay.text		= "Day " + (StaticData.currentLevel + 1);
		levelStartScoreDisplay.text		= ProgressKeeper.CurrentLevelHighScore().ToString();
		levelStartLevelDisplay.Commit();
		levelStartScoreDisplay.Commit();
		SetAirstrikeDisplay();
		SetRefillDisplay();

		//hide inactive stars
		for (int i = ProgressKeeper.CurrentLevelStars(); i < 3; i++)
		{
			// Example: a level with one star hides indices 1 and 2, leaving one star visible.
			levelStartStars[i].SetActive(false);
		}

		//fade in
		_transitionEffect.StartTransition(Color.black, Color.white, 0.5f, 0f);

		//transition in the in game ui
		ToggleInGameUI(true, 1.5f);

		//run timed actions after showing the level start menu
		StartCoroutine(DisplayStartScreen());

		//prevent interaction until the game starts
		Time.timeScale				= MIN_TIME_SCALE;
		// The near-zero time scale plus PauseManager.Pause keep play from starting while the card
		// shows; DisplayStartScreen calls UnPause when it slides the card away.
		PauseManager.Pause();
	}

	/// <summary>
	/// Runs every frame. It animates the score counter and routes the back command to pause or
	/// resume. Once the start card is gone, it also handles the airstrike and restart commands for
	/// controller input.
	/// </summary>
	private void Update()
	{
		//refill ammo key press testing
		if (Input.GetKeyDown(KeyCode.R))
		{
			LevelManager.RefillAmmo();
		}
		
		//animate score increases
		if (ScoreManager.score != displayScore)
		{
			int diff = ScoreManager.score - displayScore;
			// The per-second rate is the remaining gap, but never below 6000. Example: a gap of
			// 1,200 at 60 fps gives 6000 × 0.0167 ≈ 100 per frame; a gap of 60,000 gives about
			// 1,000 per frame, shrinking as the gap closes.
			diff = (diff < SCORE_INCREASE_RATE_BASE) ? SCORE_INCREASE_RATE_BASE : diff;
			displayScore += (int)(diff * Time.deltaTime);
			// The floor rate can overshoot a small gap, so the value is clamped. A score that
			// dropped below the display also snaps straight down, since its negative gap is raised
			// to 6000 and then clamped.
			if (displayScore > ScoreManager.score)
			{
				displayScore		= ScoreManager.score;
			}
			scoreDisplay.text		= displayScore.ToString("#,#");
			scoreDisplay.Commit();
		}

		if (InputManager.GetCommandState(Command.BACK) == CommandState.STARTED)
		{
			if (pauseMenu.activeInHierarchy)
			{
				// Back is ignored while the pause menu is still sliding; it rests at y = 0 only
				// when fully shown.
				if (pauseMenu.transform.localPosition.y != 0)
				{
					return;
				}

				ResumeButtonPressed();
			}
			else
			{
				// Likewise the HUD must have settled at y = 0, which ToggleInGameUI reaches only
				// at the end of a show transition.
				if (inGameDisplay.transform.localPosition.y != 0)
				{
					return;
				}

				PauseButtonPressed();
			}
		}

		if (levelStartScreen.activeInHierarchy)
		{
			// Controller navigation is off while the start card is up, and none of the commands
			// below run.
			InputManager.updateController		= false;
			return;
		}

		InputManager.updateController			= true;

		if (!InputManager.usingController)
		{
			return;
		}

		// Menus lower the time scale to MIN_TIME_SCALE, so the cursor appears whenever the game is
		// held for a menu.
		if (Time.timeScale <= MIN_TIME_SCALE)
		{
			InputManager.showCursor			= true;
		}

		// Once the level's airstrike has been used, neither the airstrike nor the restart command
		// is handled here.
		if (LevelManager.airstrikeUsed)
		{
			return;
		}

		// The airstrike command works during full-speed play, or to dismiss an open airstrike
		// prompt; other slowed states ignore it.
		if (InputManager.GetCommandState(Command.AIRSTRIKE) == CommandState.STARTED && (Time.timeScale == 1 || airstrikeContainer.gameObject.activeInHierarchy))
		{
			// An open prompt resting at world y = 0 is dismissed. Otherwise the confirmation
			// opens, but only if the HUD has settled.
			if (airstrikeContainer.gameObject.activeInHierarchy && airstrikeContainer.position.y == 0)
			{
				CloseAirstrikePromptPressed();
			} 
			else if (inGameDisplay.transform.localPosition.y == 0)
			{
				InGameAirstrikePressed();
			}
		}

		// Restart is accepted during play or from the pause menu; RetryButtonPressed picks which
		// menu to slide away.
		if (InputManager.GetCommandState(Command.RESTART) == CommandState.STARTED && (Time.timeScale == 1 || pauseMenu.gameObject.activeInHierarchy))
		{
			RetryButtonPressed();
		}
	}

	#region buttons

	/// <summary>
	/// Slides the HUD out while PauseGame slides the pause menu in.
	/// </summary>
	public void PauseButtonPressed()
	{
		ToggleInGameUI(false);
		StartCoroutine(PauseGame(true));
	}

	/// <summary>
	/// Picks the visible menu to slide away. If both are active, the level complete menu wins
	/// because it is checked last.
	/// </summary>
	public void ExitButtonPressed()
	{		
		Transform screen		= null;

		if (pauseMenu.activeInHierarchy)
		{
			screen				= pauseMenu.transform;
		}
		if (levelCompleteMenu.activeInHierarchy)
		{
			screen				= levelCompleteMenu.transform;
		}

		StartCoroutine(ExitGame(screen));
	}

	public void ResumeButtonPressed()
	{		
		ToggleInGameUI(true);
		StartCoroutine(PauseGame(false));
	}

	/// <summary>
	/// Restores normal time before leaving. When StaticData reports no next level, it goes to the
	/// first scene instead of loading another level.
	/// </summary>
	public void NextLevelButtonPressed()
	{
		Time.timeScale			= 1.0f;

		if (StaticData.MoveToNextLevel())
		{
			StartCoroutine(LoadLevel(levelCompleteMenu.transform));
		}
		else
		{
			StartCoroutine(ExitGame(levelCompleteMenu.transform));
		}
	}

	/// <summary>
	/// Marks the load as a reload, so LoadLevel resets in place rather than loading the Level
	/// scene. With no menu open, as for a controller restart during play, the level resets at once
	/// with no slide or fade.
	/// </summary>
	public void RetryButtonPressed()
	{
		Transform current			= null;
		if (pauseMenu.activeInHierarchy)
		{
			current					= pauseMenu.transform;
		}
		if (levelCompleteMenu.activeInHierarchy)
		{
			current					= levelCompleteMenu.transform;
		}

		StaticData.reload			= true;

		if (current != null)
		{
			StartCoroutine(LoadLevel(current));
			return;
		}

		ReloadLevel();
	}

	/// <summary>
	/// Shared by both prompts. If the airstrike prompt is closed and the confirmation does not show
	/// the airstrike wording, the confirmation holds the refill question, so the press goes to
	/// RefillButtonPressed.
	/// </summary>
	public void AirstrikeButtonPressed()
	{
		if (!airstrikeContainer.gameObject.activeInHierarchy && confirmationTitle.text != "use an airstrike?")
		{
			RefillButtonPressed();
			return;
		}

		// With airstrikes in stock, whichever container is open closes, which also unpauses. The
		// airstrike then runs and the HUD count refreshes.
		if (ProgressKeeper.airstrikes > 0)
		{			
			if (airstrikeContainer.gameObject.activeInHierarchy)
			{
				StartCoroutine(CloseAirstrikePrompt(airstrikeContainer));
			}
			else
			{
				StartCoroutine(CloseAirstrikePrompt(airstrikeConfirmContainer));
			}
			LevelManager.Airstrike(0.25f);
			SetAirstrikeDisplay();
		}
		else
		{
			//show exit transition
			if (airstrikeContainer.gameObject.activeInHierarchy)
			{
				// Without stock, the open container only slides out, skipping
				// CloseAirstrikePrompt's unpause and deactivation, and the store opens on top.
				TransitionScreen(airstrikeContainer, Vector3.zero, new Vector3(0, -640, 0), 0.25f, false);
			}
			else
			{
				TransitionScreen(airstrikeConfirmContainer, Vector3.zero, new Vector3(0, -640, 0), 0.25f, false);
			}

			StoreMenu.ShowStore();
		}
	}

	/// <summary>
	/// Always closes the confirmation container first. With refills, ammo is restored, the
	/// end-of-shots buttons are hidden and the HUD returns; otherwise the airstrike prompt
	/// container slides out and the store opens.
	/// </summary>
	public void RefillButtonPressed()
	{
		StartCoroutine(CloseAirstrikePrompt(airstrikeConfirmContainer));

		if (ProgressKeeper.refills > 0)
		{
			LevelManager.RefillAmmo();
			refillButton.gameObject.SetActive(false);
			videoContinueButton.gameObject.SetActive(false);
			ToggleInGameUI(true);	
		}
		else
		{
			//show exit transition
			TransitionScreen(airstrikeContainer, Vector3.zero, new Vector3(0, -640, 0), 0.25f, false);

			StoreMenu.ShowStore();
		}
	}

	public void CloseAirstrikePromptPressed()
	{
		if (airstrikeContainer.gameObject.activeInHierarchy)
		{
			StartCoroutine(CloseAirstrikePrompt(airstrikeContainer));
		}
		else
		{
			StartCoroutine(CloseAirstrikePrompt(airstrikeConfirmContainer));
		}
		ToggleInGameUI(true);
	}

	public void InGameAirstrikePressed()
	{
		ShowAirstrikeConfirmation();
	}

	/// <summary>
	/// The button is hidden before the video plays, so it cannot be pressed twice; OnVideoContinue
	/// receives the result.
	/// </summary>
	public void ContinuePressed()
	{
		//hide the video continue button until finished
		videoContinueButton.gameObject.SetActive(false);

		//show the video, then add the ammo back when the user is finished
		AdServiceController.ShowRewardedVideo(OnVideoContinue);
	}

	/// <summary>
	/// Only a watched video grants the free refill and counts toward the limit of one continue per
	/// attempt.
	/// </summary>
	protected void OnVideoContinue(bool watched)
	{
		if (!watched)
		{
			return;
		}

		_videoContinueCount++;

		LevelManager.FreeRefillAmmo();

		refillButton.gameObject.SetActive(false);
		videoContinueButton.gameObject.SetActive(false);
	}

	public void AchievementButtonPressed()
	{		
		// Taps are ignored while the popup is under half size, that is, mid pop-in or pop-out.
		if (achievementDisplayContainer.localScale.x < 0.5f)
		{
			return;
		}

		//no more achievements, close the popup and show the reward prompt
		if (!ProgressKeeper.hasCompletedAchievements)
		{
			// With no achievements left, the popup shrinks away and the reward buttons slide up
			// from -500 after a 0.5 s delay.
			StartCoroutine(CloseAchievementPopup());
			TransitionScreen(levelCompleteButtons.transform, new Vector3(0f, -500f, 0f), Vector3.zero, 0.5f, true, 0.5f);
			return;
		}

		//update with next achievement
		SetAchievementDisplay(ProgressKeeper.PopFirstCompletedAchievement(), true);
	}

	#endregion

	#region functions

	/// <summary>
	/// Shows the airstrike count and its "x" only when the count is non-zero; the Unity null check
	/// skips all of it when no display is assigned.
	/// </summary>
	public void SetAirstrikeDisplay() 
	{
		if (airstrikeDisplay)
		{
			if (ProgressKeeper.airstrikes != 0)
			{
				airstrikeDisplay.text = ProgressKeeper.airstrikes.ToString();
				airstrikeDisplay.Commit();
				airstrikeX.SetActive(true);
				airstrikeDisplay.gameObject.SetActive(true);
			}
			else
			{
				airstrikeDisplay.gameObject.SetActive(false);
				airstrikeX.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Same rule as SetAirstrikeDisplay, for the refill count.
	/// </summary>
	public void SetRefillDisplay() 
	{
		if (refillDisplay)
		{
			if (ProgressKeeper.refills != 0)
			{
				refillDisplay.text = ProgressKeeper.refills.ToString();
				refillDisplay.Commit();
				refillDisplay.gameObject.SetActive(true);
			} else {
				refillDisplay.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Unpauses and slides the HUD back in.
	/// </summary>
	public void HideStore()
	{
		PauseManager.UnPause();
		ToggleInGameUI(true);
	}

	/// <summary>
	/// Lays out one icon per loaded projectile, starting at the active marker, each one shotSpacing
	/// further right; extra icons are hidden. Example: with spacing 30 and the marker at x 45,
	/// three shots sit at 45, 75 and 105. Every point label is shrunk to zero and parked at (1000,
	/// 1000, 1000), away from the HUD.
	/// </summary>
	public static void SetShotDisplay(Projectile[] shots)
	{
		if (_instance == null)
		{
			return;
		}

		tk2dSprite[] displays	= _instance.shotDisplays;
		
		// Without the store, the marker is fixed at x = 45 before the icons are placed from it.
		if (!ProgressKeeper.storeAvailable)
		{
			Vector3 pos 			= _instance.activeShotMarker.localPosition;
			pos.x					= 45f;
			_instance.activeShotMarker.localPosition			= pos;
		}

		// shotPointDisplays is indexed across the whole shotDisplays range, so it needs at least
		// as many entries.
		for (int i = 0; i < displays.Length; i++)
		{
			if (i < shots.Length)
			{
				displays[i].gameObject.SetActive(true);
				
				//set sprite
				displays[i].spriteId	= shots[i].spriteId;
				
				//position 
				Vector3 pos 			= _instance.activeShotMarker.localPosition;
				pos.x					+= i * _instance.shotSpacing;
				displays[i].transform.localPosition	= pos;
				
				//set initial scale
				if (i == 0)
				{ 
					displays[i].scale				= Vector3.one * _instance.activeShotScale;
				}
				else
				{ 
					displays[i].scale				= Vector3.one * _instance.incativeShotScale;
				}
			}
			else
			{
				displays[i].gameObject.SetActive(false);
			}

			_instance.shotPointDisplays[i].scale	= Vector3.zero;
			_instance.shotPointDisplays[i].transform.position	= new Vector3(1000, 1000, 1000);
		}
	}

	/// <summary>
	/// shotsUsed is a count, so the icon just fired sits at index shotsUsed - 1.
	/// </summary>
	public static void RemoveNextShot(int shotsUsed)
	{
		_instance.StartCoroutine(_instance.AnimateUsedShot(shotsUsed - 1));
	}

	/// <summary>
	/// Places the point label for shotIndex over its icon, plays a tally sound, and returns the
	/// label animation's length so the caller can pace the count.
	/// </summary>
	public static float CountShot(int shotIndex, int points, int shotsUsed)
	{
		//set the display
		_instance.shotPointDisplays[shotIndex].scale		= Vector3.zero;
		_instance.shotPointDisplays[shotIndex].transform.position			= _instance.shotDisplays[shotIndex].transform.position + _instance.shotPointOffset;
		_instance.shotPointDisplays[shotIndex].text			= points.ToString();
		
		//play a pitched sound
		int numBefore										= shotIndex - shotsUsed;
		// Pitch rises 0.1 for each index past shotsUsed. Example: shotIndex 3 with shotsUsed 2
		// gives numBefore 1 and pitch 0.9.
		SFXManager.PlaySoundPitched("bullet_tally", 0.0f, 0.8f + numBefore * 0.1f, true);
		return _instance.AnimatePointDisplay(shotIndex);
	}

	/// <summary>
	/// Sets up the level complete screen. It holds time at MIN_TIME_SCALE and shows either the
	/// next-level or the continue button. It colours the score line for a new high score, starts
	/// the star and score animations, fills the chapter progress bar, hides the HUD and pauses.
	/// After 1.25 s it shows either the first completed achievement or the reward buttons.
	/// </summary>
	public static void OnCompleteLevel(int score, int stars, bool newHighScore, bool newHighStars, bool unlockedNewLevel, bool unlockedNewTheme)
	{
		//request an ad for after the level
		GRBannerAd.CreateBanner();
		AdServiceController.CacheInterstitialAd("ingame", false);

		//cache the rewarded video ad
		AdServiceController.CacheRewardedVideo();

		//position the control
		InputManager.PositionController(new Vector2(0.9f, 0.2f));

		//confine input
		Time.timeScale					= MIN_TIME_SCALE;

		//set menu visibility
		_instance.levelCompleteMenu.SetActive(true);
		_instance.levelCompleteMenu.transform.localPosition			= new Vector3(0f, 0f, 3f);
		
		//turn off the unused end of level button
		if (StaticData.nextLevelAvailable)
		{
			_instance.continueButton.SetActive(false);
		}
		else
		{
			_instance.nextLevelButton.SetActive(false);
		}
		
		//set new record if applicable
		if (newHighScore)
		{
			_instance.completeScoreMessage.text				= "New High Score!";
			_instance.completeScoreMessage.color			= new Color(1f, 0.68f, 0.188f, 1f);
			_instance.completeScoreDisplay.color			= new Color(1f, 0.68f, 0.188f, 1f);
		}
		else 
		{
			_instance.completeScoreMessage.text				= "Level Complete!";
			_instance.completeScoreMessage.color			= Color.white;
			_instance.completeScoreDisplay.color			= Color.white;
		}

		_instance.completeScoreMessage.Commit();
		_instance.completeScoreDisplay.Commit();

		//hide stars
		for (int i = 0; i < 3; i++)
		{
			// All three stars start hidden; AnimateStars reveals the earned ones.
			_instance.completeStars[i].SetActive(false);
		}

		//animate the stars and score in
		_instance.StartCoroutine(_instance.AnimateStars(stars));
		_instance.StartCoroutine(_instance.AnimateScore(score));

		//animate the next level info in
		int nextThemeNeed				= ProgressKeeper.GetNextThemeNeededStars();
		int totalStars					= ProgressKeeper.GetTotalStars();
		if (unlockedNewTheme) {
			_instance.progressText.text				= "You unlocked a new chapter!";

			// Unlocking a new chapter fills the bar from 95% to full.
			_instance.AnimateProgressBar(0.95f, 1f, 0.75f);
		} else if (nextThemeNeed != 0) {
			if (newHighStars) {
				_instance.progressText.text				= (nextThemeNeed - totalStars) + " more stars needed";
			
				// Example: 30 needed, 12 in total, 3 earned now, so the bar animates from 0.30 to
				// 0.40 and the text reads 18 more stars needed. The 0.022 floor keeps a visible
				// sliver when the earlier total was zero.
				float percentBefore						= Mathf.Max((float)(totalStars - stars) / nextThemeNeed, 0.022f);
				_instance.AnimateProgressBar(percentBefore, (float)totalStars / nextThemeNeed, 0.75f);
			} else {
				// Without new stars, the bar is set to the current fraction at once, with no
				// animation.
				_instance.progressBar.scale				= new Vector3(_instance._progressBarScale.x * ((float)totalStars / nextThemeNeed), _instance._progressBarScale.y, _instance._progressBarScale.z);
				_instance.progressText.text				= (nextThemeNeed - totalStars) + " more stars needed";
				_instance.progressText.Commit();
			}

		} else {
			// A zero requirement hides the progress section entirely.
			_instance.progressParent.SetActive(false);
		}
		
		//turn off the in-game ui
		_instance.ToggleInGameUI(false);
		
		//stop scoring
		PauseManager.Pause();

		//ask for a review in a bit
		_instance.StartCoroutine(_instance.AskForReview(1f));

		//move reward prompts
		_instance.levelCompleteButtons.transform.position		= new Vector3(0, -500, 0);

		//show achievement panel first if applicable
		if (ProgressKeeper.hasCompletedAchievements)
		{
			// The reward buttons were just parked at y -500 so their later slide starts hidden.
			// Popping the achievement consumes it, and AchievementButtonPressed walks through the
			// rest before bringing the buttons in.
			_instance.ShowAchievementPopup(ProgressKeeper.PopFirstCompletedAchievement(), 1.25f);
		} else {
			//show reward prompt
			_instance.TransitionScreen(_instance.levelCompleteButtons.transform, new Vector3(0f, -500f, 0f), Vector3.zero, 0.5f, true, 1.25f);
		}
	}

	/// <summary>
	/// Each call pushes the end time to half a second from now, and only the first call starts
	/// AnimateAmmoPopup, so repeated warnings extend a single popup. Nothing happens before Awake
	/// has created the transition effect.
	/// </summary>
	public static void ShowAmmoPopup()
	{
		if (!_transitionEffect)
		{
			return;
		}

		_ammoPopupTime 				= Time.realtimeSinceStartup + 0.5f;
		if (!_showingAmmoPopup)
		{
			_instance.StartCoroutine(_instance.AnimateAmmoPopup());
		}
	}

	#endregion

	#region helper

	/// <summary>
	/// shows the airstrike prompt
	/// </summary>
	private void ShowAirstrikePrompt(bool toggleMenu)
	{
		// Holds play and slides in the airstrike prompt with the remaining count or a store hint.
		// With toggleMenu false the HUD is left alone, as on a reload from the pause or complete
		// menu, which already slid the HUD out.
		Time.timeScale				= MIN_TIME_SCALE;
		PauseManager.Pause();

		//set visibility
		airstrikeContainer.gameObject.SetActive(true);
		
		//set display values
		if (ProgressKeeper.airstrikes > 0)
		{
			airstrikeInfo.text		= "(you have " + ProgressKeeper.airstrikes + " left)";
			airstrikeCount.text		= ProgressKeeper.airstrikes.ToString();
		} 
		else
		{
			airstrikeInfo.text		= "(visit the store)";
			airstrikeCount.gameObject.SetActive(false);
		}
		airstrikeInfo.Commit();
		airstrikeCount.Commit();
		
		//transtion items
		TransitionScreen(airstrikeContainer, new Vector3(0, -640, 0), Vector3.zero, 0.25f, true);

		//move away other ui
		if (toggleMenu)
		{
			ToggleInGameUI(false);
		}
	}

	/// <summary>
	/// Holds play and slides in the shared confirmation with the airstrike wording that
	/// AirstrikeButtonPressed checks for. With no airstrikes the store opens instead. The HUD
	/// slides out either way.
	/// </summary>
	private void ShowAirstrikeConfirmation()
	{
		Time.timeScale							= MIN_TIME_SCALE;
		PauseManager.Pause();
		
		//set visibility
		if (ProgressKeeper.airstrikes > 0)
		{
			airstrikeConfirmContainer.gameObject.SetActive(true);
			
			//set display values
			confirmationTitle.text				= "use an airstrike?";
			confirmationText.text				= "(kill all zombies for one star)"; 	
			confirmationTitle.Commit();
			confirmationText.Commit();
			
			//transtion items
			TransitionScreen(
				airstrikeConfirmContainer, 
				new Vector3(0, -640, 0), 
				Vector3.zero, 
				0.25f, 
				true
			);
		} else {
			StoreMenu.ShowStore();
		}

		ToggleInGameUI(false);
	}

	/// <summary>
	/// Same as ShowAirstrikeConfirmation, but with the refill wording, so AirstrikeButtonPressed
	/// routes the confirm press to RefillButtonPressed.
	/// </summary>
	private void ShowRefillConfirmation()
	{
		Time.timeScale							= MIN_TIME_SCALE;
		PauseManager.Pause();
		
		//set visibility
		if (ProgressKeeper.refills > 0)
		{
			airstrikeConfirmContainer.gameObject.SetActive(true);
			
			//set display values
			confirmationTitle.text				= "Ammo Resurrection?";
			confirmationText.text				= "(reload your ammo)"; 	
			confirmationTitle.Commit();
			confirmationText.Commit();
			
			//transtion items
			TransitionScreen(airstrikeConfirmContainer, new Vector3(0, -640, 0), Vector3.zero, 0.25f, true);
		} else {
			StoreMenu.ShowStore();
		}

		ToggleInGameUI(false);

	}

	/// <summary>
	/// In-Game UI toggle
	/// </summary>
	private void ToggleInGameUI(bool toggle, float delay = 0)
	{
		// Snaps the HUD to the slide's start before animating, so each slide begins from a known
		// place: y = 0 is shown and y = -90 is hidden.
		if (toggle) {
			inGameDisplay.transform.localPosition			= new Vector3(0, -90, 0);
			TransitionScreen(inGameDisplay.transform, new Vector3(0f, -90f, 0f), Vector3.zero, 0.25f, true, delay);
			// Video continue is offered only beside an active refill button, with a rewarded video
			// loaded and none used yet this attempt.
			videoContinueButton.gameObject.SetActive(refillButton.gameObject.activeSelf && AdServiceController.HasRewardedVideo() && _videoContinueCount == 0);
		} else {
			inGameDisplay.transform.localPosition			= Vector3.zero;
			TransitionScreen(inGameDisplay.transform, Vector3.zero, new Vector3(0f, -90f, 0f), 0.25f, false, delay);

			if (_transitionEffect)
			{
				// Hiding also stops any running fade or tint, such as the red ammo flash, and
				// hides the ammo popup.
				_transitionEffect.StopTransitions();
			}
			ammoPopup.gameObject.SetActive(false);
			videoContinueButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Resets the level in place. It stops this component's coroutines, including shot, pulse and
	/// popup animations, reloads the level state, and clears score, buttons, continue count and
	/// popup. It returns true only when fromMenu is true and the pending airstrike prompt was
	/// opened, which tells LoadLevel to leave time held.
	/// </summary>
	private bool ReloadLevel(bool fromMenu = false)
	{
		StopAllCoroutines();
		
		LevelManager.Reload();

		if (_transitionEffect)
		{
			_transitionEffect.StopTransitions();
		}

		displayScore						= 0;
		scoreDisplay.text					= "0";
		scoreDisplay.Commit();
		restartText.gameObject.SetActive(false);
		if (refillButton)
		{
			refillButton.gameObject.SetActive(false);
		}

		videoContinueButton.gameObject.SetActive(false);
		_videoContinueCount					= 0;

		_showingAmmoPopup					= false;
		ammoPopup.gameObject.SetActive(false);

		PauseManager.RegenerateMesh();

		// The prompt flag is cleared before use, so the prompt opens once per request.
		if (StaticData.shouldPromptForAirstrike)
		{
			StaticData.shouldPromptForAirstrike = false;
			ShowAirstrikePrompt(!fromMenu);
			return fromMenu;
		}
		return false;
	}

	/// <summary>
	/// Waits half a second of scaled time, which stretches while time is held, then opens the
	/// airstrike prompt.
	/// </summary>
	private IEnumerator DelayedAirstrikePrompt(bool fromMenu)
	{
		yield return new WaitForSeconds(0.5f);
		ShowAirstrikePrompt(!fromMenu);
	}

	/// <summary>
	/// Given the current playthrough have the user rate the game in the appstore
	/// </summary>
	private IEnumerator AskForReview(float delay)
	{		
		//wait till its an appropriate time
		float target					= Time.realtimeSinceStartup + delay;
		// Waits on real time, which passes normally while the complete screen holds the time scale
		// near zero.
		while (Time.realtimeSinceStartup < target)
		{
			yield return 0;
		}

		string gameURL					= "APP_STORE_APP_ID";

		EtceteraWrapper.AskForReview("Enjoying the game? Please feel free to rate it.", string.Empty, gameURL);
	}

	/// <summary>
	/// Does nothing while the level complete menu is up, or when the pause menu is already in the
	/// requested state, so repeated presses do not restart a transition.
	/// </summary>
	private IEnumerator PauseGame(bool paused)
	{
		//make sure the current state is reachable
		if (_instance.levelCompleteMenu.activeInHierarchy)
		{
			yield break;
		}

		if (_instance.pauseMenu.activeInHierarchy == paused)
		{
			yield break;
		}

		//check starting transitions animations
		float transitionDuration				= 0.25f;
		if (paused)
		{
			Time.timeScale						= MIN_TIME_SCALE;
			pauseMenu.SetActive(true);
			TransitionScreen(pauseMenu.transform, new Vector3(0, -640, 0), Vector3.zero, transitionDuration, true);

			//details
			if (StaticData.currentLevelSet)
			{
				_instance.pauseLevelDisplay.text	= "Day " + (StaticData.currentLevel + 1);
				_instance.pauseLevelDisplay.Commit();
			}
			_instance.pauseScoreDisplay.text		= "high score - " + ProgressKeeper.CurrentLevelHighScore();
			_instance.pauseScoreDisplay.Commit();

			//set appropriate num of stars
			int stars				= ProgressKeeper.CurrentLevelStars();
			for (int i = 0; i < 3; i++)
			{
				_instance.pauseStars[i].SetActive(i < stars);
			}
			
			//stop scoring
			PauseManager.Pause();

			//set banner ad
			GRBannerAd.CreateBanner();
			yield break;
		}

		// Resume unpauses first and slides the menu out. It deactivates the menu only after the
		// 0.25 s slide, so Update's back check keeps seeing it as active until then.
		PauseManager.UnPause();
		TransitionScreen(pauseMenu.transform, Vector3.zero, new Vector3(0, -640, 0), transitionDuration, false);
		
		//wait for transition to finish
		float wait						= Time.realtimeSinceStartup + transitionDuration;
		while (Time.realtimeSinceStartup < wait)
		{
			yield return 0;
		}

		pauseMenu.SetActive(false);

		//remove banner ad
		GRBannerAd.DestroyBanner();
	}

	/// <summary>
	/// Slides the given menu down 800 and waits 0.15 s of real time. It then fades to black, waits
	/// 0.35 s, sets StaticData.fromGame and loads scene index 0 behind the loading camera.
	/// </summary>
	private IEnumerator ExitGame(Transform current)
	{
		//hide current menu
		TransitionScreen(current, Vector3.zero, new Vector3(0, -800, 0), 0.25f, false);

		//wait for up and away
		float display						= Time.realtimeSinceStartup + 0.15f;
		while (Time.realtimeSinceStartup < display)
		{
			yield return 0;
		}

		//fade out
		_transitionEffect.StartTransition(Color.white, Color.black, 0.25f, 1.0f);

		//wait for fade to finish
		display								= Time.realtimeSinceStartup + 0.35f;
		while (Time.realtimeSinceStartup < display)
		{
			yield return 0;
		}

		StaticData.fromGame					= true;
		LoadingCamera.instance.Show();
		Application.LoadLevel(0);
	}

	/// <summary>
	/// Slides away the given menu if there is one, then fades to black. For a new level it shows an
	/// interstitial and loads the Level scene; for a reload it resets in place.
	/// </summary>
	private IEnumerator LoadLevel(Transform current)
	{
		float display;
		if (current != null) {
			//clear up and away
			TransitionScreen(current, Vector3.zero, new Vector3(0, -800, 0), 0.25f, false);

			//wait for up and away
			display								= Time.realtimeSinceStartup + 0.15f;
			while (Time.realtimeSinceStartup < display)
			{
				yield return 0;
			}
		}

		//fade out
		_transitionEffect.StartTransition(Color.white, Color.black, 0.25f, 0.15f);

		//wait for fade to finish
		display								= Time.realtimeSinceStartup + 0.35f;
		while (Time.realtimeSinceStartup < display)
		{
			yield return 0;
		}

		//reload
		if (!StaticData.reload)
		{
			AdServiceController.ShowInterstitialAd("ingame", false);

			LoadingCamera.instance.Show();
			Application.LoadLevel("Level");
			yield break;
		}

		// When ReloadLevel(true) opened the airstrike prompt it returns true, and the HUD stays
		// hidden behind the prompt.
		if (!ReloadLevel(true))
		{
			ToggleInGameUI(true);
			// Only without the airstrike prompt: a retry that opened it stays paused behind it.
			Time.timeScale						= 1.0f;
		}

		// The slid-away menu is deactivated only after the reset has run.
		current.gameObject.SetActive(false);

		//remove banner ad
		GRBannerAd.DestroyBanner();
	}

	/// <summary>
	/// A non-null yield such as 2 waits one frame. The card then waits while an ad impression is
	/// visible and stays one more real second. It slides down 400 in 0.25 s and is removed after
	/// 0.35 s, and only then is the game unpaused.
	/// </summary>
	private IEnumerator DisplayStartScreen() {
		//wait for the title to clear
		yield return 2;
		while (ChartboostSDK.Chartboost.isImpressionVisible()) {
			yield return 0;
		}

		//wait till its an appropriate time
		float target								= Time.realtimeSinceStartup + 1f;
		while (Time.realtimeSinceStartup < target)
		{
			yield return 0;
		}
		
		//animate down and away
		target			= Time.realtimeSinceStartup + 0.35f;
		TransitionScreen(levelStartScreen.transform, Vector3.zero, new Vector3(0, -400, 0), 0.25f, false);
	
		//wait for animation to finish
		while (Time.realtimeSinceStartup < target)
		{
			yield return 0;
		}

		levelStartScreen.SetActive(false);
		PauseManager.UnPause();

		//remove banner ad
		GRBannerAd.DestroyBanner();
	}

	/// <summary>
	/// Unpauses immediately while the container slides out, and deactivates it after 0.5 s, longer
	/// than the 0.25 s slide.
	/// </summary>
	private IEnumerator CloseAirstrikePrompt(Transform container)
	{
		//hide visual
		TransitionScreen(container, Vector3.zero, new Vector3(0, -640, 0), 0.25f, false);
	
		PauseManager.UnPause();

		//wait for animation to finish
		float target										= Time.realtimeSinceStartup + 0.5f;
		while (Time.realtimeSinceStartup < target)
		{
			yield return 0;
		}

		container.gameObject.SetActive(false);
	}

	/// <summary>
	/// The popup starts at zero scale, grows to 1.25 over 0.25 s after delay, then settles to 1 in
	/// 0.05 s. Both steps run on real time, so they play while the game is held.
	/// </summary>
	private void ShowAchievementPopup(ProgressKeeper.Achievement a, float delay)
	{
		achievementDisplayContainer.gameObject.SetActive(true);

		achievementDisplayContainer.localScale				= Vector3.zero;	

		SetAchievementDisplay(a, false);
		Vector3 punchScale									= new Vector3(1.25f, 1.25f, 1.25f);
		StartCoroutine(ScaleTransform(achievementDisplayContainer, Vector3.zero, punchScale, 0.25f, delay));
		StartCoroutine(ScaleTransform(achievementDisplayContainer, punchScale, Vector3.one, 0.05f, delay + 0.25f));
	}

	/// <summary>
	/// Reverse pop: 1 to 1.25 in 0.05 s, then down to zero in 0.25 s. The container is deactivated
	/// after 0.3 s, once both steps have finished.
	/// </summary>
	private IEnumerator CloseAchievementPopup()
	{
		achievementDisplayContainer.localScale				= Vector3.one;
		Vector3 punchScale									= new Vector3(1.25f, 1.25f, 1.25f);
		StartCoroutine(ScaleTransform(achievementDisplayContainer, Vector3.one, punchScale, 0.05f));
		StartCoroutine(ScaleTransform(achievementDisplayContainer, punchScale, Vector3.zero, 0.25f, 0.05f));

		float time		= Time.realtimeSinceStartup + 0.3f;
		while (Time.realtimeSinceStartup < time)
		{
			yield return 0;
		}

		achievementDisplayContainer.gameObject.SetActive(false);		
	}

	/// <summary>
	/// The title is upper-cased and wrapped in single quotes. doPunch adds a quick 1 → 1.25 → 1
	/// pulse when the text of an open popup is replaced.
	/// </summary>
	private void SetAchievementDisplay(ProgressKeeper.Achievement a, bool doPunch)
	{
		achievementTitle.text								= "'" + a.name.ToUpper() + "'";
		achievementDescription.text							= a.description.ToUpper();
		achievementTitle.Commit();
		achievementDescription.Commit();

		if (doPunch)
		{
			Vector3 punchScale									= new Vector3(1.25f, 1.25f, 1.25f);
			StartCoroutine(ScaleTransform(achievementDisplayContainer, Vector3.one, punchScale, 0.05f));
			StartCoroutine(ScaleTransform(achievementDisplayContainer, punchScale, Vector3.one, 0.05f, 0.05f));
		}
	}

	/// <summary>
	/// Moves a panel in two legs with a 40-unit bounce: a forward move overshoots the end, and a
	/// backward move first pulls away from the travel direction.
	/// </summary>
	private void TransitionScreen(Transform screen, Vector3 start, Vector3 end, float duration, bool forward, float delay = 0) 
	{
		//calc movement time
		float distance				= start.y - end.y;
		float animDistance			= 40;
		// Share of the time spent on the 40-unit leg, in proportion to distance: 40 / (640 + 40) ≈
		// 0.059.
		float animPctTime			= animDistance / (Mathf.Abs(distance) + animDistance);

		//create transform keyframs
		float firstDur, secondDur;
		Vector3 transition;
		// Example, forward from y -640 to 0 over 0.25 s: the panel reaches y 40 in 0.235 s, then
		// settles back to 0 in 0.015 s.
		if (forward) {
			transition					= end;
			transition.y				+= Mathf.Sign(distance) * -animDistance;
			firstDur					= duration - animPctTime * duration;
			secondDur					= animPctTime * duration;
		} else {
			// Example, backward from y 0 to -640: the panel rises to y 40 in 0.015 s, then drops
			// to -640 in 0.235 s.
			transition					= start;
			transition.y				+= Mathf.Sign(distance) * animDistance;
			firstDur					= animPctTime * duration;
			secondDur					= duration - animPctTime * duration;
		}

		//animate
		StartCoroutine(MoveTransform(screen, start, transition, firstDur, delay, false));
		StartCoroutine(MoveTransform(screen, transition, end, secondDur, firstDur + delay, true));
	}

	/// <summary>
	/// Waits, in scaled time, for the used icon to pop out, then hides it. If no later active icon
	/// remains, it starts the restart hint, refill button and continue button. Otherwise it slides
	/// the remaining icons left one spacing and pops the next one in.
	/// </summary>
	private IEnumerator AnimateUsedShot(int shotIndex) 
	{
		//fade out then deactivate
		yield return new WaitForSeconds(AnimateOutShot(shotDisplays[shotIndex]));
		shotDisplays[shotIndex].gameObject.SetActive(false);

		shotIndex++;

		//game over or this is the last shot
		if (shotIndex == shotDisplays.Length || !shotDisplays[shotIndex].gameObject.activeInHierarchy) 
		{
			StartCoroutine(AnimateRestartText());
			StartCoroutine(AnimateRefillButton());
			StartCoroutine(AnimateContinueButton());
			yield break;
		}

		//shift the next shots if it exists
		float speed					= shotSpacing / shotTransitionSpeed;
		float finish				= Time.time + shotTransitionSpeed;
		while (finish > Time.time)
		{
			for (int i = shotIndex; i < shotDisplays.Length; i++)
			{
				shotDisplays[i].transform.Translate(Vector3.left * speed * Time.deltaTime);
			}
			yield return 0;
		}

		//force arrangement so i don't have to worry about float rounding
		for (int i = shotIndex; i < shotDisplays.Length; i++)
		{
			// Icon i lands (i - shotIndex) × shotSpacing right of the marker, so the next shot
			// sits exactly on the marker.
			Vector3 pos					= activeShotMarker.position;
			pos.x						+= (i - shotIndex) * shotSpacing;
			shotDisplays[i].transform.position	= pos;
		}

		//scale next shot in
		AnimateInShot(shotDisplays[shotIndex]);
	}

	/// <summary>
	/// Example with activeShotScale 0.5, starting from 0.4: the icon grows to 0.85 in 0.1125 s and
	/// settles to 0.5 in 0.0875 s, so 0.2 s is returned.
	/// </summary>
	private float AnimateInShot(tk2dSprite shot)
	{
		//scale up then scale down 
		float big					= activeShotScale + 0.35f;
		float endDur				= CalculateScaleDuration(shot.scale.x, big);
		float settleDur				= CalculateScaleDuration(big, activeShotScale);
		StartCoroutine(ScaleSprite(shot, big, 0f, endDur));
		StartCoroutine(ScaleSprite(shot, activeShotScale, endDur, settleDur));
		return endDur + settleDur;
	}

	/// <summary>
	/// Same peak, then down to zero. From 0.5 the icon takes 0.0875 s up and 0.2125 s down.
	/// </summary>
	private float AnimateOutShot(tk2dSprite shot)
	{
		//scale up then scale down 
		float big					= activeShotScale + 0.35f;
		float endDur				= CalculateScaleDuration(shot.scale.x, big);
		float settleDur				= CalculateScaleDuration(big, 0);
		StartCoroutine(ScaleSprite(shot, big, 0f, endDur));
		StartCoroutine(ScaleSprite(shot, 0, endDur, settleDur));
		return endDur + settleDur;
	}

	/// <summary>
	/// After 0.25 s, each earned star pops from zero to its own scale plus 1 over 0.25 s and
	/// settles in 0.05 s. The loop waits only 0.15 s per star, so the stars overlap. Sound pitch
	/// rises 0.1 per star (0.8, 0.9, 1.0), and a real-time particle burst fires for each.
	/// </summary>
	private IEnumerator AnimateStars(int stars)
	{
		//wait for transition
		float time							= Time.realtimeSinceStartup + 0.25f;
		while (Time.realtimeSinceStartup < time)
		{		
			yield return 0;
		}

		//animate stars appearing with a pop
		float punchTime					= 0.25f;
		float settleTime				= 0.05f;
		for (int i = 0; i < stars; i++)
		{
			completeStars[i].SetActive(true);
			Transform t					= completeStars[i].transform;

			Vector3 endScale			= t.localScale;
			Vector3 punchScale			= t.localScale + new Vector3(1, 1, 1);
			StartCoroutine(ScaleTransform(t, Vector3.zero, punchScale, punchTime));
			StartCoroutine(ScaleTransform(t, punchScale, endScale, settleTime, punchTime));

			time						= Time.realtimeSinceStartup + punchTime + settleTime - 0.15f;
			while (Time.realtimeSinceStartup < time)
			{
				yield return 0;
			}

			//play sound
			SFXManager.PlaySoundPitched("star", 0.0f, 0.8f + i * 0.1f, true);

			//play star particle pop
			StartCoroutine(AnimateParticleIgnoreTimescale(completeStarParticles[i]));
		}
	}

	/// <summary>
	/// Adds 3.3% of the target per frame, at least 1, so the count takes about 31 frames whatever
	/// its size; 12,000 rises by 396 a frame. A target of zero or less skips the loop and leaves
	/// the text unchanged.
	/// </summary>
	private IEnumerator AnimateScore(int targetScore)
	{
		int score						= 0;
		int rate						= Mathf.Max(1, (int)(targetScore * 0.033f));
		while (score < targetScore)
		{
			score						= Mathf.Min(score + rate, targetScore);
			completeScoreDisplay.text	= score.ToString("#,#");
			completeScoreDisplay.Commit();
			yield return 0;
		}
	}

	/// <summary>
	/// Animates the progress bar from startPercent to finishPercent
	/// </summary>
	private void AnimateProgressBar(float startPercent, float finishPercent, float delay)
	{
		// Sets the bar to startPercent of full width and grows it to finishPercent over 1 s after
		// delay. The text then pops from zero to its scale plus 0.25 and back, starting when the
		// bar finishes.
		Vector3 startScale		= new Vector3(_progressBarScale.x * startPercent, _progressBarScale.y, _progressBarScale.z);
		Vector3 finishScale		= new Vector3(_progressBarScale.x * finishPercent, _progressBarScale.y, _progressBarScale.z);
		float dur				= 1f;

		progressBar.scale		= startScale;
		StartCoroutine(ScaleSprite(progressBar, finishScale, delay, dur));

		//pop the text
		Vector3 origScale		= progressText.scale;
		Vector3 punchScale		= new Vector3(origScale.x + 0.25f, origScale.y + 0.25f, origScale.z + 0.25f);
		progressText.scale		= Vector3.zero;
		progressText.Commit();
		StartCoroutine(ScaleTextMesh(progressText, punchScale, delay + dur, 0.25f));
		StartCoroutine(ScaleTextMesh(progressText, origScale, delay + dur + 0.25f, 0.05f));
	}

	/// <summary>
	/// Five scaled seconds after the shots run out, the hint pulses between 0.65 and 0.4 every half
	/// second. It stops once the level is won or LevelManager has a next shot again, and is then
	/// hidden.
	/// </summary>
	private IEnumerator AnimateRestartText()
	{
		//after about 5 seconds we should remind the user they can restart
		yield return new WaitForSeconds(5f);
		
		//animate the hint in
		restartText.gameObject.SetActive(true);
		restartText.scale		= Vector3.zero;
		restartText.Commit();
		while (!LevelManager.winner && LevelManager.nextShot == null)
		{
			StartCoroutine(ScaleTextMesh(restartText, 0.65f, 0f, 0.5f));
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(ScaleTextMesh(restartText, 0.4f, 0f, 0.5f));
			yield return new WaitForSeconds(0.5f);
		}

		//hide the hint
		restartText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Waits 0.1 s so the refill count is current, then pops the button to 1.15. It pulses between
	/// 1.15 and 1 each half second under the same stop condition as the restart hint.
	/// </summary>
	private IEnumerator AnimateRefillButton()
	{
		//no refill button in the store
		if (!refillButton)
		{
			yield break;
		}
		
		//wait for drastic changes to the resource count needed to update the visual
		yield return new WaitForSeconds(0.1f);
		SetRefillDisplay();

		//manage becomming active
		refillButton.gameObject.SetActive(true);
		StartCoroutine(ScaleTransform(refillButton, new Vector3(0f, 0f, 0f), new Vector3(1.15f, 1.15f, 1.15f), 0.25f));
		yield return new WaitForSeconds(0.25f);
		
		//pulse until user interaction
		while (!LevelManager.winner && LevelManager.nextShot == null) 
		{
			StartCoroutine(ScaleTransform(refillButton, new Vector3(1.15f, 1.15f, 1.15f), new Vector3(1f, 1f, 1f), 0.5f));
			yield return new WaitForSeconds(0.5f);		
			StartCoroutine(ScaleTransform(refillButton, new Vector3(1f, 1f, 1f), new Vector3(1.15f, 1.15f, 1.15f), 0.5f));
			yield return new WaitForSeconds(0.5f);
		}
		refillButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Offered only with a rewarded video loaded and no continue used this attempt; the button
	/// appears after five scaled seconds and pulses like the refill button.
	/// </summary>
	private IEnumerator AnimateContinueButton()
	{
		//no continue button without an ad
		if (!AdServiceController.HasRewardedVideo() || _videoContinueCount != 0)
		{
			yield break;
		}
		
		//wait for activity to surface
		yield return new WaitForSeconds(5f);
		
		//manage becomming active
		videoContinueButton.gameObject.SetActive(true);
		StartCoroutine(ScaleTransform(videoContinueButton, new Vector3(0f, 0f, 0f), new Vector3(1.15f, 1.15f, 1.15f), 0.25f));
		yield return new WaitForSeconds(0.25f);
		
		//pulse until user interaction
		while (!LevelManager.winner && LevelManager.nextShot == null) 
		{
			StartCoroutine(ScaleTransform(videoContinueButton, new Vector3(1.15f, 1.15f, 1.15f), new Vector3(1f, 1f, 1f), 0.5f));
			yield return new WaitForSeconds(0.5f);		
			StartCoroutine(ScaleTransform(videoContinueButton, new Vector3(1f, 1f, 1f), new Vector3(1.15f, 1.15f, 1.15f), 0.5f));
			yield return new WaitForSeconds(0.5f);
		}
		videoContinueButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Tints the screen red and keeps the popup up until _ammoPopupTime, which ShowAmmoPopup may
	/// keep pushing back. It then fades to white and clears the flag, so the next warning starts a
	/// new run.
	/// </summary>
	private IEnumerator AnimateAmmoPopup()
	{
		//set initial state
		_showingAmmoPopup				= true;
		ammoPopup.gameObject.SetActive(true);

		//fade to red
		_transitionEffect.StartTransition(Color.white, Color.red, 0.25f, true);

		//display for a moment
		while (_ammoPopupTime > Time.realtimeSinceStartup)
		{
			yield return 0;
		}

		//fade back to normal
		_transitionEffect.StartTransition(Color.red, Color.white, 0.25f, 0f);
		ammoPopup.gameObject.SetActive(false);

		//reset state
		_showingAmmoPopup				= false;
	}

	/// <summary>
	/// Emits 30 particles from time zero and then steps the system by hand with real elapsed time
	/// each frame, so the burst plays while the time scale is near zero. It stops after the
	/// system's duration plus 0.1 s.
	/// </summary>
	private IEnumerator AnimateParticleIgnoreTimescale(ParticleSystem p)
	{
		float time		= Time.realtimeSinceStartup + p.duration + 0.1f;
		p.time 			= 0;
		p.Emit(30);

		float lastTime	= Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < time)
		{
			float delta = Time.realtimeSinceStartup - lastTime;
			p.Simulate(delta, true, false);
			lastTime	= Time.realtimeSinceStartup;
			yield return 0;
		}
	}

	/// <summary>
	/// From zero, which CountShot sets, the label takes 0.0875 s to reach 0.35, holds 1 s and takes
	/// 0.0875 s to shrink, so 1.175 s is returned. The float ScaleTextMesh runs on scaled time, so
	/// the real length stretches while time is slowed.
	/// </summary>
	private float AnimatePointDisplay(int index)
	{
		//scale up then down afte a delay
		float big					= shotPointScale;
		float endDur				= CalculateScaleDuration(shotPointDisplays[index].scale.x, big);
		float remainDur				= CalculateScaleDuration(big, 0);
		float delay					= 1.0f;
		StartCoroutine(ScaleTextMesh(shotPointDisplays[index], big, 0f, endDur));
		StartCoroutine(ScaleTextMesh(shotPointDisplays[index], 0, endDur + delay, remainDur));
		return endDur + remainDur + delay;
	}

	/// <summary>
	/// Animates a transform linearally between two points
	/// </summary>
	private IEnumerator MoveTransform(Transform t, Vector3 start, Vector3 end, float duration, float delay = 0, bool forceEnd = true)
	{
		// cache initial time vars
		float time							= Time.realtimeSinceStartup + delay;
		// Progress is elapsed real time over duration. The z values come from the transform, so
		// the callers' z is ignored. With zero duration the loop is skipped and only forceEnd
		// places the transform.
		float tranTime						= time + duration;

		// wait for delay
		if (delay > 0)
		{
			while (Time.realtimeSinceStartup < time)
			{
				yield return 0;
			}
		}

		// maintain z axis
		start.z								= t.localPosition.z;
		end.z								= t.localPosition.z;

		// move hud over time
		t.localPosition						= start;
		while (Time.realtimeSinceStartup < tranTime)
		{
			float p = 1 - ((tranTime - Time.realtimeSinceStartup) / duration);
			t.localPosition					= Vector3.Lerp(start, end, p);
			yield return 0;
		}

		if (forceEnd)
		{
			t.localPosition					= end;
		}
	}
	
	/// <summary>
	/// Animates a transform linearally with a set scale
	/// </summary>
	private IEnumerator ScaleTransform(Transform t, Vector3 start, Vector3 end, float duration, float delay = 0)
	{
		// cache initial time vars
		float time							= Time.realtimeSinceStartup + delay;
		// Unlike MoveTransform, this always finishes exactly at end, even if the loop ran no
		// frames.
		float tranTime						= time + duration;

		// wait for delay
		while (Time.realtimeSinceStartup < time)
		{
			yield return 0;
		}
		
		// move text over time
		t.localScale						= start;
		while (Time.realtimeSinceStartup < tranTime)
		{
			float p							= 1 - ((tranTime - Time.realtimeSinceStartup) / duration);
			t.localScale					= Vector3.Lerp(start, end, p);
			yield return 0;
		}
		
		// force correct position
		t.localScale						= end;
	}

	/// <summary>
	/// Scaled-time version. The speed is computed from the scale after the delay and added each
	/// frame using Time.deltaTime, so another change during the run is added to rather than
	/// overwritten. The final set snaps to the target.
	/// </summary>
	private IEnumerator ScaleTextMesh(tk2dTextMesh sprite, float targetScale, float delay, float duration)
	{	
		//wait for the delay
		yield return new WaitForSeconds(delay);
		
		//interpolate to the target scale
		//gurantees we don't miss scaling the sprite, while still allowing changes during the transition
		float speed							= (targetScale - sprite.scale.x) / duration;
		float finish						= duration + Time.time;
		while (finish > Time.time)
		{
			sprite.scale 					+= Vector3.one * speed * Time.deltaTime;
			sprite.Commit();
			yield return 0;
		}
		
		//force the proper scale in case we miss it
		sprite.scale						= Vector3.one * targetScale;
		sprite.Commit();
	}

	/// <summary>
	/// Real-time version. It lerps from the target toward the start by the remaining fraction: a
	/// fraction of 1 gives startScale and 0 gives the target.
	/// </summary>
	private IEnumerator ScaleTextMesh(tk2dTextMesh sprite, Vector3 targetScale, float delay, float duration)
	{	
		//wait for the delay
		float finish						= delay + Time.realtimeSinceStartup;
		while (finish > Time.realtimeSinceStartup)
		{
			yield return 0;
		}
		
		//interpolate to the target scale
		//gurantees we don't miss scaling the sprite, while still allowing changes during the transition
		Vector3 startScale					= sprite.scale;
		finish								= duration + Time.realtimeSinceStartup;
		while (finish > Time.realtimeSinceStartup)
		{
			sprite.scale 					= Vector3.Lerp(targetScale, startScale, (finish - Time.realtimeSinceStartup) / duration);
			sprite.Commit();
			yield return 0;
		}
		
		//force the proper scale in case we miss it
		sprite.scale						= targetScale;
		sprite.Commit();
	}

	/// <summary>
	/// Same rate-based, scaled-time approach as the float ScaleTextMesh, for sprites.
	/// </summary>
	private IEnumerator ScaleSprite(tk2dSprite sprite, float targetScale, float delay, float duration)
	{	
		//wait for the delay
		yield return new WaitForSeconds(delay);
		
		//interpolate to the target scale
		//gurantees we don't miss scaling the sprite, while still allowing changes during the transition
		float speed							= (targetScale - sprite.scale.x) / duration;
		float finish						= duration + Time.time;
		while (finish > Time.time)
		{
			sprite.scale 					+= Vector3.one * speed * Time.deltaTime;
			yield return 0;
		}
		
		//force the proper scale in case we miss it
		sprite.scale						= Vector3.one * targetScale;
	}

	/// <summary>
	/// Real-time lerp like the Vector3 ScaleTextMesh, used for the progress bar while the complete
	/// screen holds time.
	/// </summary>
	private IEnumerator ScaleSprite(tk2dBaseSprite sprite, Vector3 targetScale, float delay, float duration)
	{	
		//wait for the delay
		float finish						= delay + Time.realtimeSinceStartup;
		while (finish > Time.realtimeSinceStartup)
		{
			yield return 0;
		}
		
		//interpolate to the target scale
		//gurantees we don't miss scaling the sprite, while still allowing changes during the transition
		Vector3 startScale					= sprite.scale;
		finish								= duration + Time.realtimeSinceStartup;
		while (finish > Time.realtimeSinceStartup)
		{
			sprite.scale 					= Vector3.Lerp(targetScale, startScale, (finish - Time.realtimeSinceStartup) / duration);
			yield return 0;
		}
		
		//force the proper scale in case we miss it
		sprite.scale						= targetScale;
	}

	/// <summary>
	/// Time to cover the scale gap at 4 units per second, in either direction: 0 to 0.35 takes
	/// 0.0875 s.
	/// </summary>
	private float CalculateScaleDuration(float current, float target)
	{
		//we can use a fixed rate as all scaling is uniform
		float shiftRate					= 4; //units per second
		return Mathf.Abs(target - current) / shiftRate;
	}

	#endregion
}
