// The start's scenes, as the engine's editor would hold them: each object, name, tag and prefab that
// the game's scripts look up, with blank textures and silent clips. Positions are in world units.
using System.Linq;
using UnityEngine;

public static class Scenes {

	/// <summary>
	/// Must run before the first Host.LoadScene, since Build is how a scene name becomes objects;
	/// the identifier set here is what Utilities.GetPackageName returns.
	/// </summary>
	public static void Setup(){
		Application.bundleIdentifier = "examplestudio.sampleapp";
		Host.BuildScene = Build;
	}

	/// <summary>
	/// An unknown name only prints a message, so no objects are made for it.
	/// </summary>
	static void Build(string name){
		if(name == "Menu") Menu();
		else if(name == "GamePlay") GamePlay();
		else System.Console.WriteLine("? no scene named " + name);
	}

	static void Menu(){
		Camera();
		Make("BackWork", null, 0.0f, 0.0f, 5.0f).AddComponent<BackWork>();
		Material atlas = new Material { name = "menuAtlas", mainTexture = Blank("menu") };
		GameObject title = Make("Title", null, 0.0f, 3.0f, 1.0f);
		title.AddComponent<Renderer>().sharedMaterial = atlas;
		SpriteSheet sheet = title.AddComponent<SpriteSheet>();
		sheet.material = atlas;
		sheet.atlasFilePath = "menu";
		sheet.imageFileName = "title";
		GameObject bird = Make("Bird", null, 3.0f, 3.0f, 1.0f);
		bird.AddComponent<Renderer>().sharedMaterial = atlas;
		SpriteSheetAnimation animation = bird.AddComponent<SpriteSheetAnimation>();
		animation.material = atlas;
		animation.atlasFilePath = "menu";
		animation.imageFileName = new string[] { "bird0", "bird1", "bird2", "bird3" };
		animation.enableAnimation = true;
		animation.m_animationIndexRanges = new Vector3[] { new Vector3(1.0f, 3.0f, 4.0f) };	// frames 1 to 3 at 4 a second
		animation.m_bAnimateOnce = true;

		// MenuController.Start sets state 1 when sound is on and 2 when off, matching m_texture1
		// SoundOn and m_texture2 SoundOff below.
		Button("PlayButton", null, 0.0f, 0.5f, -1.0f);
		Button("HelpButton", null, 0.0f, -0.5f, -1.0f);
		ButtonState sound = Button("SoundButton", null, 0.0f, -1.5f, -1.0f);
		sound.m_isToggle = true;
		sound.m_texture1 = Blank("SoundOn");
		sound.m_texture2 = Blank("SoundOff");

		GameObject bar = Make("TGAdsBar", null, 0.0f, -4.0f, -1.0f);
		bar.tag = "TGAdsBar";
		TGAdsBarController ads = bar.AddComponent<TGAdsBarController>();
		ads.m_adsBar = Make("AdsBar", bar, 0.0f, -4.0f, -1.0f);
		// Slot i sits at x = 3i - 7.5, so the four images land at -4.5, -1.5, 1.5 and 4.5, with
		// their titles below at y -4.6.
		ads.m_buttons = Enumerable.Range(1, 4).Select(i => Box("AppImage" + i, ads.m_adsBar, 3.0f * i - 7.5f, -3.8f, -1.5f, 1.0f, 1.0f, null)).ToArray();
		ads.m_titles = Enumerable.Range(1, 4).Select(i => Text("AppTitle" + i, ads.m_adsBar, 3.0f * i - 7.5f, -4.6f, -1.5f)).ToArray();
		// The Button tag and ButtonState let MenuController's raycast treat these as buttons, and
		// their AppImage names route the tap to TappedOnButton.
		foreach(GameObject button in ads.m_buttons){
			button.tag = "Button";
			button.AddComponent<ButtonState>();
		}

		GameObject fullScreenAd = Make("FullScreenAd", null, 0.0f, 0.0f, -6.0f);
		FullScreenAdController full = fullScreenAd.AddComponent<FullScreenAdController>();
		// At z -6 this 9 by 9 image is nearer the camera than the menu buttons at z -1: a ray from
		// z -10 meets its front at 3.5 units against 8.5, so while active it takes every tap.
		full.m_imageGO = Box("FullScreenAdImageButton", fullScreenAd, 0.0f, 0.0f, -6.0f, 9.0f, 9.0f, null);
		full.m_imageGO.tag = "Button";
		full.m_imageGO.AddComponent<ButtonState>();

		// Last, so the parts it starts have started before it.
		GameObject menu = Make("MenuController", null, 0.0f, 0.0f, 0.0f);
		menu.tag = "MenuController";
		MenuController controller = menu.AddComponent<MenuController>();
		controller.m_buttonAudioClip = Clip("button");
		controller.m_helpScreenPrefab = HelpScreen();
		// The variant with three featured-app slots is used when the ad list has entries; the
		// variant with none otherwise.
		controller.m_ratingScreenPrefab = RatingScreen("RatingScreen", 3);
		controller.m_ratingScreenWithoutAdsPrefab = RatingScreen("RatingScreenWithoutAds", 0);
		controller.m_adsBarController = ads;
		controller.m_fullScreenAdController = full;
		controller.m_soundButton = sound;
	}

	static void GamePlay(){
		Camera();
		GameObject gameController = Make("GameController", null, 0.0f, 0.0f, 0.0f);
		// PlayerController finds the game controller by this tag when a player hits a log.
		gameController.tag = "GameController";
		gameController.AddComponent<AudioSource>().clip = Clip("music");
		GameController game = gameController.AddComponent<GameController>();
		game.m_buttonAudioClip = Clip("button");
		game.m_landedAudioClip = Clip("landed");
		game.m_hitAudioClip = Clip("hit");
		game.m_gameOverAudioClip = Clip("gameover");
		game.m_swapLogAudioClip = Clip("swaplog");
		game.m_velocityY = 2.0f;
		game.m_scoreLabel = Label("ScoreLabel", null, -4.0f, 4.6f, -1.0f);
		// Platform1 is at (-2, 1.5) and Platform2 at (2, -1.5), each a 2 by 0.4 log.
		game.m_platforms = new GameObject[] { Platform(1, -2.0f, 1.5f), Platform(2, 2.0f, -1.5f) };
		game.m_players = Enumerable.Range(1, 3).Select(i => Player(i)).ToArray();
		game.m_hitParticleEffect = Host.Prefab(Make("HitEffect", null, 0.0f, 0.0f, 0.0f));
		game.m_reachedParticleEffect = Host.Prefab(Make("ReachedEffect", null, 0.0f, 0.0f, 0.0f));
		Button("PauseButton", null, 4.3f, 4.6f, -2.0f);
		// The help screen prefab doubles as the pause screen.
		game.m_pauseScreenPrefab = HelpScreen();
		game.m_ratingScreenPrefab = RatingScreen("RatingScreen", 3);
		game.m_ratingScreenWithoutAdsPrefab = RatingScreen("RatingScreenWithoutAds", 0);
		game.m_gameOverScreenPrefab = GameOverScreen();
	}

	static GameObject Platform(int n, float x, float y){
		GameObject platform = Make("Platform" + n, null, x, y, 0.0f);
		// Only the child log has a collider, and its PlatformCube tag is what PlayerController
		// checks, so the parent itself is never hit.
		Box("Log" + n, platform, x, y, 0.0f, 2.0f, 0.4f, "log").tag = "PlatformCube";
		return platform;
	}

	static GameObject Player(int n){
		// All three players start at (0, 4.3); at z -0.1 their one-unit depth still overlaps the
		// logs at z 0.
		GameObject player = Box("Player" + n, null, 0.0f, 4.3f, -0.1f, 0.5f, 0.5f, "player");
		// With gravity off, a player moves only by the velocity its body is given.
		player.AddComponent<Rigidbody>().useGravity = false;
		player.AddComponent<PlayerController>();
		return player;
	}

	static GameObject HelpScreen(){
		GameObject screen = Make("HelpScreen", null, 0.0f, 0.0f, -5.0f);
		screen.AddComponent<HelpScreenController>().m_buttonAudioClip = Clip("button");
		Box("HelpBackground", screen, 0.0f, 0.0f, -5.0f, 10.0f, 10.0f, "help");
		// At z -5.5 the close button is met before the background at z -5, 4 units from the camera
		// against 4.5.
		Button("CloseButton", screen, 0.0f, -3.0f, -5.5f);
		return Host.Prefab(screen);
	}

	static GameObject RatingScreen(string name, int apps){
		GameObject screen = Make(name, null, 0.0f, 0.0f, -5.0f);
		RatingScreenController rating = screen.AddComponent<RatingScreenController>();
		Box("RatingBackground", screen, 0.0f, 0.0f, -5.0f, 10.0f, 10.0f, "rating");
		// Enumerable.Range(1, 0) is empty, so the variant without ads gets an empty m_AppGOs.
		rating.m_AppGOs = Enumerable.Range(1, apps).Select(i => FeaturedApp(i, screen)).ToArray();
		RatingButton("CancelButton", screen, -3.0f);
		RatingButton("ReviewButton", screen, 0.0f);
		RatingButton("QuitButton", screen, 3.0f);
		return Host.Prefab(screen);
	}

	static GameObject FeaturedApp(int n, GameObject screen){
		// Slot n sits at y = 3.5 - 2n, so 1.5, -0.5 and -2.5; its texts sit 0.3 higher, at x 2.
		GameObject app = Box("AppButton" + n, screen, 0.0f, 3.5f - 2.0f * n, -5.5f, 1.5f, 1.5f, null);
		app.tag = "Button";
		app.AddComponent<RatingButtonState>();
		RatingScreenFeaturedApp featured = app.AddComponent<RatingScreenFeaturedApp>();
		featured.m_appTitle1 = Text("App" + n + "Title", app, 2.0f, 3.8f - 2.0f * n, -5.5f);
		// Shadow texts are at z -5.4, 0.1 behind the front texts.
		featured.m_appTitle2 = Text("App" + n + "TitleShadow", app, 2.0f, 3.8f - 2.0f * n, -5.4f);
		featured.m_appDescription1 = Text("App" + n + "Description", app, 2.0f, 3.2f - 2.0f * n, -5.5f);
		featured.m_appDescription2 = Text("App" + n + "DescriptionShadow", app, 2.0f, 3.2f - 2.0f * n, -5.4f);
		// Left inactive, so the slot is neither shown nor hit until something activates it.
		app.SetActive(false);
		return app;
	}

	static GameObject GameOverScreen(){
		GameObject screen = Make("GameOverScreen", null, 0.0f, 0.0f, -3.0f);
		GameOverScreenController over = screen.AddComponent<GameOverScreenController>();
		over.m_buttonAudioClip = Clip("button");
		Box("GameOverBackground", screen, 0.0f, 0.0f, -3.0f, 10.0f, 10.0f, "gameover");
		over.m_scoreLabel = Label("GameOverScoreLabel", screen, 0.0f, 1.0f, -3.5f);
		over.m_bestScoreLabel = Label("BestScoreLabel", screen, 0.0f, 0.0f, -3.5f);
		Button("RetryButton", screen, -3.0f, -2.0f, -3.5f);
		Button("ShareButton", screen, -1.0f, -2.0f, -3.5f);
		Button("MenuButton", screen, 1.0f, -2.0f, -3.5f);
		Button("RateButton", screen, 3.0f, -2.0f, -3.5f);
		return Host.Prefab(screen);
	}

	/// <summary>
	/// Camera.main finds this object by its MainCamera tag; the full type name is needed because
	/// this method's name hides it.
	/// </summary>
	static void Camera(){
		GameObject camera = Make("Main Camera", null, 0.0f, 0.0f, -10.0f);
		camera.tag = "MainCamera";
		camera.AddComponent<UnityEngine.Camera>();
	}

	static GameObject Make(string name, GameObject parent, float x, float y, float z){
		GameObject go = new GameObject(name);
		// Parenting comes first, so the position set next is the world position given here.
		if(parent != null) go.transform.parent = parent.transform;
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	// A box one unit deep that rays and bodies meet, drawn with its own material.
	static GameObject Box(string name, GameObject parent, float x, float y, float z, float width, float height, string texture){
		GameObject go = Make(name, parent, x, y, z);
		go.AddComponent<BoxCollider>().size = new Vector3(width, height, 1.0f);
		// Every box gets a material of its own, with no texture when the name is null.
		go.AddComponent<Renderer>().sharedMaterial = new Material { mainTexture = texture == null ? null : Blank(texture) };
		return go;
	}

	static ButtonState Button(string name, GameObject parent, float x, float y, float z){
		// A 1.6 by 0.8 button whose two textures are named after it, such as PlayButton1 and
		// PlayButton2.
		GameObject go = Box(name, parent, x, y, z, 1.6f, 0.8f, null);
		go.tag = "Button";
		ButtonState button = go.AddComponent<ButtonState>();
		button.m_texture1 = Blank(name + "1");
		button.m_texture2 = Blank(name + "2");
		return button;
	}

	static void RatingButton(string name, GameObject screen, float x){
		// Rating buttons sit in a row at y -3.5, in front of the rating background.
		GameObject go = Box(name, screen, x, -3.5f, -5.5f, 1.6f, 0.8f, null);
		go.tag = "Button";
		RatingButtonState button = go.AddComponent<RatingButtonState>();
		button.m_texture1 = Blank(name + "1");
		button.m_texture2 = Blank(name + "2");
	}

	static TextMesh Text(string name, GameObject parent, float x, float y, float z){
		return Make(name, parent, x, y, z).AddComponent<TextMesh>();
	}

	static TGFancyLabel Label(string name, GameObject parent, float x, float y, float z){
		GameObject go = Make(name, parent, x, y, z);
		TGFancyLabel label = go.AddComponent<TGFancyLabel>();
		// The front text is 0.1 nearer the camera and the shadow 0.05 right and down: ScoreLabel
		// at (-4, 4.6, -1) gets its front at (-4, 4.6, -1.1) and its shadow at (-3.95, 4.55, -1).
		label.m_frontTextMesh = Text(name + "Front", go, x, y, z - 0.1f);
		label.m_shadowTextMesh = Text(name + "Shadow", go, x + 0.05f, y - 0.05f, z);
		return label;
	}

	/// <summary>
	/// A 1 by 1 texture that carries only its name, which the show command prints.
	/// </summary>
	static Texture2D Blank(string name){
		return new Texture2D(1, 1) { name = name };
	}

	/// <summary>
	/// A clip with no sound; only its name is ever printed.
	/// </summary>
	static AudioClip Clip(string name){
		return new AudioClip { name = name };
	}
}
