///////////////////////////////////////////////////
// Menu.cs
// Controls behavior of the main menu
///////////////////////////////////////////////////
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the main menu as a vertical stack of screens: the main screen at y 0, themes at
/// moveHeight and levels at twice moveHeight. Sliding movementController moves between them, with
/// the character select, sound, store and achievements on top.
/// </summary>
public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Values are 1-based and stored under CURRENT_THEME. Value N shows levelMenus[N-1] and centers
    /// theme slot N-1. A stored 0 means no theme has been chosen yet.
    /// </summary>
    public enum Theme
    {
        THEME_LAB       = 1,
        THEME_CITY      = 2,
        THEME_FOREST    = 3,
        THEME_SNOW      = 4,
        THEME_WILDWEST  = 5,
        THEME_CIRCUS    = 6,
    }
    
    /// <summary>
    /// Negative because later slots sit further left, so slot n is at n * -550. For example, circus
    /// (slot 5) is at -2750.
    /// </summary>
    public const float      themePanelWidth     = -550.0f;                              // Distance between theme names
    /// <summary>
    /// One page holds 15 levels, and page p is at p * -890.
    /// </summary>
    public const float      levelPanelWidth     = -890.0f;                              // Distance between level selects
    public const string     CURRENT_THEME       = "curTheme";                           // Custom key for the current theme (1-based)
    public const string     CURRENT_LEVEL       = "curLevel";                           // Custom key for the current level
    
    /// <summary>
    /// 3:2. Picks the camera size in SizeBackground and speeds up the character springs.
    /// </summary>
    private const float     _targetAspect       = 1.5f;                                 // Normal aspect ratio that the game was designed for

	// Public properties
    public GameObject       movementController;         // GO used to move the scroll panels for theme and level select
    public Transform        title;                      // Main menu title
    public Transform        mainParent;                 // Parent of the entire main menu (title through more games)
    public Transform        themesParent;               // Parent of the theme scroll panel
    public Transform        levelsParent;               // Parent of the level select scroll panel
    public Transform        storeParent;                // Parent for the store
    public Transform        achievementsParent;         // Parent for the achievements
    public Renderer         screenDimmer;               // Darkens the screen
    public ScrollPanelCenter themePanel;                // Container panel for all theme names
    public ScrollPanelCenter levelSelectPanel;          // Container panel for all level selects
    public NavDots          themeNavDot;                // Theme nav dot script
    public NavDots          levelSelectNavDot;          // Level Select nav dot script
    public GameObject[]     levelMenus;                 // Blank container objects in order of theme
    public LevelSelectButton[] levelSelectPanels;       // Level selects in order of theme
    public Vector2          levelsDimensions;           // How many levels across and down
    public Vector2          levelsCenter;               // Offset from the center of the screen the levels are
    public GameObject       optionsContainer;           // Gui for the settings panel
    public GameObject		soundSprite;				// On / off sprite to toggle sound
    public GameObject		mutedSprite;

    public GameObject maleCharacter;                    // Male character for character select
    public GameObject femaleCharacter;                  // Female character for character select
    public GameObject maleCharacterSprite;              // Changes selected theme
    public GameObject femaleCharacterSprite;            // Changes selected theme

    // Store referrals of remaining airstrikes in the store to reduce amount of looping
    public UILabel airstrikeButtonText;      // refers for easy set on change
    public UILabel airstrikeButtonTextFree;  // refers for easy set on change
    public UILabel airstrikeStoreText;       // refers for easy set on change
    public UILabel airstrikeStoreTextFree;   // refers for easy set on change

    public UILabel loadingText;                         // Text for loading the level

    public Shader transitionShader;                     // Fades image for transitions
    public Texture2D backgroundTexture_1;               // Background texture for the layered background
    public Texture2D backgroundTexture_2;               // Background texture for the layered background
    public Texture2D groundTexture;                     // Ground texture for the layered background
    
    public FlickerSettings      mainScreenFlickerSettings;      // Settings for the main screen flicker
    private Vector3 _maleCharacterStartPosition;
    private Vector3 _femaleCharacterStartPosition;
    private TransitionEffect    _transitionEffect;              // Handles fade outs
    private Flicker             _flickerEffect;                 // Screen flickers
    private int                 _characterOnLoad;
    private bool                _optionsVisible;                // Controls whened the options panel slides in and out
    /// <summary>
    /// These three are scaled once by the orthographic size in SizeBackground. On a 4:3 screen,
    /// moveHeight becomes 640 * 1.15 = 736.
    /// </summary>
    private float moveHeight = 640f;
    private float moveWidth = 840f;
    private float moveSpeed = 12f;
    
    //////////////////////
    // Main Functions
    //////////////////////
    /// <summary>
    /// Initializes this instance.
    /// </summary>
	private void Start ()
    {
        // Reset so that springs, WaitForSeconds and transitions run at normal speed whatever
        // timeScale was before this scene loaded.
        Time.timeScale = 1f;
        StoreMenu.mainMenu = this;
        StoreMenu.Initialize(this);
        
        ProgressKeeper.Initialize();
        
        GRFlurry.Initialize();
        GRBannerAd.Initialize();
        GRBannerAd.CreateBanner();

        // On first launch the startup ad is cached and shown. When returning from a level, the ad
        // is shown only if one was cached by LoadLevel.
        if (!StaticData.fromGame)
        {
            AdServiceController.CacheAndShowInterstitialAd("startup");
        }
		else
		{
	        if (AdServiceController.HasInterstitial("mainmenu"))
	        {
	            AdServiceController.ShowInterstitialAd("mainmenu", true);
	        }
		}

        SetupProjConst();
        
        // Captured before either figure moves, because ToggleCharacter springs the figures back to
        // these positions.
        _maleCharacterStartPosition = maleCharacter.transform.localPosition;
        _femaleCharacterStartPosition = femaleCharacter.transform.localPosition;
        int playerSelection = PlayerPrefs.GetInt("Player");
        // An unset "Player" reads as 0, which selects the female figure. The selected figure is
        // pushed 800 units right and its sprite is shown.
        if (playerSelection == 0)
        {
            femaleCharacter.transform.localPosition = new Vector3(_femaleCharacterStartPosition.x + 800f,
                                                                  _femaleCharacterStartPosition.y, 0f);
            maleCharacterSprite.SetActive(false);
            femaleCharacterSprite.SetActive(true);
        }
        else
        {
            maleCharacter.transform.localPosition = new Vector3(_maleCharacterStartPosition.x + 800f,
                                                                _maleCharacterStartPosition.y, 0f);
            maleCharacterSprite.SetActive(true);
            femaleCharacterSprite.SetActive(false);
        }
        
		// Only a stored 1 means muted. Any other value, including unset, means sound on.
		bool isMuted = PlayerPrefs.GetInt("Mute") == 1;
        soundSprite.SetActive(!isMuted);
        mutedSprite.SetActive(isMuted);
       
        // Initialize the store values
        SetAirstrikeDisplays();
        
        // Initialize the flicker effect
        _flickerEffect          = new Flicker();
        _flickerEffect.settings = mainScreenFlickerSettings;

        // Grid layout must be set before SetLevelSelectPanel changes the theme on these panels.
        for (int i = 0; i < levelSelectPanels.Length; i++)
        {
            levelSelectPanels[i].Initialize(levelsDimensions, levelsCenter);
        }
        
        screenDimmer.gameObject.SetActive(false);
        
        // LoadLevel logs a character switch only when the choice differs from this value.
        _characterOnLoad = PlayerPrefs.GetInt("Player");
        
        // Scales moveHeight, moveWidth and moveSpeed. It must run before anything below uses them,
        // such as the jump to twice moveHeight.
        SizeBackground();
        
        // FadeToLevel and the return fade both depend on this component.
        _transitionEffect = Camera.main.gameObject.AddComponent<TransitionEffect>();
        _transitionEffect.Initialize(transitionShader, 0.01f);
        
        // Toggle based on the player pref
		if (isMuted)
        {
            AudioListener.volume = 0f;
        }
        else
        {
            AudioListener.volume = 1f;
        }

		if (audio) audio.Play();
		
		// Default the current theme
		if (PlayerPrefs.GetInt(CURRENT_THEME) == 0)
        {
            PlayerPrefs.SetInt(CURRENT_THEME, (int)Theme.THEME_LAB);
        }
		
		LoadingCamera.instance.Hide();

        SetThemePanel();
        SetLevelSelectPanel();

	    // Returning from a level jumps straight to level select without a spring, then starts the
	    // transition from black to white.
	    if (StaticData.fromGame)
	    {
	        StaticData.fromGame      = false;
            movementController.transform.localPosition  = new Vector3( 0f, (moveHeight * 2), 0f );
	        _transitionEffect.StartTransition(Color.black, Color.white, 0.5f, 0.0f);
	    }

	    if (StaticData.showStore)
	    {
	        // Cleared first so the store opens once. StorePressed does nothing while an ad
	        // impression is visible.
	        StaticData.showStore = false;
	        StorePressed();
	    }
        InputManager.inputCamera = Camera.main;
	}
    
    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update ()
    {
        // Flicker drives global shader lighting every frame. With light 0.8, shadow is 0.2 plus
        // the trough.
        float ambientLight  = _flickerEffect.Update();
        float ambientShadow = Mathf.Abs(1.0f - ambientLight) + mainScreenFlickerSettings.trough;
        
        Shader.SetGlobalFloat("_AmbientLight", ambientLight);
        Shader.SetGlobalFloat("_AmbientShadow", ambientShadow);

        // Escape
        if (InputManager.GetCommandState(Command.BACK) == CommandState.STARTED)
        {
            // Don't process if we're in the store
            if (LoadingCamera.instance != null && LoadingCamera.instance.enabled) return;
            if (screenDimmer.gameObject.activeInHierarchy) return;

            Vector3 position = movementController.transform.localPosition;
            
            if (position.y > (moveHeight +  10.0f))
            {
                BackFromLevelSelect();
            }
            else if (position.y > 10.0f)
            {
                BackFromTheme();
            }
        }
	}

    private void OnDestroy() 
    {
        // Clears the static references so they do not keep pointing at this scene's destroyed
        // objects.
        StoreMenu.mainMenu = null;
        InputManager.inputCamera = null;
    }
    
    //////////////////////
    // Public functions
    //////////////////////
    /// <summary>
    /// Play button pressed.  Move into the theme menu
    /// </summary>
    public void PlayPressed()
    {   
        if( !CanButtonPress() )
            return;
        SpringPosition.Begin( movementController, new Vector3( 0.0f, moveHeight, 0.0f), moveSpeed );
    }
    
    /// <summary>
    /// Toggles the options visibility
    /// </summary>
    public void ToggleOptions()
    {   
        if( !CanButtonPress() )
            return;
        // Zero degrees is the shown pose and 270 the hidden one. The flag flips after the tween
        // starts.
        if (_optionsVisible)
        {
            iTween.RotateTo(optionsContainer, new Vector3(0.0f, 0.0f, 270.0f), 1.0f);
        }
        else
        {
            iTween.RotateTo(optionsContainer, Vector3.zero, 0.25f);
        }
        _optionsVisible = !_optionsVisible;
    }
	
	public void ToggleSound()
	{
		if( !CanButtonPress() )
			return;
		// Pref, listener volume and sprites change together. The pref is saved at once so it
		// survives a quit.
		bool isMuted = PlayerPrefs.GetInt("Mute") == 1;
		if (isMuted)
		{
			PlayerPrefs.SetInt("Mute", 0);
			AudioListener.volume = 1f;
			soundSprite.SetActive(true);
			mutedSprite.SetActive(false);
		}
		else
		{
			PlayerPrefs.SetInt("Mute", 1);
			AudioListener.volume = 0f;
			soundSprite.SetActive(false);
			mutedSprite.SetActive(true);
		}
        PlayerPrefs.Save();
	}
    
    /// <summary>
    /// Twitter press.
    /// </summary>
    public void TwitterPressed()
    {   
        if( !CanButtonPress() )
            return;
	    string tweetUrl = "http://twitter.com/telrinex";

        Application.OpenURL(tweetUrl);
    }
    
    /// <summary>
    /// Facebook pressed.
    /// </summary>
    public void FacebookPressed()
    {   
        if( !CanButtonPress() )
            return;
        Application.OpenURL("http://www.facebook.com/TelriNex");
    }
    
    /// <summary>
    /// Gc pressed.
    /// </summary>
    public void GCPressed()
    {   
    }
    
    /// <summary>
    /// GCs the achievements pressed.
    /// </summary>
    public void GCAchievementsPressed()
    {   
    }
    
    /// <summary>
    /// The chosen figure springs 800 units right of its own start and the other returns to its
    /// start, at 1.5x speed. "Player" 1 is male, 0 is female.
    /// </summary>
    public void ToggleCharacter()
    {
        if( !CanButtonPress() )
            return;
        int playerSelection = PlayerPrefs.GetInt("Player");
        if (playerSelection == 0)
        {
            Vector3 to1 = new Vector3(_maleCharacterStartPosition.x + 800f,
                                      _maleCharacterStartPosition.y, 0f);
            SpringPosition.Begin(maleCharacter, to1, moveSpeed * _targetAspect);
            SpringPosition.Begin(femaleCharacter, _femaleCharacterStartPosition, moveSpeed * _targetAspect);
            maleCharacterSprite.SetActive(true);
            femaleCharacterSprite.SetActive(false);
            PlayerPrefs.SetInt("Player", 1);
        }
        else
        {
            Vector3 to2 = new Vector3(_femaleCharacterStartPosition.x + 800f,
                                      _femaleCharacterStartPosition.y, 0f);
            SpringPosition.Begin(maleCharacter, _maleCharacterStartPosition, moveSpeed * _targetAspect);
            SpringPosition.Begin(femaleCharacter, to2, moveSpeed * _targetAspect);
            maleCharacterSprite.SetActive(false);
            femaleCharacterSprite.SetActive(true);
            PlayerPrefs.SetInt("Player", 0);
        }
    }

    public void SelectMaleCharacter()
    {
        CharactersHide();
    }

    public void SelectFemaleCharacter()
    {
        CharactersHide();
    }

    public void CharactersHide()
    {
        SpringPosition.Begin(maleCharacter, new Vector3(0f, 2f, 0f), moveSpeed * 2);
        SpringPosition.Begin(femaleCharacter, new Vector3(0f, -2f, 0f), moveSpeed * 2);
    }
    
    /// <summary>
    /// Store menu is pressed
    /// </summary>
    public void StorePressed()
    {
        if( !CanButtonPress() )
            return;
		// The logged values are whatever StaticData.SetLevel last stored.
		StoreMenu.ShowStore();
		string eventName = "storeVisited";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("currentTheme", StaticData.currentTheme.ToString());
		parameters.Add("currentLevel", StaticData.currentLevel.ToString());
		parameters.Add("attempts", StaticData.timesPlayedCurrentLevel.ToString());
		GRFlurry.LogEventWithParameters(eventName, parameters);
    }
    
    /// <summary>
    /// Achievements are pressed
    /// </summary>
    public void AchievementsPressed()
    {   
        if( !CanButtonPress() )
            return;
        // Slides the panel to the origin and dims from white to 0.1 grey over 0.5 s.
        // BackFromAchievements reverses this.
        SpringPosition.Begin( achievementsParent.gameObject, Vector3.zero, moveSpeed );
        
        screenDimmer.gameObject.SetActive(true);
        StartCoroutine(DimScreen(Color.white, new Color(0.1f, 0.1f, 0.1f, 1.0f), 0.5f));
    }
    
    /// <summary>
    /// Back from theme panel
    /// </summary>
    public void BackFromTheme()
    {   
        SpringPosition.Begin( movementController, new Vector3( 0.0f, 0.0f, 0.0f), moveSpeed );
    }
    
    /// <summary>
    /// Back from level select panel
    /// </summary>
    public void BackFromLevelSelect()
    {   
        SpringPosition.Begin( movementController, new Vector3( 0.0f, moveHeight, 0.0f), moveSpeed );
    }

    /// <summary>
    /// Show store
    /// </summary>
    public void ShowStore()
    {   
        // Only dims. While the dimmer is active, Update ignores back.
        screenDimmer.gameObject.SetActive(true);
        StartCoroutine(DimScreen(Color.white, new Color(0.1f, 0.1f, 0.1f, 1.0f), 0.5f));
    }
    
    /// <summary>
    /// Backs from store
    /// </summary>
    public void BackFromStore()
    {   
        StartCoroutine(DoBackFromStore());
    }

    public IEnumerator DoBackFromStore()
    {
        StartCoroutine(DimScreen(new Color(0.1f, 0.1f, 0.1f, 1.0f), Color.white, 0.5f));

        // Waits for the 0.5 s fade before hiding the dimmer, so the fade stays visible.
        yield return new WaitForSeconds(0.5f);
        screenDimmer.gameObject.SetActive(false);

        SetAirstrikeDisplays();
    }
    
    /// <summary>
    /// Backs from achievements.
    /// </summary>
    public IEnumerator BackFromAchievements()
    {   
        SpringPosition.Begin( achievementsParent.gameObject, new Vector3(1500, 0.0f, 0.0f), moveSpeed );
        StartCoroutine(DimScreen(new Color(0.1f, 0.1f, 0.1f, 1.0f), Color.white, 0.5f));
        

        yield return new WaitForSeconds(0.5f);
        screenDimmer.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Theme lab pressed
    /// </summary>
    public void ThemeLabPressed()
    {   
        // The theme pref must be written before SetLevelSelectPanel, which reads it back.
        SpringPosition.Begin( movementController, new Vector3( 0.0f, (moveHeight * 2), 0.0f), moveSpeed );
        
        PlayerPrefs.SetInt(CURRENT_THEME, (int)Theme.THEME_LAB);

        SetLevelSelectPanel();
    }
    
    /// <summary>
    /// Theme city pressed
    /// </summary>
    public void ThemeCityPressed()
    {   
        SpringPosition.Begin( movementController, new Vector3( 0.0f, (moveHeight * 2), 0.0f), moveSpeed );
        
        PlayerPrefs.SetInt(CURRENT_THEME, (int)Theme.THEME_CITY);

        SetLevelSelectPanel();
    }
    
    /// <summary>
    /// Theme forest pressed
    /// </summary>
    public void ThemeForestPressed()
    {   
        SpringPosition.Begin( movementController, new Vector3( 0.0f, (moveHeight * 2), 0.0f), moveSpeed );
        
        PlayerPrefs.SetInt(CURRENT_THEME, (int)Theme.THEME_FOREST);

        SetLevelSelectPanel();
    }
    
    /// <summary>
    /// Theme snow pressed
    /// </summary>
    public void ThemeSnowPressed()
    {   
        SpringPosition.Begin( movementController, new Vector3( 0.0f, (moveHeight * 2), 0.0f), moveSpeed );
        
        PlayerPrefs.SetInt(CURRENT_THEME, (int)Theme.THEME_SNOW);

        SetLevelSelectPanel();
    }
    
    /// <summary>
    /// Theme wild west pressed
    /// </summary>
    public void ThemeWildWestPressed()
    {   
        SpringPosition.Begin( movementController, new Vector3( 0.0f, (moveHeight * 2), 0.0f), moveSpeed );
        
        PlayerPrefs.SetInt(CURRENT_THEME, (int)Theme.THEME_WILDWEST);

        SetLevelSelectPanel();
    }
    
    /// <summary>
    /// Theme circus pressed
    /// </summary>
    public void ThemeCircusPressed()
    {   
        SpringPosition.Begin( movementController, new Vector3( 0.0f, (moveHeight * 2), 0.0f), moveSpeed );
        
        PlayerPrefs.SetInt(CURRENT_THEME, (int)Theme.THEME_CIRCUS);

        SetLevelSelectPanel();
    }
	
    /// <summary>
    /// Exits the application
    /// NOTE: Do not call this on iOS, they review it
    /// </summary>
	public void ExitApplication()
	{
        Application.Quit();
	}
    
    /// <summary>
    /// Loads a level by name (should be an int as a string)
    /// </summary>
    /// <param name="l">Level name. Should probably be an integer as a string</param>
    public void LoadLevel(string l) 
    {   
        // l is a 1-based level number and is stored 0-based, so "3" becomes index 2. int.Parse
        // throws on text that is not a number.
        int parseTheme = PlayerPrefs.GetInt(CURRENT_THEME);
        int parseLevel = int.Parse(l)-1;

        // Preload these values into the static data in case we head to the store
        if (!StaticData.SetLevel(parseTheme, parseLevel))
        {
            return;
        }
        if (!ProgressKeeper.themeStats[parseTheme][parseLevel].unlocked)
        {
            return;
        }

        // The key joins the theme name with the level key, giving for example
        // "THEME_CITYcurLevel".
        PlayerPrefs.SetInt(((Theme)parseTheme).ToString() + CURRENT_LEVEL, parseLevel);

		int playerSelection = PlayerPrefs.GetInt("Player");
		if (_characterOnLoad != playerSelection)
		{
	        string eventName = "characterSwitched";
	        Dictionary<string, string> parameters = new Dictionary<string, string>();
	        parameters.Add("character", playerSelection.ToString());
	        GRFlurry.LogEventWithParameters(eventName, parameters);
		}

		// Cached here so that Start shows it on return from the level.
		AdServiceController.CacheInterstitialAd("mainmenu", true);
        StartCoroutine(FadeToLevel());
        
    }
    
    public void SetAirstrikeDisplays()
    {
        // Each label is optional and is skipped when unassigned or destroyed.
        if (airstrikeStoreText)
        {
            airstrikeStoreText.text = ProgressKeeper.airstrikes + " airstrikes remaining";
        }
        if (airstrikeStoreTextFree)
        {
            airstrikeStoreTextFree.text = ProgressKeeper.airstrikes + " airstrikes remaining";
        }
        if (airstrikeButtonText)
        {
            airstrikeButtonText.text = ProgressKeeper.airstrikes.ToString();
        }
        if (airstrikeButtonTextFree)
        {
            airstrikeButtonTextFree.text = ProgressKeeper.airstrikes.ToString();
        }
    }

    /////////////
    // Helpers
    /////////////
    private void SetThemePanel()
    {
        // Slot is the theme value minus 1, at slot * themePanelWidth. An unknown value leaves slot
        // 0.
        Theme theme = (Theme)PlayerPrefs.GetInt(CURRENT_THEME);
        float position = 0.0f;
        int centeredIndex = 0;
        switch (theme)
        {
            case Theme.THEME_LAB:
            {
                position = 0.0f;
                break;
            }
            case Theme.THEME_CITY:
            {
                position = themePanelWidth;
                centeredIndex = 1;
                break;
            }
            case Theme.THEME_FOREST:
            {
                position = themePanelWidth * 2f;
                centeredIndex = 2;
                break;
            }
            case Theme.THEME_SNOW:
            {
                position = themePanelWidth * 3f;
                centeredIndex = 3;
                break;
            }
            case Theme.THEME_WILDWEST:
            {
                position = themePanelWidth * 4f;
                centeredIndex = 4;
                break;
            }
            case Theme.THEME_CIRCUS:
            {
                position = themePanelWidth * 5f;
                centeredIndex = 5;
                break;
            }
        }
        themePanel.MoveToPosition(new Vector3(position, 0f, 0f));
        themeNavDot.SetDotIndex(centeredIndex);
    }
    
    private void SetLevelSelectPanel()
    {
        // Must match the per-page count implied by levelPanelWidth. For example, index 17 is on
        // page 1, at x = -890.
        int totalPerTheme = 15;
        
        Theme theme = (Theme)PlayerPrefs.GetInt(CURRENT_THEME);
        for (int i = 0; i < levelMenus.Length; i++)
        {
            if ((i+1) == (int)theme)
            {
                levelMenus[i].SetActive(true);
            } 
            else 
            {
                levelMenus[i].SetActive(false);
            }
        }
        
        int levelIndex = PlayerPrefs.GetInt(theme.ToString() + CURRENT_LEVEL);
        int place = levelIndex / totalPerTheme;
        float position = (float)place * levelPanelWidth;

        levelSelectPanel.MoveToPosition(new Vector3(position, 0f, 0f));
        levelSelectNavDot.SetDotIndex(place);

        // Adjust the sprites
        for (int i = 0; i < levelSelectPanels.Length; i++)
        {
            levelSelectPanels[i].ChangeTheme((int)theme);
        }
    }
    
    private IEnumerator FadeToLevel()
    {
        // Fade to white
        _transitionEffect.StartTransition(Color.white, Color.black, 0.5f, 0.5f);

        // Waits a little longer than the 0.5 s transition, then loads scene build index 1.
        yield return new WaitForSeconds(0.65f);
        
        LoadingCamera.instance.Show();

        Application.LoadLevel(1);
    }
    
    private IEnumerator DimScreen(Color start, Color end, float duration)
    {
        float target                        = Time.time + duration;
        screenDimmer.sharedMaterial.color   = start;
        
        while (Time.time < target)
        {
            // The factor runs from 1 down to 0, so the color moves from start to end. The shared
            // material means every renderer that uses it changes too.
            screenDimmer.sharedMaterial.color   = Color.Lerp(end, start, (target - Time.time) / duration);
            yield return 0;
        }
        screenDimmer.sharedMaterial.color   = end;
    }
    
    private void SizeBackground()
    {
        // SimplifyRatio floors aspect * 10, so 3:2 gives 15 and 4:3 gives 13. Any other aspect,
        // such as 16:9 (17), keeps the camera's current size.
        float ratio     = SimplifyRatio(Camera.mainCamera.aspect);
        
        if ( Mathf.Approximately(ratio, SimplifyRatio(_targetAspect)))
        {
            Camera.main.orthographicSize    = 1.0f;
        }
        else if (Mathf.Approximately(ratio, SimplifyRatio((float)4/3)))
        {
            Camera.main.orthographicSize    = 1.15f;
            Vector3 pos = title.localPosition;
            pos.y = -250.0f;
            title.localPosition = pos;
        }

        moveHeight *= Camera.mainCamera.orthographicSize;
        moveWidth *= Camera.mainCamera.orthographicSize;
        moveSpeed *= Camera.mainCamera.orthographicSize;

        // Placed one and two moveHeights below, so raising the controller by those amounts brings
        // each screen into view.
        themesParent.localPosition = new Vector3(0.0f, -moveHeight, 0.0f);
        levelsParent.localPosition = new Vector3(0.0f, -(moveHeight * 2.0f), 0.0f);
        
        // Limit the textures to the size of our retina window.
        float width     = Mathf.Min(Screen.width, 2048);
        float height    = Mathf.Min(Screen.height, 2048);

        // Identity transforms of the texture
        Vector4 backgroundXForm1        = new Vector4( width / backgroundTexture_1.width, height / backgroundTexture_1.height, 0.0f, 0.0f );
        Vector4 groundXForm             = new Vector4( width / groundTexture.width, height / groundTexture.height, 0.0f, 0.0f );
        
        Shader.SetGlobalTexture("_MenuBackground_1", backgroundTexture_1);
        Shader.SetGlobalTexture("_MenuBackground_2", backgroundTexture_2);
        Shader.SetGlobalTexture("_MenuGround", groundTexture);
        Shader.SetGlobalVector("_MenuBackground_XForm", backgroundXForm1);
        Shader.SetGlobalVector("_MenuGround_XForm", groundXForm);
    }
    
    private void SetupProjConst()
    {
        // Pre-calculate half-pixel adjust matrix
        var projAdjust                      = new Matrix4x4();
        // Maps clip space -1..1 to 0..1: x' = 0.5x + 0.5w, so x = -1 with w = 1 gives 0.
        projAdjust[0, 0] = 0.5f;
        projAdjust[0, 1] = 0.0f;
        projAdjust[0, 2] = 0.0f;
        projAdjust[0, 3] = 0.5f;
        projAdjust[1, 0] = 0.0f;
        projAdjust[1, 1] = 0.5f;
        projAdjust[1, 2] = 0.0f;
        projAdjust[1, 3] = 0.5f;
        projAdjust[2, 0] = 0.0f;
        projAdjust[2, 1] = 0.0f;
        projAdjust[2, 2] = 0.5f;
        projAdjust[2, 3] = 0.5f;
        projAdjust[3, 0] = 0.0f;
        projAdjust[3, 1] = 0.0f;
        projAdjust[3, 2] = 0.0f;
        projAdjust[3, 3] = 1.0f;
        
        // Set shader parameters.
        Shader.SetGlobalMatrix("_ProjConst", projAdjust);
    }
    
    private float SimplifyRatio(float ratio)
    {
        return Mathf.Floor(ratio * 10.0f);
    }
    
    /// <summary>
    /// Taps are ignored while a Chartboost impression is showing so that they do not act on the
    /// menu underneath.
    /// </summary>
    private bool CanButtonPress()
    {
        if(ChartboostSDK.Chartboost.isImpressionVisible())
            return false;
        return true;
    }
}
