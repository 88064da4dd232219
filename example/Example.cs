// The host's part, which Unity plays in the real game: builds the scenes as their Unity scenes
// hold them, runs the frames at 60 a second and passes on touches, keys and button clicks read
// from standard input, one command a line. No game logic lives here.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The static fields below are filled on the first scene build and kept for the whole run, so every
/// later scene load reuses the same prefabs and materials.
/// </summary>
public static class Example
{
	/// <summary>
	/// Rings per platform set; they stand 2 units apart along z, so a set spans RINGS * 2 = 10
	/// units, the value given to set.size.
	/// </summary>
	public const int RINGS = 5;
	/// <summary>
	/// Null until the first Build; once set, BuildAssets never runs again, so every PlatformManager
	/// and PurchaseManager gets the same arrays.
	/// </summary>
	static GameObject assets;
	/// <summary>
	/// Indexed by round kind 0 to 4, in the order BuildPlatformSet takes them.
	/// </summary>
	static GameObject[] platformSets;
	static GameObject[] characters;
	/// <summary>
	/// Four entries, and entry i carries style (PLATFORM_STYLE)i.
	/// </summary>
	static MaterialHolder[] styles;
	static GameObject coinPrefab;

	/// <summary>
	/// Reads one command per line until quit is set or input ends; any exception from a command
	/// goes to standard error and the loop goes on.
	/// </summary>
	public static void Main()
	{
		Engine.logErrors = true;
		// An unset SEED gives seed 1; a SEED that is not an integer throws here, before the loop
		// starts.
		Start( int.Parse( Environment.GetEnvironmentVariable( "SEED" ) ?? "1" ) );
		Console.WriteLine( "Commands: wait S, press, release, key Escape, pause, click Class.Method [object], show, quit" );
		string line;
		// Checking quit first means that nothing more is read after a quit command.
		while( !Engine.quit && ( line = Console.ReadLine() ) != null ) {
			try {
				Run( line.Trim() );
			}
			catch( Exception e ) {
				Console.Error.WriteLine( e );
			}
		}
	}

	/// <summary>
	/// Starts the game as the engine does: scene 0 and its first frame. The studio's server is
	/// looked for on this machine unless WWW_HOSTS says otherwise.
	/// </summary>
	public static void Start( int seed )
	{
		// Seeding before any scene is built gives the same UnityEngine.Random sequence for the
		// same SEED.
		UnityEngine.Random.InitState( seed );
		// TryAdd keeps any mapping already present for that host.
		WWW.hosts.TryAdd( "www.ralvetro.example", "http://127.0.0.1:8765" );
		// Both must be set before Load; Build's checks for scenes 0, 4 and 5 rely on the order of
		// these names.
		Engine.sceneBuilder = Build;
		Engine.sceneNames = new[] { "Game", "Stat", "Language", "More", "Purchase", "IncentiveWheel" };
		Engine.Load( 0, true );
		Engine.Frame();
	}

	public static void Run( string command )
	{
		// With a limit of 3, everything after the handler stays in words[2], so an object name may
		// hold spaces: "click Buttons.Play My Obj" gives click, Buttons.Play and "My Obj". A
		// missing argument makes words[1] throw, which Main reports.
		string[] words = command.Split( ' ', 3, StringSplitOptions.RemoveEmptyEntries );
		// A blank line splits into no words and lands on the empty case.
		switch( words.Length == 0 ? "" : words[0] ) {
			// The invariant culture makes "0.5" parse the same in every locale.
			case "wait": Wait( float.Parse( words[1], System.Globalization.CultureInfo.InvariantCulture ) ); break;
			// Wait(0) still runs one frame, so the input is handled before the next command.
			case "press": Engine.Press(); Wait( 0 ); break;
			case "release": Engine.Release(); Wait( 0 ); break;
			case "key": Engine.KeyUp( Enum.Parse<KeyCode>( words[1] ) ); Wait( 0 ); break;
			// Unlike the input commands, pause runs no frame.
			case "pause": Engine.ApplicationPause(); break;
			case "click": Click( words[1], words.Length > 2 ? words[2] : null ); break;
			case "show": Console.Write( Show() ); break;
			case "quit": Engine.quit = true; break;
			case "": break;
			default: Console.WriteLine( "unknown command: " + command ); break;
		}
	}

	/// <summary>
	/// Runs S seconds of frames, at least one.
	/// </summary>
	public static void Wait( float seconds )
	{
		// Frames are seconds * 60 rounded, at least 1: 0.5 gives 30 frames, 2 gives 120, and 0
		// gives 1. The loop stops early once a frame sets quit.
		for( int i = 0; i < Math.Max( 1, (int)Math.Round( seconds * 60 ) ) && !Engine.quit; i++ ) {
			Engine.Frame();
		}
	}

	/// <summary>
	/// A UI button's click: the public handler on an active component of the current scene. As the
	/// buttons are wired, every button of Buttons but Facebook also calls Buttons.PlaySound first.
	/// </summary>
	public static void Click( string handler, string objectName = null )
	{
		// The handler must be Class.Method; without a dot, parts[1] throws.
		string[] parts = handler.Split( '.' );
		// Looked up by full name in the game's assembly; an unknown class gives null, nothing
		// matches and the "nothing to click" line is printed.
		Type type = typeof( GameManager ).Assembly.GetType( parts[0] );
		// The first matching object in Engine.Objects() order gets the click; objectName picks one
		// when several carry the component.
		foreach( GameObject g in Engine.Objects() ) {
			Component target = type == null ? null : g.GetComponent( type );
			if( target != null && ( objectName == null || g.name == objectName ) ) {
				// Skipping PlaySound itself keeps the sound from playing twice.
				if( target is Buttons buttons && parts[1] != "PlaySound" && parts[1] != "Facebook" ) {
					buttons.PlaySound();
				}
				// Only a public method with no parameters is found; an unknown name gives null and
				// the Invoke throws, which Main reports.
				type.GetMethod( parts[1], Type.EmptyTypes ).Invoke( target, null );
				return;
			}
		}
		Console.WriteLine( "nothing to click: " + handler );
	}

	/// <summary>
	/// What the screen shows: the scene, each active Text and Image sprite, the ball and the popup.
	/// </summary>
	public static string Show()
	{
		// An object with both a Text and a sprite Image gives two lines.
		string shown = "scene " + Application.loadedLevel + " " + Application.loadedLevelName + "\n";
		foreach( GameObject g in Engine.Objects() ) {
			if( g.GetComponent<Text>() != null ) {
				shown += "  " + g.name + ": " + g.GetComponent<Text>().text + "\n";
			}
			if( g.GetComponent<Image>() != null && g.GetComponent<Image>().sprite != null ) {
				shown += "  " + g.name + " image: " + g.GetComponent<Image>().sprite.name + "\n";
			}
		}
		// Only scene 0 builds the Player, so the ball line is limited to it.
		if( Application.loadedLevel == 0 ) {
			shown += "  ball: " + Player.Instance.meshRenderer.material.name + ( Player.Instance.gameObject.activeSelf ? "" : " (destroyed)" ) + "\n";
		}
		if( Notification.Notify.isOpened ) {
			shown += "  popup: " + Notification.Notify.CURRENT_ACTION + "\n";
		}
		return shown;
	}

	/// <summary>
	/// The parent is set before SetActive, and a null parent leaves the object at the root.
	/// </summary>
	static GameObject Make( string name, Transform parent = null, bool active = true, int layer = 0 )
	{
		GameObject g = new GameObject( name ) { layer = layer };
		if( parent != null ) {
			g.transform.parent = parent;
		}
		g.SetActive( active );
		return g;
	}

	static T Add<T>( string name, Transform parent = null, bool active = true ) where T : Component, new()
	{
		return Make( name, parent, active ).AddComponent<T>();
	}

	static Text Label( string name, Transform parent, string text = "", bool active = true )
	{
		Text label = Add<Text>( name, parent, active );
		label.text = text;
		return label;
	}

	static SphereCollider Sphere( GameObject g, float radius )
	{
		SphereCollider sphere = g.AddComponent<SphereCollider>();
		sphere.radius = radius;
		return sphere;
	}

	/// <summary>
	/// Slot s sits at s * 30 degrees around the z axis from the bottom: slot 0 is (0, -r), slot 3
	/// is (r, 0), slot 6 is (0, r), and 12 slots close the circle.
	/// </summary>
	static Vector3 Around( int slot, float radius )
	{
		double angle = slot * Math.PI / 6;
		return new Vector3( (float)Math.Sin( angle ) * radius, -(float)Math.Cos( angle ) * radius, 0 );
	}

	/// <summary>
	/// Every scene gets a canvas with Buttons, a title from sceneNames, and a Notification whose
	/// object also holds the SoundManager; scenes 0, 4 and 5 then add their own parts.
	/// </summary>
	static void Build( int scene )
	{
		if( assets == null ) {
			BuildAssets();
		}
		Canvas canvas = Add<Canvas>( "Canvas" );
		canvas.gameObject.AddComponent<Buttons>();
		Label( "Title", canvas.transform, Engine.sceneNames[scene] );
		Notification popup = Add<Notification>( "Notification" );
		// The popup canvas starts inactive, and every popup part is built under it.
		popup.canvas = Make( "PopUpCanvas", popup.transform, false );
		popup.NotificationPanel = Add<Image>( "Panel", popup.canvas.transform );
		popup.UIParentPopUp = Make( "PopUp", popup.canvas.transform );
		Transform box = popup.UIParentPopUp.transform;
		popup.UIPopUpTitle = Label( "PopUpTitle", box );
		popup.UIPopUpDescription = Label( "PopUpText", box );
		popup.UIRateImage = Make( "RateImage", box, false );
		popup.UISuccessImage = Make( "SuccessImage", box, false );
		popup.UIErrorImage = Make( "ErrorImage", box, false );
		popup.UIPAUSEImage = Make( "PauseImage", box, false );
		// The revival countdown lives inside the popup box, inactive until needed.
		Revival revival = Add<Revival>( "RevivalImage", box, false );
		revival.full = Add<Image>( "Countdown", revival.transform );
		popup.UIRevivalImage = revival.gameObject;
		// Yes, No and Ok in this order; the buttons array on the next line keeps the same order,
		// so index i names the same button in both.
		popup.buttonTexts = new[] { Label( "YesButton", box ), Label( "NoButton", box ), Label( "OkButton", box ) };
		popup.buttons = new[] { popup.buttonTexts[0].gameObject, popup.buttonTexts[1].gameObject, popup.buttonTexts[2].gameObject };
		popup.UIParentProgressBar = Make( "ProgressBar", popup.canvas.transform, false );
		popup.UIProgressBarLoading = Make( "Loading", popup.UIParentProgressBar.transform );
		popup.UIProgressBarPanel = Add<Image>( "BarPanel", popup.UIParentProgressBar.transform );

		SoundManager sound = popup.gameObject.AddComponent<SoundManager>();
		sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
		// Each clip is an empty AudioClip with only a name.
		sound.button = new AudioClip { name = "button" };
		sound.fall = new AudioClip { name = "fall" };
		sound.ruby = new AudioClip { name = "ruby" };
		sound.destroy = new AudioClip { name = "destroy" };
		sound.celebrate = new AudioClip { name = "celebrate" };
		sound.notEnoughRuby = new AudioClip { name = "notEnoughRuby" };
		sound.soundOnSprite = new Sprite { name = "SoundOn" };
		sound.soundOffSprite = new Sprite { name = "SoundOff" };
		if( scene == 0 ) {
			BuildGame( canvas );
		}
		// Purchase scene: the tags let other code find these objects by tag rather than by
		// reference.
		if( scene == 4 ) {
			Make( "Items", canvas.transform ).tag = "UICharacterItemHolder";
			Label( "Balance", canvas.transform ).tag = "Balance";
			GameObject currency = Make( "CurrencyInfo", canvas.transform );
			currency.tag = "CurrencyInfo";
			Make( "Holder", currency.transform ).AddComponent<Animator>();
			Label( "RemoveAd", canvas.transform, "Remove ads" );
		}
		// IncentiveWheel scene: its Facebook options holder starts inactive.
		if( scene == 5 ) {
			canvas.gameObject.AddComponent<IncentiveService>().fbOption = Make( "FacebookOptions", canvas.transform, false );
		}
	}

	/// <summary>
	/// Prefabs and materials: assets, kept under an inactive holder for the whole run.
	/// </summary>
	static void BuildAssets()
	{
		// Inactive and kept across loads, so the prefabs under it stay out of the live scene and
		// the arrays that point at them stay valid.
		assets = Make( "Assets", null, false );
		UnityEngine.Object.DontDestroyOnLoad( assets );
		styles = new MaterialHolder[4];
		for( int i = 0; i < styles.Length; i++ ) {
			// Light i and Dark i go to material1 and material2, with background sprite i.
			styles[i] = new MaterialHolder { material1 = new Material( "Light" + i ), material2 = new Material( "Dark" + i ), bg = new Sprite { name = "Background" + i }, Style = (PlatformManager.PLATFORM_STYLE)i };
		}
		platformSets = new GameObject[5];
		for( int kind = 0; kind < platformSets.Length; kind++ ) {
			platformSets[kind] = BuildPlatformSet( kind );
		}
		// PurchaseManager receives this array as itemPrefabs, and IStore.IsPurchased counts
		// itemPrefabs[0] as owned, so Red is owned from the first start.
		string[] names = { "Red", "Blue", "Green", "Gold" };
		characters = new GameObject[names.Length];
		for( int i = 0; i < names.Length; i++ ) {
			PlayerInfo info = Add<PlayerInfo>( names[i], assets.transform );
			info.bg = Add<Image>( "Background", info.transform );
			info.characterImage = Add<Image>( "Character", info.transform );
			info.characterImage.sprite = new Sprite { name = names[i] };
			// The price text matches IStore.CHARACTER_PRICE.
			info.price = Label( "Price", info.transform, "100 rubies" ).gameObject;
			info.locker = Make( "Locker", info.transform );
			info.bodyMaterial = new Material( names[i] );
			characters[i] = info.gameObject;
		}
		coinPrefab = Add<Image>( "Coin", assets.transform ).gameObject;
	}

	/// <summary>
	/// Round kinds: 0 plain, 1 circle, 2 piller, 3 rocket, 4 cross. Each ring holds 12 meshes and
	/// 12 coins around the tunnel; the piller and cross rounds leave gaps, with a hole collider on
	/// layer 9 under each; circle obstacles and rockets stand on layer 12 in the path.
	/// </summary>
	static GameObject BuildPlatformSet( int kind )
	{
		PlatformObstacleSet set = Add<PlatformObstacleSet>( "Set" + kind, assets.transform );
		set.size = RINGS * 2;
		set.platforms = new Platform[RINGS];
		for( int r = 0; r < RINGS; r++ ) {
			Platform ring = Add<Platform>( "Ring" + r, set.transform );
			ring.transform.localPosition = new Vector3( 0, 0, r * 2 );
			ring.meshes = new GameObject[12];
			ring.coins = new GameObject[12];
			for( int i = 0; i < 12; i++ ) {
				// Piller (kind 2) opens slots 0, 3, 6 and 9 on the odd rings 1 and 3; cross (kind
				// 4) opens every slot but 0 and 6 on ring 2, leaving only bottom and top.
				bool isGap = ( kind == 2 && r % 2 == 1 && i % 3 == 0 ) || ( kind == 4 && r == 2 && i % 6 != 0 );
				// A gap still gets an inactive mesh on layer 8, so meshes always has 12 entries
				// for Platform.ChangeMaterial and UpdatePlatform.
				ring.meshes[i] = Make( "Mesh" + i, ring.transform, !isGap, 8 );
				ring.meshes[i].transform.localPosition = Around( i, 2.5f );
				ring.meshes[i].AddComponent<MeshRenderer>();
				Sphere( ring.meshes[i], 1 );
				if( isGap ) {
					// The hole sits where the missing mesh would be, on layer 9, the layer in the
					// player's platformLayerMask.
					Sphere( Make( "Hole" + i, ring.transform, true, 9 ), 1 ).transform.localPosition = Around( i, 2.5f );
				}
				// Coins on layer 11 sit at radius 1.5, inside the meshes at 2.5.
				ring.coins[i] = Make( "Coin" + i, ring.transform, true, 11 );
				ring.coins[i].transform.localPosition = Around( i, 1.5f );
				ring.coins[i].AddComponent<CoinMesh>();
				Sphere( ring.coins[i], 0.3f );
			}
			set.platforms[r] = ring;
		}
		// The circle stands at z 4, ring 2, with parts on slots 3 to 11; slots 0 to 2 stay open to
		// pass through.
		if( kind == 1 ) {
			CircleObstacle circle = Add<CircleObstacle>( "Circle", set.transform );
			circle.transform.localPosition = new Vector3( 0, 0, 4 );
			circle.anim = circle.gameObject.AddComponent<Animator>();
			for( int i = 3; i < 12; i++ ) {
				Sphere( Make( "Part" + i, circle.transform, true, 12 ), 0.6f ).transform.localPosition = Around( i, 1.5f );
			}
		}
		// The rocket is turned half a turn about y and stands on layer 12, like the circle parts.
		if( kind == 3 ) {
			RocketObstacle rocket = Add<RocketObstacle>( "Rocket", set.transform );
			rocket.gameObject.layer = 12;
			rocket.transform.localRotation = Quaternion.Euler( new Vector3( 0, 180, 0 ) );
			rocket.meshRenderer = rocket.gameObject.AddComponent<MeshRenderer>();
			rocket.meshRenderer.material = new Material( "Rocket" );
			TrailRenderer trail = Add<TrailRenderer>( "Trail", rocket.transform );
			trail.sharedMaterial = new Material( "Trail" );
			rocket.trailRenderers = new[] { trail };
			Sphere( rocket.gameObject, 0.5f );
		}
		return set.gameObject;
	}

	static void BuildGame( Canvas canvas )
	{
		// Kept objects come with the scene each time it loads; the copies remove themselves.
		Player player = Add<Player>( "Player" );
		player.rb = player.gameObject.AddComponent<Rigidbody>();
		player.rotationSpeed = 120;
		player.renderQueue = 3000;
		// 1 << 9 selects layer 9, the hole colliders.
		player.platformLayerMask = 1 << 9;
		// 1 << 12 selects layer 12, the circle parts and the rocket.
		player.circleObstacleBodyLayerMask = 1 << 12;
		player.gamePlayRotationAngle = new Vector3( 1, 1, 0 );
		player.mesh = Make( "Ball", player.transform );
		// y -1.5 is Around(0, 1.5), the bottom coin slot, so the ball starts on the coin line.
		player.mesh.transform.localPosition = new Vector3( 0, -1.5f, 0 );
		Sphere( player.mesh, 0.5f );
		player.meshRenderer = player.mesh.AddComponent<MeshRenderer>();
		player.meshRenderer.material = new Material( "Default" );
		player.trailRenderer = Add<TrailRenderer>( "Trail", player.mesh.transform );

		PlatformManager platforms = Add<PlatformManager>( "PlatformManager" );
		// The same arrays from BuildAssets go to every PlatformManager built.
		platforms.platformSetPrefabs = platformSets;
		platforms.materials = styles;
		// Platform.UpdatePlatform enables a ring's colliders only while Player.IsPlayerNear holds
		// for this range, -5 to 40.
		platforms.minRangeToActiveColliders = -5;
		platforms.maxRangeToActiveColliders = 40;
		platforms.minDistanceToSpawn = 80;

		PurchaseManager purchase = Add<PurchaseManager>( "PurchaseManager" );
		purchase.itemPrefabs = characters;
		purchase.selectedSprite = new Sprite { name = "Selected" };
		purchase.deselectedSprite = new Sprite { name = "Deselected" };

		GameObject main = Make( "Main" );
		CameraService cameraService = main.AddComponent<CameraService>();
		Camera camera = Add<Camera>( "Camera", main.transform );
		camera.tag = "MainCamera";
		cameraService.mainCamTransform = camera.transform;
		cameraService.initialPosition = new Vector3( 0, 0.5f, -6 );
		cameraService.moveDownPosition = new Vector3( 0, -0.5f, -6 );
		cameraService.bg = Add<SpriteRenderer>( "Background", main.transform );
		cameraService.flashPanel = Add<Image>( "Flash", main.transform );
		cameraService.redFlashPanel = Add<Image>( "RedFlash", main.transform );
		ParticleSystem particle = Add<ParticleSystem>( "DestroyParticle", main.transform );
		particle.gameObject.AddComponent<ParticleSystemRenderer>();
		player.destroyParticleSystem = particle;
		player.destroyParticleTransform = particle.transform;

		Navigation navigation = main.AddComponent<Navigation>();
		navigation.canvasParent = Make( "LoadingCanvas", main.transform, false );
		navigation.loadingPanel = Add<Image>( "LoadingPanel", navigation.canvasParent.transform );
		// The loading panel starts fully transparent.
		navigation.loadingPanel.color = Colors.Alpha( Color.white, 0 );

		main.AddComponent<Stat>();
		main.AddComponent<AdScheme>();

		// The scene's own objects.
		GameObject manager = Make( "GameManager" );
		manager.AddComponent<GameManager>();
		// The Difficulty is created on the same object and handed to GamePlay.
		manager.AddComponent<GamePlay>().difficulty = manager.AddComponent<Difficulty>();
		ScoreManager score = manager.AddComponent<ScoreManager>();
		Make( "MoreGames" ).AddComponent<MoreGamesService>();

		ContextMenu menu = canvas.gameObject.AddComponent<ContextMenu>();
		menu.canvas = canvas;
		menu.menuHolder = Make( "MenuHolder", canvas.transform );
		menu.menu = Make( "Menu", menu.menuHolder.transform );
		menu.playButtonImage = Add<Image>( "PlayButton", menu.menu.transform );
		menu.UILogo = Add<Image>( "Logo", menu.menu.transform );
		menu.UISound = Add<Image>( "Sound", menu.menu.transform );
		menu.UIRubyBalance = Label( "Rubies", menu.menu.transform );
		menu.gameOverScore = Make( "LastGame", menu.menu.transform );
		// The last and best score labels sit under LastGame, so they show and hide with it.
		score.UILastScore = Label( "LastScore", menu.gameOverScore.transform );
		score.UIBestScore = Label( "BestScore", menu.gameOverScore.transform );
		menu.menuPanel = Add<Image>( "MenuPanel", canvas.transform );
		// The gameplay UI, with the score label, starts inactive.
		menu.gamePlay = Make( "GamePlayUI", canvas.transform, false );
		score.UIScore = Label( "Score", menu.gamePlay.transform, "0" );
		menu.UITutorial = Add<Image>( "Tutorial", menu.gamePlay.transform );
		menu.UIBestScoreCelebrationParent = Make( "BestScoreCelebration", canvas.transform, false );
		menu.UIBestScoreBanner = Label( "NewBestScore", menu.UIBestScoreCelebrationParent.transform, "New best score!" ).gameObject;
		menu.UIBestScoreParticle = Add<ParticleSystem>( "Confetti", menu.UIBestScoreCelebrationParent.transform );

		CoinEffects coins = Add<CoinEffects>( "CoinEffects", canvas.transform );
		coins.coinPrefab = coinPrefab;
		coins.moveDuration = 0.5f;
		coins.targetCoinPosition = new Vector3( 0, 300, 0 );

		// Scene 0 gets its own inactive Facebook options, wired like scene 5's.
		GameObject facebook = Make( "FacebookOptions", canvas.transform, false );
		Label( "Like", facebook.transform, "Like" );
		Label( "Invite", facebook.transform, "Invite" );
		Label( "ShareOnFacebook", facebook.transform, "Share" );
		canvas.gameObject.AddComponent<IncentiveService>().fbOption = facebook;
	}
}
