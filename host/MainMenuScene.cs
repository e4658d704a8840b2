// Builds scene 0, the main menu, in code: NGUI-style, in pixels under a UIRoot 640 high, wired as MainMenu and the menu scripts expect.
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Builds the main menu's object tree in code under one UIRoot; Commands.Start registers Build
	/// as scene 0's builder, and the helpers at the bottom give every object its name, layer, local
	/// position, collider and label.
	/// </summary>
	public static class MainMenuScene
	{
		// What UICamera and CursorManager press; level buttons and page cards are on Default (0), hit by the scripts' own raycasts.
		const int UI = 29;
		/// <summary>
		/// Order sets each theme's index (i + 1), page name "Theme" + name, click method "Theme" +
		/// name + "Pressed" and level menu; the loops below count six, so it must keep six entries.
		/// </summary>
		static readonly string[] Themes = { "Lab", "City", "Forest", "Snow", "WildWest", "Circus" };
		/// <summary>
		/// The handler every ButtonPress, theme page and level page calls into; Button reads it, so
		/// it must be set before the first Button with a method.
		/// </summary>
		static GameObject menuGo;

		/// <summary>
		/// Order matters: the root and camera first, then menuGo, then the screens, whose buttons
		/// and cards depend on menuGo and on colliders made earlier.
		/// </summary>
		public static void Build()
		{
			Transform root = Make("UI Root", null, 0, 0).transform;
			// With a manual height of 640 the layout is in pixels: the y positions below stay
			// within about ±320 of the centre.
			root.gameObject.AddComponent<UIRoot>().manualHeight = 640;
			GameObject camGo = Make("Camera", root, 0, 0, -1000f);
			camGo.tag = "MainCamera";
			Camera cam = camGo.AddComponent<Camera>();
			cam.orthographic = true;
			cam.orthographicSize = 1f;
			cam.farClipPlane = 20f;
			// Only colliders on layer 29 get UICamera's presses; objects made on Default (0) rely
			// on the scripts' own raycasts.
			camGo.AddComponent<UICamera>().eventReceiverMask = 1 << UI;
			// Placed 5000 to the left and culling only layer 26, so it shows the loading picture
			// and none of the menu.
			Camera loading = Make("LoadingCamera", null, -5000, 0).AddComponent<Camera>();
			loading.cullingMask = 1 << 26;
			loading.gameObject.AddComponent<LoadingCamera>();
			loading.gameObject.AddComponent<Filter8Bit>(); // the loading screen in 8-bit (a static camera far off, no input goes through)
			// Layer 26 and z 1 put the picture in front of the loading camera, which renders
			// nothing else.
			Make("LoadingScreen", loading.transform, 0, 0, 1f, 26).AddComponent<MeshRenderer>().sharedMaterial = Mat("Loading"); // its placeholder picture, on a layer of its own
			GameObject metro = Make("MetroResize", null, 0, 0); // the Windows resize cover: removes itself here
			metro.AddComponent<Camera>().enabled = false;
			metro.AddComponent<MetroResize>();
			Make("AdServiceController", null, 0, 0).AddComponent<AdServiceController>();

			// Holds MainMenu and is the target of every button method named below, so it is made
			// before any of them.
			menuGo = Make("Menu", root, 0, 0);
			menuGo.AddComponent<AudioSource>();
			MainMenu menu = menuGo.AddComponent<MainMenu>();
			// Made once and shared by all theme pages and level buttons.
			Material unlocked = Mat("Unlocked"), locked = Mat("Locked");
			menu.transitionShader = Shader.Find("Transition");
			menu.backgroundTexture_1 = new Texture2D(1024, 1024);
			menu.backgroundTexture_2 = new Texture2D(1024, 1024);
			menu.groundTexture = new Texture2D(1024, 256);
			menu.mainScreenFlickerSettings = new FlickerSettings { waveFunction = WaveFunction.SIN, trough = 0.2f, frequency = 0.5f, noise = 0.05f, noiseFrequency = new Vector2(0.1f, 0.3f) };
			// At z -30 it sits nearer the camera than the screens' buttons (z -10), so it can
			// cover them; the achievements screen at -50 is nearer still.
			GameObject dim = Make("Dimmer", root, 0, 0, -30f);
			menu.screenDimmer = dim.AddComponent<MeshRenderer>();
			menu.screenDimmer.sharedMaterial = Mat("Dimmer");
			menu.storeParent = Make("StoreParent", root, 0, 0).transform;
			// At x 1500 it lies to the right of the view until moved in.
			menu.achievementsParent = Make("AchievementsScreen", root, 1500, 0, -50f).transform;
			Achievements(menu.achievementsParent);

			// Main screen: the title through more games, the figures off to the left until chosen.
			menu.movementController = Make("Screens", root, 0, 0);
			// Main, Themes (y -640) and Levels (y -1280) all hang under Screens, one screen height
			// apart, so moving that one object pages between them.
			Transform main = menu.mainParent = Make("Main", menu.movementController.transform, 0, 0).transform;
			GameObject title = Make("Title", main, 0, 220);
			Label(title, "");
			title.AddComponent<LocalizeUILabel>().text = GRLang.langID.GAME_NAME;
			menu.title = title.transform;
			Button("Play", main, 0, 60, "play", "PlayPressed");
			GameObject store = Button("Store", main, -120, -100, "store", "StorePressed");
			// Placed 40 below the store button at z -1, in front of its label.
			menu.airstrikeButtonText = Label(Make("Airstrikes", store.transform, 0, -40, -1f), "");
			Button("Achievements", main, 120, -100, "achievements", "AchievementsPressed");
			Button("Twitter", main, -400, -260, "twitter", "TwitterPressed");
			Button("Facebook", main, -240, -260, "facebook", "FacebookPressed");
			// No method, so no ButtonPress; its own component handles the press.
			Button("Privacy", main, -80, -260, "privacy policy", null).AddComponent<PrivacyPolicyButton>();
			Button("Exit", main, 400, 260, "exit", "ExitApplication").AddComponent<MoveForIpad>().iPadPosition = new Vector3(1.4f, 1f, -10f / 320f);
			// The far layer at z 600 and the near one at z 200, behind the menu at z 50.
			ParallaxContainer2D parallax = Make("MenuParallax", main, 0, 0, 50f).AddComponent<ParallaxContainer2D>();
			parallax.root = root.GetComponent<UIRoot>();
			parallax.mainCamera = cam;
			parallax.children = new[] { Make("FarLayer", parallax.transform, 0, 0, 600f).transform, Make("NearLayer", parallax.transform, 0, 0, 200f).transform };
			ScrollPanelCenter promo = Make("MoreGamesPanel", main, 120, -260).AddComponent<ScrollPanelCenter>();
			GameObject more = Button("MoreGames", promo.transform, 0, 0, "more games", null);
			more.AddComponent<MoreGamesButton>().centerOnChild = promo;
			// Card reads the BoxCollider that Button added to more, so it must follow that call.
			Card(more);
			// No text: the two icon labels below stand in for it, one per character.
			GameObject character = Button("Character", main, -300, 60, null, "ToggleCharacter");
			menu.maleCharacterSprite = Label(Make("MaleIcon", character.transform, 0, 0, -1f), "character: male").gameObject;
			menu.femaleCharacterSprite = Label(Make("FemaleIcon", character.transform, 0, 0, -1f), "character: female").gameObject;
			// At x -1000 and -1060 both figures start outside the view.
			menu.maleCharacter = Make("Male", main, -1000, -150);
			menu.femaleCharacter = Make("Female", main, -1060, -170);
			Button("Options", main, 400, -260, "options", "ToggleOptions");
			menu.optionsContainer = Make("OptionsPanel", main, 400, -260);
			// Turned 270 degrees about z, so the sound button's local (0, 130) lands at (130, 0)
			// from the panel, that is (530, -260) in Main.
			menu.optionsContainer.transform.localRotation = Quaternion.Euler(0f, 0f, 270f);
			GameObject sound = Button("Sound", menu.optionsContainer.transform, 0, 130, null, "ToggleSound");
			menu.soundSprite = Label(Make("SoundOn", sound.transform, 0, 0, -1f), "sound: on").gameObject;
			menu.mutedSprite = Label(Make("SoundOff", sound.transform, 0, 0, -1f), "sound: off").gameObject;
			// Kept for CursorManager.buttons at the end of Build.
			GameObject hints = Label(Make("ControllerHints", main, 0, -180), "A: press   B: back").gameObject;

			// Theme pages, 550 apart: Lab open from the start, the others open by stars or bought.
			Transform themes = menu.themesParent = Make("Themes", menu.movementController.transform, 0, -640).transform;
			ThemeSelectPanel panel = Make("ThemePanel", themes, 0, 0).AddComponent<ThemeSelectPanel>();
			// Six pages at x 0, 550, 1100, 1650, 2200 and 2750; the loop below dresses each.
			ScrollPanelCenter themeCenter = menu.themePanel = Pages("ThemePages", panel.transform, 550f, 6);
			panel.scrollPanel = themeCenter.transform;
			panel.panelCenter = themeCenter;
			panel.parallax = Make("Parallax", panel.transform, 0, 0, 10f).transform;
			panel.parallaxRange = 200f;
			panel.backgroundMaterial = Mat("ThemeBackground");
			panel.backgroundColors = new[] { Color.white, Color.grey, Color.green, Color.blue, Color.yellow, Color.red };
			for (int i = 0; i < 6; i++)
			{
				GameObject page = themeCenter.children[i].gameObject;
				page.name = "Theme" + Themes[i];
				// 500 wide inside the 550 spacing, leaving 50 between pages.
				Box(page, 500f, 380f);
				// Only the first page is a plain ThemeSelectButton; the cast at the Buy button
				// relies on every other page getting the paid kind.
				ThemeSelectButton b = i == 0 ? page.AddComponent<ThemeSelectButton>() : page.AddComponent<ThemeSelectButtonPaid>();
				b.centerOnChild = themeCenter;
				b.themeIndex = i + 1;
				b.clickHandler = menuGo;
				// For example i = 1 gives "ThemeCityPressed", called on menuGo.
				b.clickMethod = "Theme" + Themes[i] + "Pressed";
				b.unlockedMaterial = unlocked;
				b.lockedMaterial = locked;
				// Needs the page's BoxCollider from Box above, whose size it copies.
				b.backgroundRenderer = Card(page);
				b.title = Label(Make("Name", page.transform, 0, 140, -1f), Themes[i].ToLower());
				b.starsLabel = Label(Make("Stars", page.transform, 0, -60, -1f), "");
				b.scoreLabel = Label(Make("Score", page.transform, 0, -110, -1f), "");
				b.lockIcon = Label(Make("Lock", page.transform, 0, 40, -1f), "locked").gameObject;
				if (i > 0) ((ThemeSelectButtonPaid)b).purchaseButton = Button("Buy", page.transform, 170, -150, "unlock", "StorePressed");
			}
			menu.themeNavDot = Dots("ThemeDots", themes, themeCenter);
			Arrows(themes, themeCenter);
			Button("Back", themes, -400, 280, "back", "BackFromTheme");

			// Level pages, 890 apart: each page makes its buttons from its inactive template.
			Transform levels = menu.levelsParent = Make("Levels", menu.movementController.transform, 0, -1280).transform;
			menu.levelMenus = new GameObject[6];
			// One title label per theme at y 280, named after that theme.
			for (int i = 0; i < 6; i++) menu.levelMenus[i] = Label(Make(Themes[i], levels, 0, 280), Themes[i].ToLower()).gameObject;
			LevelSelectMenu select = Make("LevelSelect", levels, 0, 0).AddComponent<LevelSelectMenu>();
			ScrollPanelCenter levelCenter = menu.levelSelectPanel = Pages("LevelPages", select.transform, 890f, 2);
			// Cell width matches the 890 page spacing.
			select.scrollGrid = levelCenter.gameObject.AddComponent<UIGrid>();
			select.scrollGrid.cellWidth = 890f;
			select.scrollPanel = levelCenter.transform;
			select.parallax = Make("Parallax", select.transform, 0, 0, 10f).transform;
			select.parallaxRange = 100f;
			select.backgroundMaterial = Mat("LevelBackground");
			select.bgColor_01 = Color.white;
			select.bgColor_02 = Color.grey;
			// The 720 by 360 area centred at y -30 fits inside each page's 860 by 500 box, which
			// is also centred at y -30.
			menu.levelsDimensions = new Vector2(720f, 360f);
			menu.levelsCenter = new Vector2(0f, -30f);
			menu.levelSelectPanels = new LevelSelectButton[2];
			for (int p = 0; p < 2; p++)
			{
				GameObject page = levelCenter.children[p].gameObject;
				Box(page, 860f, 500f).center = new Vector3(0f, -30f, 0f);
				LevelSelectButton s = menu.levelSelectPanels[p] = page.AddComponent<LevelSelectButton>();
				// Page 0 starts at level 1 and page 1 at 16, so 15 levels a page.
				s.levelStart = p * 15 + 1;
				s.centerOnChild = levelCenter;
				s.clickHandler = menuGo;
				s.clickMethod = "LoadLevel";
				// Each page gets its own button template, built on Default.
				s.levelButton = LevelButtonTemplate(page.transform, unlocked, locked);
			}
			menu.levelSelectNavDot = Dots("LevelDots", levels, levelCenter);
			SwitchableMaterial[] pageBacks = { new SwitchableMaterial { material = panel.backgroundMaterial }, new SwitchableMaterial { material = select.backgroundMaterial } };
			// Switches the texture named "MenuBackground" on both pages' background materials
			// together.
			menuGo.AddComponent<TextureSwitchAttachment>().textures = new[] { new SwitchableTexture { textureName = "MenuBackground", materials = pageBacks } };
			Arrows(levels, levelCenter);
			Button("Back", levels, -400, 280, "back", "BackFromLevelSelect");

			// Controller: a cursor camera on layer 27 (the level's background bake destroys layers 30, 31), and the hints shown while one is connected.
			GameObject input = Make("InputManager", null, 100, 0, -10f, 27);
			Camera cursorCam = input.AddComponent<Camera>();
			cursorCam.orthographic = true;
			cursorCam.cullingMask = 1 << 27;
			// Depth 5 so the cursor draws over the menu camera.
			cursorCam.depth = 5f;
			input.AddComponent<InputManager>().cursor = Make("Cursor", input.transform, 0, 0, 0f, 27).transform;
			CursorManager cursor = Make("CursorManager", null, 0, 0).AddComponent<CursorManager>();
			cursor.mainCamera = cam;
			cursor.buttons = new[] { hints };
		}

		// The achievements panel: a draggable list with its grid and the inactive entry template.
		static void Achievements(Transform parent)
		{
			GameObject go = Make("AchievementPanel", parent, 0, 0);
			Box(go, 900f, 600f).center = new Vector3(0f, 0f, 5f);
			AchievementPanel panel = go.AddComponent<AchievementPanel>();
			// The grid sits inside the draggable list, 300 left and 200 up, so entries start near
			// the top left.
			panel.dragPanel = Make("List", go.transform, 0, 0).AddComponent<UIDraggablePanel>();
			panel.achievementGrid = Make("Grid", panel.dragPanel.transform, -300, 200).AddComponent<UIGrid>();
			panel.achievementGrid.arrangement = UIGrid.Arrangement.Vertical;
			panel.achievementGrid.cellHeight = 38f; // all 14 entries on the 640-high screen
			// Filled in first and only then made inactive, as the template the panel copies.
			GameObject entry = Make("Achievement", go.transform, 0, 0);
			AchievementDisplay d = panel.achievement = entry.AddComponent<AchievementDisplay>();
			// Both icons share one spot; the display shows one of them.
			d.incompleteIcon = Label(Make("Incomplete", entry.transform, -60, 0), "[ ]").gameObject;
			d.completeIcon = Label(Make("Complete", entry.transform, -60, 0), "[x]").gameObject;
			d.nameLabel = Label(Make("AchievementName", entry.transform, 200, 15), "");
			d.descriptionLabel = Label(Make("Description", entry.transform, 200, -15), "");
			d.progressBarBackground = Make("ProgressBackground", entry.transform, 500, 0);
			d.progressBar = Make("Progress", entry.transform, 500, 0, -1f);
			entry.SetActive(false);
			Button("Back", parent, -400, 260, "back", "BackFromAchievements");
		}

		// A level button: number, lock, stars and one background per theme.
		static LevelButton LevelButtonTemplate(Transform page, Material unlocked, Material locked)
		{
			// Layer 0 (Default) rather than UI: level buttons are hit by the scripts' own
			// raycasts, not UICamera.
			GameObject go = Make("Button", page, 0, 0, 0f, 0);
			Box(go, 120f, 120f);
			LevelButton b = go.AddComponent<LevelButton>();
			b.numberLabel = Label(Make("Number", go.transform, 0, 10, -1f, 0), "");
			b.lockIcon = Label(Make("Lock", go.transform, 0, 10, -1f, 0), "locked").gameObject;
			b.lockIcon.SetActive(false);
			b.backgrounds = new GameObject[6];
			// Six backgrounds, one per theme, at z 1 behind the number.
			for (int i = 0; i < 6; i++) (b.backgrounds[i] = Make("Background", go.transform, 0, 0, 1f, 0)).AddComponent<MeshRenderer>();
			b.stars = new GameObject[3];
			// Stars at x -30, 0 and 30, hidden until set.
			for (int i = 0; i < 3; i++) (b.stars[i] = Label(Make("Star", go.transform, i * 30 - 30, -40, -1f, 0), "*").gameObject).SetActive(false);
			b.unlockedMaterial = unlocked;
			b.lockedMaterial = locked;
			return b;
		}

		// A scroll panel of n pages along x, with its scroll bar.
		static ScrollPanelCenter Pages(string name, Transform parent, float width, int n)
		{
			GameObject go = Make(name, parent, 0, 0);
			ScrollPanelCenter c = go.AddComponent<ScrollPanelCenter>();
			c.children = new Transform[n];
			// Page i sits at i times width, so pages never overlap when width exceeds their boxes.
			for (int i = 0; i < n; i++) c.children[i] = Make("Page" + (i + 1), go.transform, i * width, 0).transform;
			// The bar hangs from parent at y -320, the screen's bottom edge, while the draggable
			// panel sits on the pages object; Arrows finds it there.
			go.AddComponent<UIDraggablePanel>().horizontalScrollBar = Make(name + "Bar", parent, 0, -320).AddComponent<UIScrollBar>();
			return c;
		}

		// Left and right buttons that move the scroll bar while held.
		static void Arrows(Transform parent, ScrollPanelCenter pages)
		{
			UIScrollBar bar = pages.GetComponent<UIDraggablePanel>().horizontalScrollBar;
			// Runs twice: side -1 makes Left at x -460 with speed -1, side 1 makes Right at x 460
			// with speed 1.
			for (int side = -1; side <= 1; side += 2)
			{
				PanelScrollButton b = Button(side < 0 ? "Left" : "Right", parent, side * 460, 0, side < 0 ? "<" : ">", null, 40f, 120f).AddComponent<PanelScrollButton>();
				b.scroll = bar;
				b.scrollSpeed = side;
			}
		}

		static NavDots Dots(string name, Transform parent, ScrollPanelCenter pages)
		{
			NavDots dots = Make(name, parent, 0, -300).AddComponent<NavDots>();
			int n = pages.children.Length;
			dots.centerOnChild = pages;
			dots.gridItem = new GameObject[n];
			dots.dots = new UISprite[n];
			for (int i = 0; i < n; i++)
			{
				dots.gridItem[i] = pages.children[i].gameObject;
				// Centred on zero, 30 apart: six pages give x -75 to 75, two give -15 and 15.
				dots.dots[i] = Make("Dot", dots.transform, (i - (n - 1) * 0.5f) * 30f, 0).AddComponent<UISprite>();
			}
			return dots;
		}

		/// <summary>
		/// Every button sits at z -10 with a collider of w by h; the label goes on the button
		/// itself; without a method no ButtonPress is added.
		/// </summary>
		static GameObject Button(string name, Transform parent, float x, float y, string text, string method, float w = 140f, float h = 50f)
		{
			GameObject go = Make(name, parent, x, y, -10f);
			Box(go, w, h);
			if (text != null) Label(go, text);
			if (method != null)
			{
				ButtonPress b = go.AddComponent<ButtonPress>();
				b.buttonPressHandler = menuGo;
				b.handlerMethodName = method;
			}
			return go;
		}

		// The page's picture on Default, behind it: what ThemeSelectButton and MoreGamesButton raycast for.
		static Renderer Card(GameObject page)
		{
			// The page must already have its BoxCollider; the card copies its size, at z 5 behind
			// the page.
			BoxCollider box = page.GetComponent<BoxCollider>();
			GameObject go = Make("Card", page.transform, 0, 0, 5f, 0);
			Box(go, box.size.x, box.size.y);
			return go.AddComponent<MeshRenderer>();
		}

		static GameObject Make(string name, Transform parent, float x, float y, float z = 0f, int layer = UI)
		{
			GameObject go = new GameObject(name);
			go.layer = layer;
			// Passing false keeps the local values set next; a null parent leaves it at the
			// scene's top.
			go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		static BoxCollider Box(GameObject go, float w, float h)
		{
			BoxCollider b = go.AddComponent<BoxCollider>();
			// Depth 10 so raycasts along z meet it.
			b.size = new Vector3(w, h, 10f);
			return b;
		}

		static UILabel Label(GameObject go, string text)
		{
			UILabel l = go.AddComponent<UILabel>();
			l.text = text;
			return l;
		}

		static Material Mat(string name)
		{
			// A new material each call, named so the materials can be told apart.
			return new Material(Shader.Find("Unlit/Texture")) { name = name };
		}
	}
}
