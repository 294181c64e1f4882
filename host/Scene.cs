// The one game scene, built in code as the Unity editor would have saved it: objects, the game's own
// components with their inspector values, the prefabs that Resources.Load and Instantiate need, and
// the physics layer settings. Art is blank: sprites, clips and materials are empty placeholders.
using System.Collections.Generic;
using UnityEngine;

public class Scene
{
	/// <summary>
	/// Layer numbers shared by Layers, the prefabs and the world objects. Commands masks its click
	/// raycast with UILayer.
	/// </summary>
	public const int UILayer = 5, TerrainLayer = 8, CeilingLayer = 9, NoWoolLayer = 10, FleeceLayer = 11, SteelLayer = 12;
	public const int EnemyLayer = 13, PlayerTriggerLayer = 14, ShotLayer = 15, TerrainTriggerLayer = 16, HazardLayer = 18, PlayerShotLayer = 19;
	/// <summary>
	/// Half the UI screen, which is 1280 by 720 units. The UI camera's orthographic size, the play
	/// area's collider, the grey block and Commands.OnScreen all rest on these two values.
	/// </summary>
	public const float ScreenHalfWidth = 640f, ScreenHalfHeight = 360f;
	/// <summary>
	/// Local spot far above the screen that panels slide from and to. 2000 is well past the 360
	/// half height.
	/// </summary>
	static readonly Vector3 Hidden = new Vector3(0f, 2000f, 0f);
	/// <summary>
	/// The five lab pages. Page uses this list so that each page hides when any other one opens.
	/// </summary>
	static readonly GUIEvent[] Pages = { GUIEvent.Menu_Blurg_Upgrade_Page, GUIEvent.Menu_Abilty_Page, GUIEvent.Menu_IAP_Page, GUIEvent.Menu_Settings, GUIEvent.Menu_Challenges_Page };

	/// <summary>
	/// Store product identifiers. Pack posts one with IAP_Purchase, and IAPManager gets one list of
	/// price labels for each identifier.
	/// </summary>
	public const string Snack = "com.velnono.breakoutblurg.snack", Picnic = "com.velnono.breakoutblurg.picnic";
	public const string Buffet = "com.velnono.breakoutblurg.buffet", Feast = "com.velnono.breakoutblurg.feast";

	/// <summary>
	/// Set while Make runs and read afterwards by Commands. uiRoot and playArea serve the UI tests
	/// and touches; healthBar and the two music sources serve show.
	/// </summary>
	public Transform uiRoot;
	public GameObject playArea;
	public Transform blurg;
	public Transform healthBar;
	public Camera mainCamera;
	public AudioSource labMusic, roundMusic;
	/// <summary>
	/// Top-level objects in creation order. Build activates them in this order: GameSettings,
	/// Managers, World, UI Root.
	/// </summary>
	public readonly List<GameObject> roots = new List<GameObject>();

	public static Scene Build()
	{
		// Everything is built under inactive roots and switched on only at the end. By Unity's
		// rules, no component's Awake or OnEnable can run before every reference it needs has been
		// wired.
		Scene scene = new Scene();
		scene.Make();
		foreach (GameObject root in scene.roots) root.SetActive(true);
		return scene;
	}

	#region Helpers

	GameObject Root(string name, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject g = new GameObject(name);
		// Starts inactive and is recorded in roots, so every child made under it stays dormant
		// until Build activates it.
		g.SetActive(false);
		g.transform.localPosition = new Vector3(x, y, z);
		roots.Add(g);
		return g;
	}

	/// <summary>
	/// Copies the parent's layer, so everything made under the UI root after its layer is set lands
	/// on UILayer. Callers that need another layer set it afterwards.
	/// </summary>
	static GameObject Obj(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		g.layer = parent.gameObject.layer;
		return g;
	}

	/// <summary>
	/// Templates stay inactive while their children and components are added.
	/// </summary>
	static GameObject Prefab(string name)
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		return g;
	}

	static void Register(string path, GameObject prefab)
	{
		// Hands the template to EngineHost under its Resources path, then turns it active. The
		// paths must match those used by Resources.Load in Make and by the EnemyManager path
		// fields.
		EngineHost.RegisterPrefab(path, prefab);
		prefab.SetActive(true);
	}

	static UILabel Label(Transform parent, string name, float x, float y, string text)
	{
		UILabel label = Obj(name, parent, x, y).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static UISprite Sprite(Transform parent, string name, float x, float y, string sprite)
	{
		UISprite s = Obj(name, parent, x, y).AddComponent<UISprite>();
		s.spriteName = sprite;
		return s;
	}

	/// <summary>
	/// Every button is a 120 by 40 box on UILayer with a UIButton. That enabled collider is what
	/// Commands' click and show look for.
	/// </summary>
	static GameObject Button(Transform parent, string name, float x, float y)
	{
		GameObject g = Obj(name, parent, x, y);
		g.layer = UILayer;
		g.AddComponent<BoxCollider>().size = new Vector3(120f, 40f, 1f);
		g.AddComponent<UIButton>();
		return g;
	}

	/// <summary>
	/// A button may carry several OnClickActions, one for each event it posts. sendBool defaults to
	/// true here and to false in ClickInt.
	/// </summary>
	static OnClickAction Click(GameObject button, GUIEvent guiEvent, bool sendBool = true)
	{
		OnClickAction action = button.AddComponent<OnClickAction>();
		action.broadcastEvent = guiEvent;
		action.sendBoolData = sendBool;
		return action;
	}

	/// <summary>
	/// Posts the event with intData. The page selectors pass their index this way, and the close
	/// buttons pass 0.
	/// </summary>
	static OnClickAction ClickInt(GameObject button, GUIEvent guiEvent, int value, bool sendBool = false)
	{
		OnClickAction action = Click(button, guiEvent, sendBool);
		action.sendIntData = true;
		action.intData = value;
		return action;
	}

	/// <summary>
	/// Posts the event with a string, such as a product identifier or an empty string.
	/// </summary>
	static OnClickAction ClickString(GameObject button, GUIEvent guiEvent, string value)
	{
		OnClickAction action = Click(button, guiEvent, false);
		action.sendStringData = true;
		action.stringData = value;
		return action;
	}

	/// <summary>A power-up button: posts the ability as set (context 23), as a hazmat kill does.</summary>
	static void Grant(GameObject button, int ability)
	{
		// The action posts EventList.ABILITY_STARTED with the ability number as its int data and
		// no bool.
		OnClickIntAction action = button.AddComponent<OnClickIntAction>();
		action.broadcastEvent = EventList.ABILITY_STARTED;
		action.sendBoolData = false;
		action.sendIntData = true;
		action.intData = ability;
	}

	/// <summary>A lab page: shown by its event, hidden back in the lab, at breakout or when another page opens.</summary>
	GameObject Page(string name, GUIEvent show)
	{
		// Example: the settings page shows on Menu_Settings and hides on the four other pages, on
		// Lab and on Blurg_Breakout. List.Remove drops the one copy of show; a show event that is
		// not in Pages would leave all five pages as hide events.
		List<GUIEvent> hide = new List<GUIEvent>(Pages);
		hide.Remove(show);
		hide.Add(GUIEvent.Lab);
		hide.Add(GUIEvent.Blurg_Breakout);
		return PopupPanel(uiRoot, name, 0f, 0f, new GUIEvent[] { show }, hide.ToArray());
	}

	/// <summary>A panel that a Popup slides between its place and a spot off screen.</summary>
	static GameObject PopupPanel(Transform parent, string name, float x, float y, GUIEvent[] show, GUIEvent[] hide, bool startHidden = true)
	{
		// Only the hidden end of the tween is set here. With startHidden, Hidden goes into from;
		// otherwise it goes into to, and the other end is left as the tween has it. The tween
		// starts disabled, and Popup is given the show and hide events.
		GameObject panel = Obj(name, parent, x, y);
		TweenPosition tween = panel.AddComponent<TweenPosition>();
		tween.duration = 0.25f;
		tween.enabled = false;
		if (startHidden) tween.from = Hidden; else tween.to = Hidden;
		Popup popup = panel.AddComponent<Popup>();
		popup.startHidden = startHidden;
		popup.showEvents = show;
		popup.hideEvents = hide;
		return panel;
	}

	static TweenPosition SlideIn(GameObject panel, Vector3 shown)
	{
		// Unlike PopupPanel, this sets both ends and moves the panel to Hidden at once. The panel
		// starts off screen until its owner enables the tween.
		TweenPosition tween = panel.AddComponent<TweenPosition>();
		tween.duration = 0.25f;
		tween.from = Hidden;
		tween.to = shown;
		tween.enabled = false;
		panel.transform.localPosition = Hidden;
		return tween;
	}

	static TweenScale ScaleTween(GameObject g, Vector3 from, Vector3 to)
	{
		// Starts disabled, to be run by its owner. The heart's tweens are built with both ends at
		// the object's current scale.
		TweenScale tween = g.AddComponent<TweenScale>();
		tween.duration = 0.25f;
		tween.from = from;
		tween.to = to;
		tween.enabled = false;
		return tween;
	}

	static AudioClip Clip(string name)
	{
		// Empty clip that carries only a name; that name is what show prints under sounds.
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	static Animator AnimatedChild(Transform parent, string name)
	{
		// Child that carries a SpriteRenderer and an Animator; enemies, the dog pile and the fire
		// flame use it.
		GameObject g = Obj(name, parent);
		g.AddComponent<SpriteRenderer>();
		return g.AddComponent<Animator>();
	}

	static FireController Fire(Transform parent)
	{
		// Fire child with a FireController, an animated Flame and Smoke particles. Callers decide
		// whether it starts active.
		GameObject g = Obj("Fire", parent);
		FireController fire = g.AddComponent<FireController>();
		AnimatedChild(g.transform, "Flame");
		Obj("Smoke", g.transform).AddComponent<ParticleSystem>();
		return fire;
	}

	static void Body(GameObject g, float width, float height, bool gravity = true)
	{
		// Freezing Z position and rotation keeps the body moving in the XY plane and upright. The
		// box is 10 units deep, like the other world colliders.
		Rigidbody body = g.AddComponent<Rigidbody>();
		body.useGravity = gravity;
		body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		g.AddComponent<BoxCollider>().size = new Vector3(width, height, 10f);
	}

	static SphereCollider Sphere(GameObject g, float radius, bool trigger)
	{
		SphereCollider sphere = g.AddComponent<SphereCollider>();
		sphere.radius = radius;
		sphere.isTrigger = trigger;
		return sphere;
	}

	static void Ignore(int layer, params int[] others)
	{
		// Passing the layer itself among the others stops objects on that layer from colliding
		// with each other.
		foreach (int other in others) Physics.IgnoreLayerCollision(layer, other);
	}

	#endregion

	void Make()
	{
		// Layers and prefabs come first, because the Resources.Load calls below need the prefabs
		// already registered.
		Layers();
		Prefabs();

		// Managers, created first so they start first.
		Root("GameSettings").AddComponent<GameSettings>();
		// Managers are made in this order under one root, so they are enabled in this order when
		// Build activates it. Several take references to managers made just before them.
		Transform managers = Root("Managers").transform;
		PlayerProfile profile = Obj("PlayerProfile", managers).AddComponent<PlayerProfile>();
		StatisticsManager statistics = Obj("StatisticsManager", managers).AddComponent<StatisticsManager>();
		SoundManager sound = MakeSound(managers);
		GUIInfoManager info = MakeUpgrades(managers);
		ChallengeManager challenges = Obj("ChallengeManager", managers).AddComponent<ChallengeManager>();
		RoundManager round = Obj("RoundManager", managers).AddComponent<RoundManager>();
		EnemyManager enemies = MakeEnemyManager(managers, sound);
		ProjectileManager projectiles = Obj("ProjectileManager", managers).AddComponent<ProjectileManager>();
		projectiles.soundManager = sound;
		// These loads find the Shots templates registered in Prefabs; a path typo would leave the
		// field null.
		projectiles.bulletPrefab = (GameObject)Resources.Load("Shots/Bullet");
		projectiles.fbiShotPrefab = (GameObject)Resources.Load("Shots/FBIShot");
		projectiles.fireballPrefab = (GameObject)Resources.Load("Shots/Fireball");
		enemies.projectileManager = projectiles;
		HitSplashManager hits = Obj("HitSplashManager", managers).AddComponent<HitSplashManager>();
		hits.hitPrefabs = new GameObject[] { (GameObject)Resources.Load("Effects/Hit") };
		Obj("BulletTime", managers).AddComponent<BulletTime>().barrierDuration = 1.5f;
		Obj("PossessionManager", managers).AddComponent<PossessionManager>();
		ScreenshotManager screenshots = Obj("ScreenshotManager", managers).AddComponent<ScreenshotManager>();
		ReminderManager reminders = Obj("ReminderManager", managers).AddComponent<ReminderManager>();
		FoodDoublerManager doubler = Obj("FoodDoublerManager", managers).AddComponent<FoodDoublerManager>();
		AdManager ads = Obj("AdManager", managers).AddComponent<AdManager>();
		ads.unityAdsAndroidId = "ads-app-id";
		ads.androidChartboostId = "chartboost-app-id";
		ads.androidChartboostSignature = "chartboost-signature";
		ads.androidAdMobId = "admob-unit-id";
		IAPManager iap = Obj("IAPManager", managers).AddComponent<IAPManager>();
		iap.statisticsManager = statistics;
		Obj("UnityAnalyticsManager", managers).AddComponent<UnityAnalyticsManager>();
		HintManager hints = Obj("HintManager", managers).AddComponent<HintManager>();
		hints.guiInfoManager = info;
		MatterSmash matter = Obj("MatterSmash", managers).AddComponent<MatterSmash>();
		matter.foodTypes = new string[] { "Food/Cupcake", "Food/Donut" };
		ClearPrefs clearPrefs = Obj("ClearPrefs", managers).AddComponent<ClearPrefs>();

		// The world: camera, terrain, the creature and the lab.
		Transform world = Root("World").transform;
		// Main camera at z -10, looking at the XY world, with orthographic size 20. The chase
		// component on it is what the enemy manager and terrain follow.
		GameObject cameraObject = Obj("MainCamera", world, 20f, 8.2f, -10f);
		cameraObject.tag = "MainCamera";
		mainCamera = cameraObject.AddComponent<Camera>();
		mainCamera.orthographicSize = 20f;
		DimeCameraChase chase = cameraObject.AddComponent<DimeCameraChase>();
		cameraObject.AddComponent<ResetChaseCamera>();
		// Second camera kept inactive and handed to ScreenshotManager below.
		GameObject capture = Obj("CaptureCamera", world, 0f, 8.2f, -10f);
		Camera captureCamera = capture.AddComponent<Camera>();
		captureCamera.orthographicSize = 20f;
		capture.SetActive(false);
		enemies.cameraChase = chase;

		MakeTerrain(world, chase);
		// The creature has to exist before the wiring below, which hands blurg to several
		// managers.
		PlayerControl player = MakeBlurg(world, sound, projectiles);
		blurg = player.transform;
		// The dog pile sits left of and below the creature's start. RoundManager gets its animated
		// child and its container.
		GameObject dogPile = Obj("DogPile", world, -4f, -5f);
		round.dogPile = AnimatedChild(dogPile.transform, "Dogs");
		round.dogPileContainer = dogPile.transform;
		round.blurg = blurg;
		round.bestDistance = Obj("BestDistanceMarker", world, 0f, -4f).transform;
		GameObject bell = Obj("AlarmBell", world, 5f, 15f);
		bell.AddComponent<Animator>();
		Obj("Sparks", bell.transform).AddComponent<ParticleSystem>();
		bell.AddComponent<AlarmBell>();
		// TextMesh text in the world. Show prints it as lab wall text whenever the main camera has
		// it in view.
		reminders.incidentText = Obj("IncidentCounter", world, 45f, 20f).AddComponent<TextMesh>();
		MakeLabScientist(world, "LabScientist1", 4f, sound);
		MakeLabScientist(world, "LabScientist2", 7f, sound);

		statistics.blurg = blurg;
		enemies.blurg = blurg;
		challenges.blurg = blurg;
		challenges.enemyManager = enemies;
		challenges.infoManager = info;
		matter.blurg = blurg;
		screenshots.blurg = blurg;
		screenshots.captureCamera = captureCamera;

		// The UI is built last, because it needs the player, the chase camera and the managers
		// made above.
		MakeUI(player, chase, challenges, doubler, screenshots, iap, hints, info, matter, clearPrefs);
	}

	void Layers()
	{
		// The UI layer ignores all 32 layers, itself included, so UI colliders never take part in
		// collisions. Raycasts such as Commands' click test still reach them.
		for (int i = 0; i < 32; i++) Physics.IgnoreLayerCollision(UILayer, i);
		// Player triggers skip terrain, the ceiling, terrain triggers, both shot layers and each
		// other. Enemies and hazards are not on this list.
		Ignore(PlayerTriggerLayer, TerrainLayer, CeilingLayer, TerrainTriggerLayer, ShotLayer, PlayerShotLayer, PlayerTriggerLayer);
		// Hazards ignore enemies, terrain, shots of both kinds and other hazards.
		Ignore(HazardLayer, EnemyLayer, TerrainLayer, TerrainTriggerLayer, ShotLayer, PlayerShotLayer, HazardLayer);
		// Enemies pass through terrain triggers and enemy shots but still meet terrain and player
		// shots.
		Ignore(EnemyLayer, TerrainTriggerLayer, ShotLayer);
		// Enemy shots fly through terrain, terrain triggers and all shots.
		Ignore(ShotLayer, TerrainLayer, TerrainTriggerLayer, ShotLayer, PlayerShotLayer);
		// Fireballs pass the creature's own layers (no wool, fleece and steel), terrain, terrain
		// triggers and each other. Hazards also ignore them, so enemies remain among what they
		// hit.
		Ignore(PlayerShotLayer, NoWoolLayer, FleeceLayer, SteelLayer, TerrainLayer, TerrainTriggerLayer, PlayerShotLayer);
	}

	#region Prefabs

	void Prefabs()
	{
		// Each template is registered under the path that EnemyManager, ProjectileManager,
		// HitSplashManager or MatterSmash loads it by.
		Register("Enemies/PlebScientist", Staff<PlebScientist>("PlebScientist"));
		Register("Enemies/JetpackScientist", Staff<JetpackScientist>("JetpackScientist", true));
		Register("Enemies/RocketDude", Soldier("RocketDude", false, Projectile.Type.Bullet));
		Register("Enemies/JetpackRocketDude", Soldier("JetpackRocketDude", true, Projectile.Type.FBIShot));
		Register("Enemies/FlameHazmat", Hazmat("FlameHazmat", ChangeBlurgAbility.FIRE_ABILITY));
		Register("Enemies/RockHazmat", Hazmat("RockHazmat", ChangeBlurgAbility.ROCK_SMASH));
		Register("Enemies/IceHazmat", Hazmat("IceHazmat", ChangeBlurgAbility.ICE_BLOCK_ABILITY));
		Register("Enemies/MuscleMat", MuscleMat());
		Register("Hazards/Barrier", Crate("Barrier", EnemyManager.EnemyType.Barrier, 2f, 10f));
		Register("Hazards/FloatingMine", Crate("FloatingMine", EnemyManager.EnemyType.FloatingMine, 3f, 3f));
		Register("Food/Cupcake", Food("Cupcake", true));
		Register("Food/Donut", Food("Donut", false));
		Register("ParallaxPiece", Prefab("ParallaxPiece").AddComponent<ParallaxTerrainPiece>().gameObject);

		// Hit splash template: a Splash child with an Animator plays "Clip-Hit" for 0.4 seconds.
		// Its references point into the template itself, so copies made from it carry their own.
		GameObject hit = Prefab("Hit");
		Hit hitScript = hit.AddComponent<Hit>();
		hitScript.animation = "Clip-Hit";
		hitScript.length = 0.4f;
		hitScript.transformRef = hit.transform;
		hitScript.objectRef = Obj("Splash", hit.transform).gameObject;
		hitScript.animatorRef = hitScript.objectRef.AddComponent<Animator>();
		Register("Effects/Hit", hit);

		Register("Shots/Bullet", Shot("Bullet", Projectile.Type.Bullet));
		Register("Shots/FBIShot", Shot("FBIShot", Projectile.Type.FBIShot));
		// Player fireball: a trigger sphere of radius 1 on PlayerShotLayer with gravity off.
		GameObject fireball = Prefab("Fireball");
		fireball.layer = PlayerShotLayer;
		fireball.AddComponent<Rigidbody>().useGravity = false;
		Sphere(fireball, 1f, true);
		fireball.AddComponent<Fireball>();
		Register("Shots/Fireball", fireball);
	}

	static GameObject Shot(string name, Projectile.Type type)
	{
		// Enemy shots are trigger spheres of radius 0.5 on ShotLayer. The layer table keeps them
		// clear of terrain and of the player triggers.
		GameObject shot = Prefab(name);
		shot.layer = ShotLayer;
		Sphere(shot, 0.5f, true);
		shot.AddComponent<Projectile>().type = type;
		return shot;
	}

	static T Enemy<T>(GameObject g, bool flying) where T : AIBehaviour
	{
		// Every enemy is a 1.5 by 3 body on EnemyLayer, and flying enemies get no gravity. The
		// Sprite child carries the Animator and a DeathFinishedEvent. The Ice child starts
		// inactive.
		g.layer = EnemyLayer;
		Body(g, 1.5f, 3f, !flying);
		T ai = g.AddComponent<T>();
		ai.flying = flying;
		ai.charAnimator = AnimatedChild(g.transform, "Sprite");
		ai.charAnimator.gameObject.AddComponent<DeathFinishedEvent>();
		GameObject ice = Obj("Ice", g.transform);
		ice.AddComponent<SpriteRenderer>();
		ice.SetActive(false);
		ai.iceSprite = ice;
		return ai;
	}

	static GameObject Staff<T>(string name, bool flying = false) where T : AIBehaviour
	{
		GameObject g = Prefab(name);
		T ai = Enemy<T>(g, flying);
		FireController fire = Fire(g.transform);
		// The fire starts switched off for every staff template.
		fire.gameObject.SetActive(false);
		// The casts go through object because C# does not convert a type parameter straight to a
		// class type like this. The is tests come first, so a cast is only made to the right type.
		if (ai is PlebScientist) ((PlebScientist)(object)ai).fireController = fire;
		if (ai is JetpackScientist)
		{
			JetpackScientist jetpack = (JetpackScientist)(object)ai;
			jetpack.fireController = fire;
			jetpack.burningAnimation = "Burning";
			jetpack.burningDeathAnimation = "BurningDeath";
		}
		return g;
	}

	static GameObject Hazmat(string name, int ability)
	{
		// Built as a staff template with the Hazmat behaviour. It is then given the ability it
		// hands on and an Explosion child with its Animator.
		GameObject g = Staff<Hazmat>(name);
		Hazmat hazmat = g.GetComponent<Hazmat>();
		hazmat.ability = ability;
		hazmat.explosionContainer = Obj("Explosion", g.transform).gameObject;
		hazmat.explosionAnimator = hazmat.explosionContainer.AddComponent<Animator>();
		return g;
	}

	static GameObject Soldier(string name, bool flying, Projectile.Type shot)
	{
		GameObject g = Prefab(name);
		Soldier soldier = Enemy<Soldier>(g, flying);
		// Shots start from a Muzzle 1 unit left of the soldier's centre and 0.5 up.
		soldier.shootLocation = Obj("Muzzle", g.transform, -1f, 0.5f).transform;
		soldier.projectileType = shot;
		soldier.warn = true;
		soldier.burningAnimation = "Burning";
		soldier.burningDeathAnimation = "BurningDeath";
		soldier.fireController = Fire(g.transform);
		soldier.fireController.gameObject.SetActive(false);
		return g;
	}

	static GameObject MuscleMat()
	{
		GameObject g = Prefab("MuscleMat");
		MuscleMat boss = Enemy<MuscleMat>(g, false);
		// A 10 by 6 trigger 3 units left of the boss, with a KillAll component, serves as its
		// killAll area.
		GameObject slam = Obj("KillAll", g.transform, -3f, 0f);
		BoxCollider zone = slam.AddComponent<BoxCollider>();
		zone.size = new Vector3(10f, 6f, 10f);
		zone.isTrigger = true;
		slam.AddComponent<KillAll>();
		boss.killAll = zone;
		boss.smash = Obj("Smash", g.transform).AddComponent<ParticleSystem>();
		return g;
	}

	static GameObject Crate(string name, EnemyManager.EnemyType type, float width, float height)
	{
		GameObject g = Prefab(name);
		// Barriers and mines are triggers on HazardLayer. The caller supplies width and height: 2
		// by 10 for the barrier, 3 by 3 for the mine.
		g.layer = HazardLayer;
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.size = new Vector3(width, height, 10f);
		box.isTrigger = true;
		Crate crate = g.AddComponent<Crate>();
		crate.enemyType = type;
		crate.sprites = new SpriteRenderer[] { Obj("Body", g.transform).AddComponent<SpriteRenderer>() };
		crate.iceSprite = Obj("Ice", g.transform).gameObject;
		crate.animationContainer = Obj("Animation", g.transform).transform;
		crate.explosion = crate.animationContainer.gameObject.AddComponent<Animator>();
		Obj("Debris", g.transform).AddComponent<ParticleSystem>();
		return g;
	}

	static GameObject Food(string name, bool cupcake)
	{
		// Food is a sprite with MatterSeek. MatterSmash picks these by the paths listed in Make.
		GameObject g = Prefab(name);
		g.AddComponent<SpriteRenderer>();
		g.AddComponent<MatterSeek>().isCupcake = cupcake;
		return g;
	}

	#endregion

	#region Managers

	SoundManager MakeSound(Transform managers)
	{
		GameObject g = Obj("SoundManager", managers);
		SoundManager sound = g.AddComponent<SoundManager>();
		// Four sources share one object. The first two are also kept as labMusic and roundMusic,
		// because Commands excludes them from the sound count and reads them for the music line.
		// The chained assignments put the same source in SoundManager and in Scene.
		sound.labSource = labMusic = g.AddComponent<AudioSource>();
		labMusic.clip = Clip("lab music");
		sound.playingSource = roundMusic = g.AddComponent<AudioSource>();
		roundMusic.clip = Clip("round music");
		sound.soundSource = g.AddComponent<AudioSource>();
		sound.fireSource = g.AddComponent<AudioSource>();
		sound.bounce = Clip("bounce");
		sound.breakout = Clip("breakout");
		sound.damaged = Clip("damaged");
		sound.slam = Clip("slam");
		// Each hit and each laugh has two clips, and each clip's name shows separately in show's
		// sound list.
		sound.hit = new AudioClip[] { Clip("hit"), Clip("splat") };
		sound.blurgLaughs = new AudioClip[] { Clip("laugh"), Clip("giggle") };
		sound.fireActivate = Clip("fire on");
		sound.meteoriteActivate = Clip("meteorite on");
		sound.iceActivate = Clip("ice on");
		sound.fireDeactivate = Clip("fire off");
		sound.ignite = Clip("ignite");
		sound.meteorSmash = Clip("meteor smash");
		sound.agentShot = Clip("agent shot");
		sound.recoverTap = Clip("recover tap");
		sound.fireSingle = Clip("fireball");
		return sound;
	}

	/// <summary>The upgrades: six perks, then the three ability chances (on the abilities tab).</summary>
	GUIInfoManager MakeUpgrades(Transform managers)
	{
		GameObject g = Obj("GUIInfoManager", managers);
		GUIInfoManager info = g.AddComponent<GUIInfoManager>();
		// Stat upgrades have three costs and four integer values each. The order of the Add calls
		// fixes blurgStatUpgrades indices 0 to 5, and MakeUpgradePage's perk selectors follow
		// them.
		List<BlurgUpgradeData> stats = new List<BlurgUpgradeData>();
		stats.Add(Upgrade(g.transform, 0, PlayerProfile.UpgradeKey.Health, "Health", "More health to take hits.", false, new int[] { 500, 1500, 4000 }, new int[] { 100, 150, 200, 300 }));
		stats.Add(Upgrade(g.transform, 1, PlayerProfile.UpgradeKey.BaseSpeed, "Speed", "Runs faster from the start.", false, new int[] { 400, 1200, 3000 }, new int[] { 50, 60, 70, 80 }));
		stats.Add(Upgrade(g.transform, 2, PlayerProfile.UpgradeKey.BarrierDamage, "Thick Skin", "Barriers hurt less.", false, new int[] { 300, 900, 2500 }, new int[] { 100, 75, 50, 25 }));
		stats.Add(Upgrade(g.transform, 3, PlayerProfile.UpgradeKey.MineDamage, "Blast Guard", "Mines hurt less.", false, new int[] { 300, 900, 2500 }, new int[] { 100, 75, 50, 25 }));
		stats.Add(Upgrade(g.transform, 4, PlayerProfile.UpgradeKey.FBIDamage, "Armour", "Agent shots hurt less.", false, new int[] { 300, 900, 2500 }, new int[] { 100, 75, 50, 25 }));
		stats.Add(Upgrade(g.transform, 5, PlayerProfile.UpgradeKey.MatterReward, "Big Appetite", "Chance that staff pay double food.", false, new int[] { 500, 1500, 4000 }, new int[] { 0, 10, 25, 50 }));
		// Ability upgrades carry float values instead of integers. Each one appears twice, as
		// blurgStatUpgrades 6 to 8 and as blurgAbilityUpgrades 0 to 2, and both entries are the
		// same object.
		BlurgUpgradeData flame = Upgrade(g.transform, 6, PlayerProfile.UpgradeKey.FlameChance, "Flame Hazmats", "Flame hazmats appear, and give fire.", true, new int[] { 300, 800, 2000 }, null, new float[] { 0f, 60f, 80f, 100f });
		BlurgUpgradeData meteorite = Upgrade(g.transform, 7, PlayerProfile.UpgradeKey.MeteoriteChance, "Rock Hazmats", "Rock hazmats appear, and give the meteorite.", true, new int[] { 300, 800, 2000 }, null, new float[] { 0f, 60f, 80f, 100f });
		BlurgUpgradeData ice = Upgrade(g.transform, 8, PlayerProfile.UpgradeKey.IceChance, "Ice Hazmats", "Ice hazmats appear, and give ice.", true, new int[] { 300, 800, 2000 }, null, new float[] { 0f, 60f, 80f, 100f });
		stats.Add(flame);
		stats.Add(meteorite);
		stats.Add(ice);
		info.blurgStatUpgrades = stats.ToArray();
		info.blurgAbilityUpgrades = new BlurgUpgradeData[] { flame, meteorite, ice };
		return info;
	}

	static BlurgUpgradeData Upgrade(Transform parent, int index, PlayerProfile.UpgradeKey key, string title, string description, bool ability, int[] costs, int[] values, float[] floatValues = null)
	{
		// The object is named from the key, for example Upgrade-Health. integer is true exactly
		// when integer values are given, and a missing list becomes an empty array, never null.
		BlurgUpgradeData data = Obj("Upgrade-" + key, parent).AddComponent<BlurgUpgradeData>();
		data.upgradeKey = key;
		data.dataIndex = index;
		data.abilitiesTab = ability;
		data.dataName = title;
		data.dataDescription = description;
		data.dataUpgradeCost = costs;
		UpgradableAttribute attribute = new UpgradableAttribute();
		attribute.key = key;
		attribute.integer = values != null;
		attribute.integerUpgradeValues = values ?? new int[0];
		attribute.upgradeValues = floatValues ?? new float[0];
		data.attributes = new UpgradableAttribute[] { attribute };
		return data;
	}

	EnemyManager MakeEnemyManager(Transform managers, SoundManager sound)
	{
		GameObject g = Obj("EnemyManager", managers);
		EnemyManager enemies = g.AddComponent<EnemyManager>();
		enemies.soundManager = sound;
		// Three warning signs, named Warning1 to Warning3, start inactive with a sprite each.
		enemies.warningSigns = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			enemies.warningSigns[i] = Obj("Warning" + (i + 1), g.transform).gameObject;
			enemies.warningSigns[i].AddComponent<SpriteRenderer>();
			enemies.warningSigns[i].SetActive(false);
		}
		enemies.activeStartingAI = new List<AIBehaviour>();
		enemies.abilitySpawns = new AbilitySpawn[]
		{
			new AbilitySpawn { abilityType = EnemyManager.EnemyType.FlameHazmat },
			new AbilitySpawn { abilityType = EnemyManager.EnemyType.RockHazmat },
			new AbilitySpawn { abilityType = EnemyManager.EnemyType.IceHazmat }
		};
		// One spawn band from distance 60 onward, with the rate range 25 to 50 at both ends, so
		// the range stays the same throughout the band.
		enemies.enemySpawns = new EnemySpawn[]
		{
			new EnemySpawn { startDistance = 60, endDistance = 100000, startMinRate = 25, startMaxRate = 50, endMinRate = 25, endMaxRate = 50 }
		};
		// Staff from the start; shooters, barriers and mines only past 210 m (1050 units).
		enemies.enemyPlacements = new EnemyPlacement[]
		{
			Placement(EnemyManager.EnemyType.PlebScientist, 0, 100000, 10, 10),
			Placement(EnemyManager.EnemyType.JetpackScientist, 300, 100000, 2, 6),
			Placement(EnemyManager.EnemyType.RocketDude, 1050, 100000, 3, 4),
			Placement(EnemyManager.EnemyType.JetpackRocketDude, 1500, 100000, 1, 3),
			Placement(EnemyManager.EnemyType.Barrier, 1050, 100000, 4, 5),
			Placement(EnemyManager.EnemyType.FloatingMine, 1050, 100000, 3, 4)
		};
		// Each placement pairs a distance band with weights at its start and end. Here the jetpack
		// scientist joins from 400 with weight 1 rising to 4, later than its 300 in the main list.
		enemies.scientistPlacements = new EnemyPlacement[]
		{
			Placement(EnemyManager.EnemyType.PlebScientist, 0, 100000, 10, 10),
			Placement(EnemyManager.EnemyType.JetpackScientist, 400, 100000, 1, 4)
		};
		// Every path here must name a template registered in Prefabs.
		enemies.plebScientistPaths = new string[] { "Enemies/PlebScientist" };
		enemies.jetpackScientistPaths = new string[] { "Enemies/JetpackScientist" };
		enemies.jetpackRocketDudePath = "Enemies/JetpackRocketDude";
		enemies.rocketDudePath = "Enemies/RocketDude";
		enemies.flameScientistPath = "Enemies/FlameHazmat";
		enemies.rockHazmatPath = "Enemies/RockHazmat";
		enemies.iceHazmatPath = "Enemies/IceHazmat";
		enemies.muscleMatPath = "Enemies/MuscleMat";
		enemies.barrierPath = "Hazards/Barrier";
		enemies.floatingMinePath = "Hazards/FloatingMine";
		return enemies;
	}

	static EnemyPlacement Placement(EnemyManager.EnemyType type, int start, int end, float startWeight, float endWeight)
	{
		return new EnemyPlacement { enemyType = type, startDistance = start, endDistance = end, startWeight = startWeight, endWeight = endWeight };
	}

	#endregion

	#region World

	/// <summary>The lab (starting piece, with the glass) and eight ground pieces parked off stage.</summary>
	void MakeTerrain(Transform world, DimeCameraChase chase)
	{
		// All pieces are children of one object holding the TerrainManager and the Stage. The
		// manager follows the chase camera with a buffer of 120.
		GameObject terrain = Obj("Terrain", world);
		TerrainManager manager = terrain.AddComponent<TerrainManager>();
		Stage stage = terrain.AddComponent<Stage>();
		manager.cam = chase;
		manager.buffer = 120f;
		manager.endlessStage = stage;
		Transform parallax = Obj("Parallax", world).transform;

		// The lab is the starting piece and sits at x 0, with flat ground at y -4 from -60 to 140.
		TerrainPiece lab = Piece(terrain.transform, "LabPiece", 0f, parallax, new float[] { -60, -4, 140, -4 });
		lab.startingPiece = true;
		lab.examinationRoom = true;
		// The breakable glass is a 2 by 30 trigger at x 25 inside the lab. Its three crack sprites
		// start fully transparent.
		GameObject glass = Obj("StartingGlass", lab.transform, 25f, 5f);
		BoxCollider pane = glass.AddComponent<BoxCollider>();
		pane.size = new Vector3(2f, 30f, 10f);
		pane.isTrigger = true;
		BreakableBarrier barrier = glass.AddComponent<BreakableBarrier>();
		barrier.barrier = Barrier.Starting;
		barrier.glass = Obj("Glass", glass.transform).AddComponent<SpriteRenderer>();
		for (int i = 0; i < 3; i++)
		{
			Obj("Crack" + (i + 1), glass.transform).AddComponent<SpriteRenderer>().color = Color.clear;
		}
		Obj("Shards", glass.transform).AddComponent<ParticleSystem>();
		lab.breakableBarrier = barrier;
		stage.startingPiece = lab;

		List<TerrainPiece> pieces = new List<TerrainPiece>();
		// Eight pieces parked at x -10000, far from the lab, go into the stage's list in this
		// order; the indices below depend on it.
		pieces.Add(Piece(terrain.transform, "Flats", -10000f, parallax, new float[] { 0, -4, 160, -4 }));
		pieces.Add(Piece(terrain.transform, "Bump", -10000f, parallax, new float[] { 0, -4, 50, -4, 70, 0, 90, -4, 180, -4 }));
		pieces.Add(Piece(terrain.transform, "Dip", -10000f, parallax, new float[] { 0, -4, 40, -4, 60, -8, 90, -8, 110, -4, 170, -4 }));
		pieces.Add(Piece(terrain.transform, "Rollers", -10000f, parallax, new float[] { 0, -4, 30, -2, 60, -4, 90, -2, 120, -4, 200, -4 }));
		pieces.Add(Piece(terrain.transform, "Ramp", -10000f, parallax, new float[] { 0, -4, 60, 2, 80, 2, 140, -4, 180, -4 }));
		pieces.Add(Piece(terrain.transform, "Storeroom", -10000f, parallax, new float[] { 0, -4, 150, -4 }));
		pieces.Add(Piece(terrain.transform, "Powerhouse", -10000f, parallax, new float[] { 0, -4, 160, -4 }));
		pieces.Add(Piece(terrain.transform, "Long", -10000f, parallax, new float[] { 0, -4, 100, -4, 120, -1, 140, -4, 220, -4 }));

		// Terrain objects: gas bottles, a hill trigger, an electricity coil driving a conveyor belt.
		GasBottle(pieces[5].transform, "GasBottle1", 60f);
		// pieces[5] is Storeroom, which holds both gas bottles, at x 60 and x 100.
		GasBottle(pieces[5].transform, "GasBottle2", 100f);
		// pieces[4] is Ramp. The hill trigger is a 40 by 12 box on TerrainTriggerLayer, turned 30
		// degrees about z.
		GameObject hill = Obj("HillCharge", pieces[4].transform, 30f, 0f);
		hill.layer = TerrainTriggerLayer;
		BoxCollider hillZone = hill.AddComponent<BoxCollider>();
		hillZone.size = new Vector3(40f, 12f, 10f);
		hillZone.isTrigger = true;
		hill.transform.eulerAngles = new Vector3(0f, 0f, 30f);
		hill.AddComponent<HillCharge>();
		// pieces[6] is Powerhouse. Its coil trigger lists the conveyor belt made just above as the
		// object it powers.
		GameObject coil = Obj("ElectricityCoil", pieces[6].transform, 80f, 0f);
		coil.layer = TerrainTriggerLayer;
		BoxCollider coilZone = coil.AddComponent<BoxCollider>();
		coilZone.size = new Vector3(60f, 14f, 10f);
		coilZone.isTrigger = true;
		ConveyorBelt belt = Obj("ConveyorBelt", pieces[6].transform, 80f, -5f).AddComponent<ConveyorBelt>();
		coil.AddComponent<ElectricityCoil>().electricityObjects = new ElectricityActivatedObject[] { belt };
		stage.terrainPieces = pieces.ToArray();
	}

	static TerrainPiece Piece(Transform terrain, string name, float x, Transform parallax, float[] outline)
	{
		// Outline numbers are x,y pairs turned into spline points. Example: Bump's ten numbers
		// give five points: flat at -4 until x 50, up to 0 at x 70, back to -4 at x 90, then on to
		// x 180. An odd count drops the last number, because the length is halved with integer
		// division.
		GameObject g = Obj(name, terrain, x, 0f);
		TerrainPiece piece = g.AddComponent<TerrainPiece>();
		piece.parallaxContainer = parallax;
		piece.physicsMaterial = new PhysicMaterial();
		piece.parallaxBaseColor1 = new Color(0.3f, 0.3f, 0.35f);
		piece.parallaxOutlineColor1 = new Color(0.2f, 0.2f, 0.25f);
		GameObject ground = Obj("Ground", g.transform);
		ground.AddComponent<MeshRenderer>();
		RageSpline spline = ground.AddComponent<RageSpline>();
		spline.points = new Vector3[outline.Length / 2];
		for (int i = 0; i < spline.points.Length; i++) spline.points[i] = new Vector3(outline[2 * i], outline[2 * i + 1], 0f);
		piece.aestheticRageSpline = spline;
		return piece;
	}

	static void GasBottle(Transform piece, string name, float x)
	{
		// A 2 by 4 trigger placed 2 below the piece's origin. Its Fire child stays active and
		// serves as the explosion controller.
		GameObject g = Obj(name, piece, x, -2f);
		g.AddComponent<SpriteRenderer>();
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.size = new Vector3(2f, 4f, 10f);
		box.isTrigger = true;
		g.AddComponent<GasBottle>().explosionController = Fire(g.transform);
	}

	PlayerControl MakeBlurg(Transform world, SoundManager sound, ProjectileManager projectiles)
	{
		// The creature starts at y -4.5 on NoWoolLayer. Its body has no Unity gravity and a frozen
		// X position, so physics does not move it sideways, while the wool properties below carry
		// a gravity of -80.
		GameObject g = Obj("Blurg", world, 0f, -4.5f);
		g.layer = NoWoolLayer;
		Rigidbody body = g.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		// The one solid collider on the creature is this sphere of radius 1.5. The other spheres
		// are triggers.
		Sphere(g, 1.5f, false);

		BlurgAnimation animation = g.AddComponent<BlurgAnimation>();
		PlayerControl player = g.AddComponent<PlayerControl>();
		g.AddComponent<BlurgHillCharge>();
		RockSmash rock = g.AddComponent<RockSmash>();
		g.AddComponent<MovementForceAdjust>();
		g.AddComponent<IdleControls>();
		BlurgPhysics physics = g.AddComponent<BlurgPhysics>();
		ChangeBlurgAbility ability = g.AddComponent<ChangeBlurgAbility>();

		GameObject sprite = Obj("Sprite", g.transform);
		sprite.AddComponent<SpriteRenderer>();
		animation.animator = sprite.AddComponent<Animator>();
		sprite.AddComponent<SpeedRotation>().speedSource = body;
		ability.trail = Obj("Trail", g.transform).AddComponent<TrailRenderer>();
		ability.normalColor = Color.white;
		ability.fireColor = new Color(1f, 0.4f, 0f);
		ability.antiGravColor = new Color(0.5f, 0.3f, 0.1f);
		ability.floatColor = new Color(0.6f, 0.9f, 1f);

		// Each ability trigger is its own child on PlayerTriggerLayer, which the layer table keeps
		// off terrain and shots. The radii run from 3 for bounce, ice, knock-over and smash,
		// through 4 for fire, to 5 for possession.
		GameObject bounce = Obj("BounceTrigger", g.transform);
		bounce.layer = PlayerTriggerLayer;
		Sphere(bounce, 3f, true);
		BounceTrigger bounceTrigger = bounce.AddComponent<BounceTrigger>();
		bounceTrigger.soundManager = sound;

		GameObject fire = Obj("FireTrigger", g.transform);
		fire.layer = PlayerTriggerLayer;
		Sphere(fire, 4f, true);
		FireTrigger fireTrigger = fire.AddComponent<FireTrigger>();
		fireTrigger.blurgRigid = body;
		fireTrigger.blurgAnimation = animation;
		fireTrigger.fireController = Fire(g.transform);

		GameObject ice = Obj("IceTrigger", g.transform);
		ice.layer = PlayerTriggerLayer;
		Sphere(ice, 3f, true);
		IceTrigger iceTrigger = ice.AddComponent<IceTrigger>();
		iceTrigger.soundManager = sound;
		iceTrigger.blurgRigid = body;

		GameObject knock = Obj("KnockOverTrigger", g.transform);
		knock.layer = PlayerTriggerLayer;
		Sphere(knock, 3f, true);
		knock.AddComponent<KnockOverTrigger>().blurgRigid = body;

		GameObject possession = Obj("PossessionTrigger", g.transform);
		possession.layer = PlayerTriggerLayer;
		Sphere(possession, 5f, true);
		possession.AddComponent<PossessionTrigger>();

		GameObject smash = Obj("RockSmashCollider", g.transform);
		smash.layer = PlayerTriggerLayer;
		rock.sphereCollider = Sphere(smash, 3f, true);
		rock.rockSmashCollider = smash.AddComponent<RockSmashCollider>();
		rock.soundManager = sound;
		rock.blurgAnimation = animation;
		rock.smashParticles = Obj("SmashParticles", g.transform).AddComponent<ParticleSystem>();

		// The fireball launcher uses the ProjectileManager passed in, the same one that holds the
		// Fireball template.
		Obj("FireballLauncher", g.transform).AddComponent<CriticalMassFireTrigger>().projectileManager = projectiles;

		GameObject lightning = Obj("Lightning", g.transform);
		player.lightningAnimator = lightning.AddComponent<Animator>();
		player.lightningContainer = lightning;

		// The fire explosion lives under World rather than under the creature. Its body is
		// kinematic, so physics does not move its trigger; its blast sprite starts inactive.
		GameObject blast = Obj("FireExplosion", world);
		blast.layer = PlayerTriggerLayer;
		Sphere(blast, 5f, true);
		Rigidbody blastBody = blast.AddComponent<Rigidbody>();
		blastBody.isKinematic = true;
		FireExplosion explosion = blast.AddComponent<FireExplosion>();
		explosion.rigidRef = blastBody;
		explosion.blurgRigid = body;
		GameObject blastSprite = Obj("Blast", blast.transform);
		blastSprite.AddComponent<SpriteRenderer>();
		blastSprite.SetActive(false);
		explosion.explosionSprite = blastSprite.transform;

		player.soundManager = sound;
		player.blurgAnimation = animation;
		player.bounceTrigger = bounceTrigger;
		player.fireTrigger = fireTrigger;
		player.fireExplosion = explosion;
		player.changeBlurgAbility = ability;

		// The chained assignments put one shared PhysicMaterial in three fields and a second one
		// in four.
		physics.startingMaterial = physics.noWoolMaterial = physics.steelMaterial = new PhysicMaterial();
		physics.bubbleMaterial = physics.electricityMaterial = physics.possessionMaterial = physics.fireMaterial = new PhysicMaterial();
		// The state properties differ only in layer: steel uses SteelLayer, bubble uses
		// FleeceLayer and the rest use NoWoolLayer.
		physics.startingProperties = Wool(NoWoolLayer);
		physics.noWoolProperties = Wool(NoWoolLayer);
		physics.steelProperties = Wool(SteelLayer);
		physics.bubbleProperties = Wool(FleeceLayer);
		physics.electricityProperties = Wool(NoWoolLayer);
		physics.possessionProperties = Wool(NoWoolLayer);
		physics.fireProperties = Wool(NoWoolLayer);
		return player;
	}

	static WoolPhysicsProperties Wool(int layer)
	{
		return new WoolPhysicsProperties { drag = 0f, mass = 1f, gravity = -80f, physicsLayer = layer };
	}

	static void MakeLabScientist(Transform world, string name, float x, SoundManager sound)
	{
		// Lab scientists are placed straight into the world rather than spawned from a template,
		// and are marked alive from the start. Their fire child is left active, unlike on the
		// staff templates.
		GameObject g = Obj(name, world, x, -4.5f);
		Scientist scientist = Enemy<Scientist>(g, false);
		scientist.aliveOnStart = true;
		scientist.soundManager = sound;
		scientist.burningAnimation = "Burning";
		scientist.burningDeathAnimation = "BurningDeath";
		scientist.fireController = Fire(g.transform);
	}

	#endregion

	#region UI

	void MakeUI(PlayerControl player, DimeCameraChase chase, ChallengeManager challenges, FoodDoublerManager doubler,
		ScreenshotManager screenshots, IAPManager iap, HintManager hints, GUIInfoManager info, MatterSmash matter, ClearPrefs clearPrefs)
	{
		// The root sits 5000 above the world. Its layer is set before any child is made, so Obj
		// passes UILayer down to every UI object.
		GameObject rootObject = Root("UI Root", 0f, 5000f, 0f);
		rootObject.layer = UILayer;
		rootObject.AddComponent<UIRoot>();
		uiRoot = rootObject.transform;
		// The UI camera sits 10 toward -z from the root, the direction Commands' click raycast
		// checks for covering colliders. Its orthographic size equals the half screen height.
		Camera uiCamera = Obj("UICamera", uiRoot, 0f, 0f, -10f).AddComponent<Camera>();
		uiCamera.orthographicSize = ScreenHalfHeight;
		matter.uiCamera = uiCamera;

		playArea = Obj("PlayArea", uiRoot);
		// A whole-screen 1280 by 720 collider that receives tap, hold and release.
		// KeystrokeSimulatePress is set to send both press and click messages for Space.
		playArea.AddComponent<BoxCollider>().size = new Vector3(2f * ScreenHalfWidth, 2f * ScreenHalfHeight, 1f);
		playArea.AddComponent<PlayerTouch>();
		KeystrokeSimulatePress spaceKey = playArea.AddComponent<KeystrokeSimulatePress>();
		spaceKey.keyDown = KeyCode.Space;
		spaceKey.sendClickMessage = true;
		spaceKey.sendPressMessage = true;

		// HUD
		Transform hud = Obj("HUD", uiRoot).transform;
		// HUD readouts run along the top edge, 30 below the 360 half height.
		Label(hud, "Distance", -560f, 330f, "0").gameObject.AddComponent<LiveFeedDistance>();
		Label(hud, "Time", -440f, 330f, "00:00").gameObject.AddComponent<LiveFeedTime>();
		matter.matterIcon = Sprite(hud, "FoodIcon", -340f, 330f, "GUI-Food").transform;
		Label(hud, "Food", -300f, 330f, "0").gameObject.AddComponent<LiveFeedMatter>();
		// The speedometer's needle starts turned 180 degrees with its base fill at 0.8. It reads
		// speed from the creature's rigidbody.
		Speedo speedo = Obj("Speedometer", hud, 520f, -300f).AddComponent<Speedo>();
		speedo.baseSpeedFilledSprite = Obj("SpeedFill", speedo.transform).AddComponent<UIFilledSprite>();
		speedo.baseSpeedFilledSprite.fillAmount = 0.8f;
		speedo.redliningFilledSprite = Obj("Redline", speedo.transform).AddComponent<UIFilledSprite>();
		speedo.needle = Obj("Needle", speedo.transform).transform;
		speedo.needle.localEulerAngles = new Vector3(0f, 0f, 180f);
		speedo.blurg = player.rigidbody;
		speedo.minRotation = 90f;
		speedo.filledMin = 0.1f;
		GameObject orbs = Obj("EnergyOrbs", hud, -520f, -320f);
		orbs.AddComponent<LiveFeedOrbs>().readyColor = Color.green;
		// Five orbs 30 apart, from x 0 to x 120 inside the panel.
		for (int i = 0; i < 5; i++) Obj("Orb" + (i + 1), orbs.transform, 30f * i, 0f).AddComponent<UIFilledSprite>();
		Obj("Pop1", orbs.transform).AddComponent<ParticleSystem>();
		Obj("Pop2", orbs.transform).AddComponent<ParticleSystem>();
		MakeHeart(hud);
		// Shown while a round is played: at the breakout and after a continue, hidden on death and at round over.
		GameObject pausePanel = PopupPanel(hud, "PausePanel", 590f, 330f, new GUIEvent[] { GUIEvent.Blurg_Breakout, GUIEvent.ContinueSuccess },
			new GUIEvent[] { GUIEvent.HidePause, GUIEvent.Blurg_Caught });
		// The pause button lives in a panel, so it is on screen only while that panel is shown.
		GameObject pause = Button(pausePanel.transform, "PauseButton", 0f, 0f);
		Click(pause, GUIEvent.Pause_Round);
		ChallengeTracking tracking = Obj("ChallengeTracking", hud, 420f, 300f).AddComponent<ChallengeTracking>();
		tracking.challengeLabels = new UILabel[3];
		tracking.challengeIcons = new UISprite[3];
		tracking.ticks = new GameObject[3];
		tracking.crosses = new GameObject[3];
		// Three tracking rows, each 30 below the last. Each row's tick and cross share a spot and
		// start inactive.
		for (int i = 0; i < 3; i++)
		{
			tracking.challengeIcons[i] = Sprite(tracking.transform, "TrackIcon" + (i + 1), 0f, -30f * i, "");
			tracking.challengeLabels[i] = Label(tracking.transform, "Track" + (i + 1), 40f, -30f * i, "");
			tracking.ticks[i] = Sprite(tracking.transform, "TrackTick" + (i + 1), 80f, -30f * i, "Tick").gameObject;
			tracking.crosses[i] = Sprite(tracking.transform, "TrackCross" + (i + 1), 80f, -30f * i, "Cross").gameObject;
			tracking.ticks[i].SetActive(false);
			tracking.crosses[i].SetActive(false);
		}
		challenges.challengeTracking = tracking;
		Label(hud, "GraceLabel", 0f, 200f, "").gameObject.AddComponent<GameOverGrace>();

		// Two HUD buttons hand out the head start and possession abilities directly through Grant.
		Grant(Button(hud, "HeadStartButton", 590f, 200f), ChangeBlurgAbility.HEADSTART);
		Grant(Button(hud, "PossessionButton", 590f, 150f), ChangeBlurgAbility.POSSESSION_ABILITY);

		Transform debug = Obj("DebugPanel", hud, -600f, -100f).transform;
		// Debug buttons are stacked 40 apart. The food button adds 10000, and the reset button
		// sends true as its bool.
		ClickInt(Button(debug, "DebugAddFood", 0f, 0f), GUIEvent.Debug_AddMainCurrency, 10000);
		Click(Button(debug, "DebugResetProfile", 0f, -40f), GUIEvent.ResetProfileToDefault).boolData = true;
		Click(Button(debug, "DebugEndRound", 0f, -80f), GUIEvent.Kill_Round);
		// DebugClearPrefs goes through InspectorTick, below, which sets ClearPrefs' clear flag.
		Button(debug, "DebugClearPrefs", 0f, -120f).AddComponent<InspectorTick>().clearPrefs = clearPrefs;
		Button(debug, "DebugOneThrow", 0f, -160f).AddComponent<DebugToggleOneThrow>();

		GameObject boost = Obj("BoostPanel", hud);
		BoostManager boostManager = boost.AddComponent<BoostManager>();
		// The boost panel starts at Hidden and slides to 250 above the HUD's centre. It shows "Tap
		// to slam!".
		boostManager.panelTween = SlideIn(boost, new Vector3(0f, 250f, 0f));
		boostManager.blurg = player.transform;
		Label(boost.transform, "BoostHint", 0f, 0f, "Tap to slam!");

		GameObject abilityPopup = Obj("AbilityPopup", uiRoot);
		AbilityDisplay ability = abilityPopup.AddComponent<AbilityDisplay>();
		// The ability popup slides to 120 up. The three sprite names and texts are what
		// AbilityDisplay picks from for fire, meteorite and ice.
		ability.tweens = new TweenPosition[] { SlideIn(abilityPopup, new Vector3(0f, 120f, 0f)) };
		ability.abilitySprite = Sprite(abilityPopup.transform, "AbilityIcon", -60f, 0f, "");
		ability.abilityLabel = Label(abilityPopup.transform, "AbilityName", 0f, 0f, "");
		ability.fireSprite = "Ability-Fire";
		ability.meteoriteSprite = "Ability-Meteorite";
		ability.iceSprite = "Ability-Ice";
		ability.fireText = "FIRE!";
		ability.meteoriteText = "METEORITE!";
		ability.iceText = "ICE!";

		GameObject completePopup = Obj("ChallengeComplete", uiRoot);
		ChallengeComplete complete = completePopup.AddComponent<ChallengeComplete>();
		complete.tweenPosition = SlideIn(completePopup, new Vector3(0f, 300f, 0f));
		// When the slide finishes, the tween calls TweenFinished on the popup object.
		complete.tweenPosition.eventReceiver = completePopup;
		complete.tweenPosition.callWhenFinished = "TweenFinished";
		complete.sprite = Sprite(completePopup.transform, "CompleteIcon", -200f, 0f, "");
		complete.label = Label(completePopup.transform, "CompleteText", 0f, 0f, "");

		MakeContinue();
		MakeGameOver(screenshots);
		MakeRoundOverChallenges(challenges);
		MakePause(challenges);
		MakeLab(player, chase, doubler, hints);
		// The selector name lists must match MakeUpgrades in count and order: six perks and three
		// abilities.
		MakeUpgradePage("PerksPage", "Perk", GUIEvent.Menu_Blurg_Upgrade_Page, false, info, new string[] { "Health", "Speed", "ThickSkin", "BlastGuard", "Armour", "Appetite" });
		MakeUpgradePage("AbilitiesPage", "Ability", GUIEvent.Menu_Abilty_Page, true, info, new string[] { "Flame", "Rock", "Ice" });
		MakeShop(iap);
		MakeDoublerDialog(doubler);
		MakeSettings();
		MakeChallengesPage();
	}

	void MakeHeart(Transform hud)
	{
		// The heart sits near the top left. Its front sprite is scaled 40 by 40, and deadScale
		// shrinks it to 8.
		GameObject heartObject = Obj("Heart", hud, -580f, 270f);
		HeartHealth heart = heartObject.AddComponent<HeartHealth>();
		GameObject front = Obj("FrontHeart", heartObject.transform);
		front.transform.localScale = new Vector3(40f, 40f, 1f);
		heart.frontHeartSprite = front.AddComponent<UISprite>();
		heart.frontHeart = front.transform;
		// Both heart tweens start with both ends at the current scale. The shrink tween reports
		// back to the heart object through ShrinkTweenFinished.
		heart.heartBeatTween = ScaleTween(front, front.transform.localScale, front.transform.localScale);
		heart.shrinkTween = ScaleTween(front, front.transform.localScale, front.transform.localScale);
		heart.shrinkTween.eventReceiver = heartObject;
		heart.shrinkTween.callWhenFinished = "ShrinkTweenFinished";
		GameObject bar = Obj("HealthBar", heartObject.transform, 140f, 0f);
		// The bar's x scale is 200 at full width. Show prints this value as bar, and barDeadScale
		// takes it to 0.
		bar.transform.localScale = new Vector3(200f, 16f, 1f);
		bar.AddComponent<UISlicedSprite>();
		heart.healthBarSprite = healthBar = bar.transform;
		heart.barTween = ScaleTween(bar, bar.transform.localScale, bar.transform.localScale);
		// Background, shadow, segments and frame are stacked at the bar's spot and size.
		heart.barBackgroundSprite = BarPart(heartObject.transform, "BarBackground");
		heart.barShadowSprite = BarPart(heartObject.transform, "BarShadow");
		heart.barSegmentsSprite = BarPart(heartObject.transform, "BarSegments");
		heart.barFrameSprite = BarPart(heartObject.transform, "BarFrame");
		heart.deadScale = new Vector3(8f, 8f, 1f);
		heart.barDeadScale = new Vector3(0f, 16f, 1f);
		heart.beatScale = 1.1f;
	}

	static Transform BarPart(Transform heart, string name)
	{
		GameObject g = Obj(name, heart, 140f, 0f);
		g.transform.localScale = new Vector3(200f, 16f, 1f);
		g.AddComponent<UISlicedSprite>();
		return g.transform;
	}

	void MakeContinue()
	{
		// The continue panel shows on ShowContinue and hides on EndContine. Its title gives the
		// offer as text.
		GameObject panel = PopupPanel(uiRoot, "ContinuePanel", 0f, 0f, new GUIEvent[] { GUIEvent.ShowContinue }, new GUIEvent[] { GUIEvent.EndContine });
		Label(panel.transform, "ContinueTitle", 0f, 80f, "Keep going? 500 food or watch a video");
		GameObject food = Button(panel.transform, "ContinueFood", -150f, 0f);
		GameObject video = Button(panel.transform, "ContinueVideo", 150f, 0f);
		ContinueButton continueButton = food.AddComponent<ContinueButton>();
		continueButton.filledSprite = Obj("ContinueTimer", panel.transform, 0f, 40f).AddComponent<UIFilledSprite>();
		continueButton.foodLabel = Label(panel.transform, "ContinueFoodAmount", -150f, -40f, "");
		continueButton.foodCollider = food.collider;
		continueButton.videoCollider = video.collider;
		// Both continue colliders start disabled, so click and show skip these buttons until
		// something enables them.
		food.collider.enabled = false;
		video.collider.enabled = false;
		video.AddComponent<RewardVideoButton>().continueButton = continueButton;
		Button(panel.transform, "ContinueCancel", 0f, -80f).AddComponent<CancelContinue>().continueButton = continueButton;
	}

	void MakeGameOver(ScreenshotManager screenshots)
	{
		// The game-over panel shows when the creature is caught and hides on Reset_Round. Its five
		// result rows run down from y 110 in steps of 30.
		GameObject panel = PopupPanel(uiRoot, "GameOverPanel", 0f, 0f, new GUIEvent[] { GUIEvent.Blurg_Caught }, new GUIEvent[] { GUIEvent.Reset_Round });
		Label(panel.transform, "GameOverTitle", 0f, 150f, "Caught!");
		Result(panel.transform, "DistanceResult", 110f, GameOverInfoLabel.InfoType.GameOver_Info_Distance, "Distance", "m");
		Result(panel.transform, "TimeResult", 80f, GameOverInfoLabel.InfoType.GameOver_Info_Time, "Time", "");
		Result(panel.transform, "KillsResult", 50f, GameOverInfoLabel.InfoType.GameOver_Info_Kills, "Staff smashed", "");
		Result(panel.transform, "FoodResult", 20f, GameOverInfoLabel.InfoType.GameOver_Info_Currency, "Food", "eaten");
		Result(panel.transform, "TimestampResult", -10f, GameOverInfoLabel.InfoType.GameOver_Info_Timestamp, "", "");
		// Restart posts three events: Reset_Round with its bool, Lab with int 0 and bool true, and
		// Blurg_Returned with int 0.
		GameObject restart = Button(panel.transform, "RestartButton", -150f, -100f);
		Click(restart, GUIEvent.Reset_Round);
		ClickInt(restart, GUIEvent.Lab, 0, true);
		ClickInt(restart, GUIEvent.Blurg_Returned, 0);
		GameObject share = Button(panel.transform, "ShareButton", 150f, -100f);
		share.AddComponent<ShareButton>();
		screenshots.shareButton = share.GetComponent<UIButton>();
		GameObject polaroid = Obj("Polaroid", panel.transform, 250f, 50f);
		screenshots.polaroidContainer = polaroid;
		screenshots.screenshotTexture = Obj("Snapshot", polaroid.transform).AddComponent<UITexture>();
		// The polaroid is wired to ScreenshotManager and starts inactive.
		polaroid.SetActive(false);
	}

	static void Result(Transform panel, string name, float y, GameOverInfoLabel.InfoType type, string text, string unit)
	{
		// Each result is an empty label whose GameOverInfoLabel carries the info type, the caption
		// and the unit.
		GameOverInfoLabel result = Label(panel, name, 0f, y, "").gameObject.AddComponent<GameOverInfoLabel>();
		result.infoType = type;
		result.text = text;
		result.unit = unit;
	}

	void MakeRoundOverChallenges(ChallengeManager challenges)
	{
		GameObject panel = Obj("ChallengesPanel", uiRoot);
		RoundOverChallenges roundOver = panel.AddComponent<RoundOverChallenges>();
		roundOver.challengeManager = challenges;
		// The round-over panel starts at Hidden and slides to 200 below centre, 2 toward the
		// camera. When it arrives, the tween calls StageFinished.
		roundOver.panelTween = SlideIn(panel, new Vector3(0f, -200f, -2f));
		roundOver.panelTween.eventReceiver = panel;
		roundOver.panelTween.callWhenFinished = "StageFinished";
		roundOver.tickTweens = new TweenScale[3];
		roundOver.challengeTweens = new TweenPosition[3];
		roundOver.challengeLabels = new UILabel[3];
		roundOver.challengeRewards = new UILabel[3];
		roundOver.challengeIcons = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject row = Obj("ChallengeRow" + (i + 1), panel.transform, -100f, -30f * i);
			TweenPosition slide = row.AddComponent<TweenPosition>();
			slide.duration = 0.25f;
			slide.from = row.transform.localPosition;
			// Each challenge row slides 1000 to the left of where it starts.
			slide.to = row.transform.localPosition + new Vector3(-1000f, 0f, 0f);
			slide.enabled = false;
			roundOver.challengeTweens[i] = slide;
			roundOver.challengeIcons[i] = Sprite(row.transform, "RowIcon" + (i + 1), -40f, 0f, "");
			roundOver.challengeLabels[i] = Label(row.transform, "RowText" + (i + 1), 0f, 0f, "");
			roundOver.challengeRewards[i] = Label(row.transform, "RowReward" + (i + 1), 250f, 0f, "");
			GameObject tick = Sprite(panel.transform, "Tick" + (i + 1), 300f, -30f * i, "Tick").gameObject;
			// Ticks grow from nothing to full size and start inactive. The reward label and the
			// next button use the same kind of tween.
			roundOver.tickTweens[i] = ScaleTween(tick, Vector3.zero, Vector3.one);
			tick.SetActive(false);
		}
		UILabel reward = Label(panel.transform, "RewardText", 0f, -100f, "");
		roundOver.rewardLabel = reward;
		roundOver.rewardScaleTween = ScaleTween(reward.gameObject, Vector3.zero, Vector3.one);
		GameObject next = Button(panel.transform, "ChallengeNext", 0f, -140f);
		Click(next, GUIEvent.Challenge_Next);
		roundOver.nextTween = ScaleTween(next, Vector3.zero, Vector3.one);
		roundOver.greyBlock = Sprite(panel.transform, "GreyBlock", 0f, 0f, "Grey").gameObject;
		// Covers the screen behind the panel's rows and button and in front of the game-over panel, taking its touches.
		roundOver.greyBlock.transform.localPosition = new Vector3(0f, 200f, 1f);
		roundOver.greyBlock.AddComponent<BoxCollider>().size = new Vector3(2f * ScreenHalfWidth, 2f * ScreenHalfHeight, 0f);
		roundOver.greyBlock.SetActive(false);
	}

	void MakePause(ChallengeManager challenges)
	{
		// Pause_Round toggles the pause, so it both shows and hides the menu.
		GameObject panel = PopupPanel(uiRoot, "PauseMenu", 0f, 0f, new GUIEvent[] { GUIEvent.Pause_Round },
			new GUIEvent[] { GUIEvent.Pause_Round, GUIEvent.Kill_Round, GUIEvent.HidePause, GUIEvent.Reset_Round });
		Label(panel.transform, "PausedTitle", 0f, 150f, "Paused");
		ChallengePauseMenu menu = panel.AddComponent<ChallengePauseMenu>();
		menu.challengeManager = challenges;
		// The menu's three rows come from Rows; the ticks and crosses below line up with them at x
		// 300.
		Rows(panel.transform, "Pause", out menu.challengeSprites, out menu.challengeLabels, out menu.challengeRewards);
		menu.ticks = new GameObject[3];
		menu.crosses = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			menu.ticks[i] = Sprite(panel.transform, "PauseTick" + (i + 1), 300f, 60f - 30f * i, "Tick").gameObject;
			menu.crosses[i] = Sprite(panel.transform, "PauseCross" + (i + 1), 300f, 60f - 30f * i, "Cross").gameObject;
			menu.ticks[i].SetActive(false);
			menu.crosses[i].SetActive(false);
		}
		Click(Button(panel.transform, "ResumeButton", -150f, -100f), GUIEvent.Pause_Round);
		GameObject end = Button(panel.transform, "EndButton", 150f, -100f);
		// End posts Pause_Round before Kill_Round, toggling the pause off before the round is
		// ended.
		Click(end, GUIEvent.Pause_Round);
		Click(end, GUIEvent.Kill_Round);
	}

	static void Rows(Transform panel, string prefix, out UISprite[] sprites, out UILabel[] labels, out UILabel[] rewards)
	{
		// Three rows at y 60, 30 and 0, with the icon at x -260, the text at 0 and the reward at
		// 240. Names carry the prefix and an index that starts at 1.
		sprites = new UISprite[3];
		labels = new UILabel[3];
		rewards = new UILabel[3];
		for (int i = 0; i < 3; i++)
		{
			sprites[i] = Sprite(panel, prefix + "Icon" + (i + 1), -260f, 60f - 30f * i, "");
			labels[i] = Label(panel, prefix + "Challenge" + (i + 1), 0f, 60f - 30f * i, "");
			rewards[i] = Label(panel, prefix + "Reward" + (i + 1), 240f, 60f - 30f * i, "");
		}
	}

	void MakeLab(PlayerControl player, DimeCameraChase chase, FoodDoublerManager doubler, HintManager hints)
	{
		// The lab menu starts shown, so its tween holds Hidden in to. It hides at breakout and
		// shows again on Lab.
		GameObject panel = PopupPanel(uiRoot, "LabMenu", 0f, 0f, new GUIEvent[] { GUIEvent.Lab }, new GUIEvent[] { GUIEvent.Blurg_Breakout }, false);
		Transform lab = panel.transform;
		Label(lab, "LabTitle", 0f, 200f, "The Lab: tap to break out");
		BreakoutButton breakout = Button(lab, "BreakoutButton", 0f, -250f).AddComponent<BreakoutButton>();
		breakout.blurg = player.rigidbody;
		breakout.chaseCam = chase;
		// Menu buttons are marked disableWhenPlaying, so show leaves them out of its button list
		// during a round.
		ClickInt(Button(lab, "UpgradesButton", -450f, 150f), GUIEvent.Menu_Blurg_Upgrade_Page, 0).disableWhenPlaying = true;
		ClickInt(Button(lab, "AbilitiesButton", -450f, 100f), GUIEvent.Menu_Abilty_Page, 0).disableWhenPlaying = true;
		GameObject shop = Button(lab, "ShopButton", -450f, 50f);
		ClickInt(shop, GUIEvent.Menu_IAP_Page, 0).disableWhenPlaying = true;
		// The shop button posts two events, the page event with index 0 and Menu_IAP.
		Click(shop, GUIEvent.Menu_IAP).disableWhenPlaying = true;
		ClickInt(Button(lab, "SettingsButton", -450f, 0f), GUIEvent.Menu_Settings, 0).disableWhenPlaying = true;
		GameObject challengesButton = Button(lab, "ChallengesButton", -450f, -50f);
		Click(challengesButton, GUIEvent.Menu_Challenges).disableWhenPlaying = true;
		ClickInt(challengesButton, GUIEvent.Menu_Challenges_Page, 0).disableWhenPlaying = true;
		Button(lab, "DoublerButton", 450f, 150f).AddComponent<FoodDoublerButton>();
		doubler.doublerTimer = Label(lab, "DoublerTimer", 450f, 120f, "2x Food");
		Button(lab, "LeaderboardsButton", 450f, 50f).AddComponent<LeaderboardsButton>();
		Button(lab, "AchievementsButton", 450f, 0f).AddComponent<AchievementsButton>();
		Button(lab, "MoreGamesButton", 450f, -50f).AddComponent<MoreGamesButton>();
		ShowCurrencies currencies = Obj("Currencies", lab, 0f, 300f).AddComponent<ShowCurrencies>();
		currencies.mainCurrency = Label(currencies.transform, "FoodBalance", 0f, 0f, "");
		currencies.premiumCurrency = Label(currencies.transform, "UraniumBalance", 150f, 0f, "");
		// Show lists these under hints because their names start with "Hint". The selectors' Hint-
		// sprites join them only while active.
		hints.blurgHint = Sprite(lab, "HintPerks", -380f, 150f, "Hint").gameObject;
		hints.abilitiesHint = Sprite(lab, "HintAbilities", -380f, 100f, "Hint").gameObject;
	}

	void MakeUpgradePage(string name, string prefix, GUIEvent page, bool abilities, GUIInfoManager info, string[] selectors)
	{
		GameObject panel = Page(name, page);
		ShowUpgradeInfo show = panel.AddComponent<ShowUpgradeInfo>();
		show.guiInfoManager = info;
		show.ability = abilities;
		show.upgradeName = Label(panel.transform, prefix + "Name", 0f, 150f, "");
		show.upgradeDescription = Label(panel.transform, prefix + "Description", 0f, 120f, "");
		show.upgradeCost = Label(panel.transform, prefix + "Cost", 0f, 90f, "");
		GameObject buy = Button(panel.transform, prefix + "Buy", 0f, 40f);
		show.upgradeButton = buy.AddComponent<UpgradeButton>();
		show.upgradeButtonText = Label(buy.transform, prefix + "BuyText", 0f, 0f, "");
		// The maxed-out label starts inactive, and the unavailable label starts disabled; show
		// skips both.
		show.maxedOut = Label(panel.transform, prefix + "Maxed", 0f, 40f, "MAXED OUT").gameObject;
		show.maxedOut.SetActive(false);
		show.unavailable = Label(panel.transform, prefix + "Unavailable", 0f, 10f, "Not available yet");
		show.unavailable.enabled = false;
		show.photoPosition = Obj(prefix + "Photo", panel.transform, -300f, 100f).transform;
		show.buttonIconPosition = Obj(prefix + "Icon", panel.transform, -300f, 40f).transform;
		for (int i = 0; i < selectors.Length; i++)
		{
			// Selectors sit 150 apart from x -450, so the six perks span -450 to 300. Each posts
			// the page event with its index, and its hint sprite starts inactive.
			GameObject select = Button(panel.transform, prefix + "-" + selectors[i], -450f + 150f * i, -150f);
			ClickInt(select, page, i);
			BlurgUpgradeData data = abilities ? info.blurgAbilityUpgrades[i] : info.blurgStatUpgrades[i];
			data.hint = Sprite(select.transform, "Hint-" + selectors[i], 0f, 30f, "Hint").gameObject;
			data.hint.SetActive(false);
		}
		// Close posts Lab with int 0 and bool true, which hides the page through Page's hide list.
		ClickInt(Button(panel.transform, prefix + "Close", 450f, 200f), GUIEvent.Lab, 0, true);
	}

	void MakeShop(IAPManager iap)
	{
		GameObject shop = Page("ShopPage", GUIEvent.Menu_IAP_Page);
		UILabel[] snack = { Pack(shop.transform, "BuySnack", -300f, Snack) };
		UILabel[] picnic = { Pack(shop.transform, "BuyPicnic", -100f, Picnic) };
		UILabel[] buffet = { Pack(shop.transform, "BuyBuffet", 100f, Buffet) };
		UILabel[] feast = { Pack(shop.transform, "BuyFeast", 300f, Feast) };
		ClickInt(Button(shop.transform, "ShopClose", 450f, 200f), GUIEvent.Lab, 0, true);

		GameObject prompt = PopupPanel(uiRoot, "BuyMoreFood", 0f, 0f, new GUIEvent[] { GUIEvent.NotEnoughMainCurrency },
			new GUIEvent[] { GUIEvent.DialogNo, GUIEvent.MainCurrency_IAPBought });
		Label(prompt.transform, "NotEnoughText", 0f, 100f, "Not enough food! Get more?");
		BuyMoreFoodPrompt buyMore = prompt.AddComponent<BuyMoreFoodPrompt>();
		// Each IAP label list holds the shop's price label and the prompt's, so both show the same
		// price.
		iap.snackLabels = new UILabel[] { snack[0], Pack(prompt.transform, "BuyMore1000", 0f, Snack) };
		iap.picnicLabels = new UILabel[] { picnic[0], Pack(prompt.transform, "BuyMore5000", 0f, Picnic) };
		iap.buffetLabels = new UILabel[] { buffet[0], Pack(prompt.transform, "BuyMore20000", 0f, Buffet) };
		iap.feastLabels = new UILabel[] { feast[0], Pack(prompt.transform, "BuyMore50000", 0f, Feast) };
		// Find looks up the prompt's buttons by the names Pack gave them. If a name differs, Find
		// returns null and .gameObject throws.
		buyMore.food1000 = prompt.transform.Find("BuyMore1000").gameObject;
		buyMore.food5000 = prompt.transform.Find("BuyMore5000").gameObject;
		buyMore.food20000 = prompt.transform.Find("BuyMore20000").gameObject;
		buyMore.food50000 = prompt.transform.Find("BuyMore50000").gameObject;
		Click(Button(prompt.transform, "NoThanks", 0f, -100f), GUIEvent.DialogNo);

		GameObject dialogObject = Obj("ProgressDialog", uiRoot, 0f, -100f);
		ProgressDialog dialog = dialogObject.AddComponent<ProgressDialog>();
		// The progress dialog starts at Hidden. Its spinner, failed and success sprites all share
		// one spot.
		dialog.panelTween = SlideIn(dialogObject, new Vector3(0f, -100f, 0f));
		dialog.label = Label(dialogObject.transform, "ProgressText", 0f, 0f, "");
		dialog.spinner = Sprite(dialogObject.transform, "Spinner", -150f, 0f, "Spinner");
		dialog.failedSprite = Sprite(dialogObject.transform, "Failed", -150f, 0f, "Cross");
		dialog.successSprite = Sprite(dialogObject.transform, "Success", -150f, 0f, "Tick");
		dialog.graySquare = Sprite(dialogObject.transform, "GraySquare", 0f, 0f, "Grey").gameObject;
		dialog.clear = Button(dialogObject.transform, "ProgressClear", 0f, -50f);
		// The clear button posts ClearProgress with an empty string.
		ClickString(dialog.clear, GUIEvent.ClearProgress, string.Empty);
	}

	static UILabel Pack(Transform parent, string name, float x, string product)
	{
		GameObject button = Button(parent, name, x, 0f);
		ClickString(button, GUIEvent.IAP_Purchase, product);
		return Label(button.transform, name + "Price", 0f, -30f, "");
	}

	void MakeDoublerDialog(FoodDoublerManager doubler)
	{
		// The doubler dialog shows and hides on its own pair of events. The close button posts
		// HideFoodDoubler and also carries the UISprite the manager swaps.
		GameObject panel = PopupPanel(uiRoot, "DoublerDialog", 0f, 0f, new GUIEvent[] { GUIEvent.ShowFoodDoubler }, new GUIEvent[] { GUIEvent.HideFoodDoubler });
		doubler.dialogLabel = Label(panel.transform, "DoublerText", 0f, 60f, "");
		GameObject close = Button(panel.transform, "DoublerClose", 200f, 100f);
		Click(close, GUIEvent.HideFoodDoubler);
		doubler.closeSprite = close.AddComponent<UISprite>();
		GameObject video = Button(panel.transform, "DoublerVideo", 0f, -40f);
		video.AddComponent<FoodDoublerVideoButton>();
		doubler.videoButton = video;
		doubler.standardText = "Watch a video to double your food for an hour?";
		doubler.successText = "Food doubled for the next hour!";
		doubler.failText = "The video didn't finish. Try again?";
		doubler.successSprite = "Tick";
		doubler.failSprite = "Cross";
		doubler.successColor = Color.green;
		doubler.failColor = Color.red;
		doubler.spriteXScale = 1f;
	}

	void MakeSettings()
	{
		GameObject panel = Page("SettingsPage", GUIEvent.Menu_Settings);
		Checkbox(panel.transform, "SoundCheckbox", 60f, GUIEvent.SoundToggle, "SoundMute", "Mute sound");
		Checkbox(panel.transform, "MusicCheckbox", 20f, GUIEvent.MusicToggle, "MusicMute", "Mute music");
		Checkbox(panel.transform, "NotificationsCheckbox", -20f, GUIEvent.ToggleNotifications, "Notifications", "No reminders");
		ClickInt(Button(panel.transform, "SettingsClose", 450f, 200f), GUIEvent.Lab, 0, true);
	}

	static void Checkbox(Transform panel, string name, float y, GUIEvent guiEvent, string key, string text)
	{
		// A 40 by 40 checkbox on UILayer at x -100, with its text at x 0. StateRetainCheckbox ties
		// it to a GUIEvent and a prefs key, and show prints its state as [x] or [ ].
		GameObject g = Obj(name, panel, -100f, y);
		g.layer = UILayer;
		g.AddComponent<BoxCollider>().size = new Vector3(40f, 40f, 1f);
		g.AddComponent<UICheckbox>();
		StateRetainCheckbox retain = g.AddComponent<StateRetainCheckbox>();
		retain.guiEvent = guiEvent;
		retain.key = key;
		Label(panel, name + "Text", 0f, y, text);
	}

	void MakeChallengesPage()
	{
		GameObject panel = Page("ChallengesPage", GUIEvent.Menu_Challenges_Page);
		ChallengeList list = panel.AddComponent<ChallengeList>();
		// The challenge list reuses Rows with the List prefix, so it shares the pause menu's
		// layout.
		Rows(panel.transform, "List", out list.challengeSprites, out list.challengeLabels, out list.challengeRewards);
		ClickInt(Button(panel.transform, "ChallengesClose", 450f, 200f), GUIEvent.Lab, 0, true);
	}

	#endregion
}

/// <summary>
/// Stands in for ticking ClearPrefs' "clear" box in the editor's inspector: the debug way to clear the
/// prefs, offered as a button.
/// </summary>
public class InspectorTick : MonoBehaviour
{
	public ClearPrefs clearPrefs;

	void OnClick()
	{
		// OnClick is a private instance method declared on this type, which is what Commands'
		// Clickable looks for, so this debug button is listed by show and answers click.
		clearPrefs.clear = true;
	}
}

