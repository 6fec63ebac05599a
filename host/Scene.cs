/*
 * Builds the whole scene in code: a camera, a GameController object carrying the game's settings,
 * HUD texts and tutorial, and every prefab the scripts spawn, each wired into the controller's
 * fields. Prefab makes the base object, a rigidbody moving along z plus an optional sphere
 * collider, and registers the top-level ones by name in prefabs. The other helpers each add one
 * script and set its values, and they nest, as in Weapon(Evasive(Prefab(...))). Fill then gives
 * blank, field-named placeholders to texture, sound, style and skin fields that are still null.
 * serverBase and shopInApp are read while Build runs, so set them before calling it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's one scene, built in code as the engine would load it: the camera, the game controller
/// with its HUD, the tutorial, and the prefabs the scripts spawn. Values are the inspector's, read
/// off the scripts and their comments; art and sound are blank placeholders with names.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Build reads this when it makes the version url and Menu's urls: for example "Highscores"
	/// becomes serverBase + "/highscores"; a later change does not reach a scene that is already
	/// built.
	/// </summary>
	public static string serverBase = "http://127.0.0.1:8080";
	/// <summary>
	/// Menu copies this bool into OpenIABShop.shopOpenIAB, so only the value at Build time counts.
	/// </summary>
	public static bool shopInApp;
	/// <summary>
	/// Holds only top-level prefabs, keyed by name; child parts made with a parent are never added,
	/// and a second prefab of the same name would replace the first entry.
	/// </summary>
	public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	/// <summary>
	/// Folder beside the running program; Text reads name + ".txt" from here, and File.ReadAllText
	/// throws if the file is missing.
	/// </summary>
	static readonly string texts = Path.Combine(AppContext.BaseDirectory, "Texts");

	public static void Build()
	{
		// Emptied first so that a second Build does not keep the entries of the previous one.
		prefabs.Clear();
		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		// Places the camera 10 units up and 5 behind the origin, turned 30 degrees about x so that
		// it looks down at the play field.
		camera.transform.position = new Vector3(0, 10, -5);
		camera.transform.rotation = Quaternion.Euler(30, 0, 0);

		GameObject controllerObject = new GameObject("GameController") { tag = "GameController" };
		controllerObject.AddComponent<AudioSource>().clip = new AudioClip("music");
		// Fill runs before the values below are set, so it only touches fields of its four types
		// that the component left null.
		GameController game = Fill(controllerObject.AddComponent<GameController>());
		game.gameVersion = 2.1f;
		game.gameMode = 1;
		game.spawnValues = new Vector3(7, 0, 50);
		game.spawnWait = 0.5f;
		game.startWait = 1;
		game.waveWait = 3;
		game.waveCheck = 15;
		game.gameOverTimeout = 2;
		game.restartInvest = 100;
		game.restartTimeout = 10;
		game.cameraDrift = 30;
		game.gameCamera = camera;
		// displayText takes the GameObject, while the HUD fields set in the loop below take the
		// GUIText component.
		game.displayText = Hud("displayText", "Ready for launch");
		game.tutorialObject = new GameObject("Tutorial");
		game.tutorialObject.AddComponent<AudioSource>();
		Tutorial tutorial = Fill(game.tutorialObject.AddComponent<Tutorial>());
		tutorial.displayTime = 6;
		// Fills slots 1 to 12 and leaves slot 0 unset, so the tutorial array needs at least 13
		// slots or this throws.
		for (int i = 1; i <= 12; i++) tutorial.tutorial[i] = Text("Tutorial" + i);
		tutorial.tutorialTouch = Text("TutorialTouch");
		// Each name must be a public field of GameController: GetField gives null for any other
		// name, and SetValue on that throws. Each field gets its own object with an empty GUIText.
		foreach (string text in new[] { "scoreText", "energyText", "distanceText", "damageText", "restartText", "gameOverText", "framerateText", "rotatorText" })
			typeof(GameController).GetField(text).SetValue(game, Hud(text, string.Empty).GetComponent<GUIText>());
		game.damageText.gameObject.AddComponent<AudioSource>();
		game.energySymbol = new GameObject("energySymbol").AddComponent<GUITexture>();
		game.damageSymbol = new GameObject("damageSymbol").AddComponent<GUITexture>();

		// Speed 0 and radius 0 give a rigidbody at rest and no collider; explosion and treffer are
		// passed to the ships, set pieces and the UFO below.
		GameObject explosion = Prefab("explosion", "Untagged", 0, 0);
		GameObject treffer = Prefab("treffer", "Untagged", 0, 0);
		GameObject iab = Prefab("OpenIABEventManager", "Untagged", 0, 0);
		iab.AddComponent<OpenIABEventManager>();
		// The same Variables object is handed to both the game and the tutorial, so they share its
		// state.
		GameObject variablesObject = Prefab("Variables", "Variables", 0, 0);
		Variables variables = variablesObject.AddComponent<Variables>();
		variablesObject.AddComponent<AdMobPlugin>();
		variables.openIABEventManager = iab;
		variables.admob = true;
		variables.gamestart = true;
		variables.imageOnlineRnd = -2;
		variables.urlVersionController = serverBase + "/version";
		game.variablesPrefab = variablesObject;
		tutorial.variablesPrefab = variablesObject;

		// Player bolts move at +20 along z, away from the camera; enemy bolts at -12, toward the
		// player.
		GameObject bolt = Prefab("bolt", "Bolt", 20, 0.2f);
		GameObject enemyBolt = Prefab("enemyBolt", "EnemyBolt", -12, 0.2f);
		game.ship1 = Ship("ship1", bolt, 10, 0.25f, explosion);
		game.ship2 = Ship("ship2", bolt, 12, 0.2f, explosion);
		// Hazards 1 to 3 move at -5, 4 to 6 at -6 and 7 to 9 at -9; for example i = 5 fails i <=
		// 3, passes i <= 6 and gets -6. Each has radius 0.6 and the tag Asteroid.
		GameObject[] hazards = Enumerable.Range(1, 9).Select(i => Prefab("hazard" + i, "Asteroid", i <= 3 ? -5 : i <= 6 ? -6 : -9, 0.6f)).ToArray();
		foreach (GameObject hazard in hazards)
		{
			RandomRotator rotator = hazard.AddComponent<RandomRotator>();
			rotator.rotation = 1;
			rotator.scaleMin = 0.6f;
			rotator.scaleMax = 1.4f;
		}
		game.hazard1 = hazards[0]; game.hazard2 = hazards[1]; game.hazard3 = hazards[2];
		game.hazard4 = hazards[3]; game.hazard5 = hazards[4]; game.hazard6 = hazards[5];
		game.hazard7 = hazards[6]; game.hazard8 = hazards[7]; game.hazard9 = hazards[8];
		game.energyGreen = Prefab("energyGreen", "EnergyGreen", -5, 0.5f);
		game.energyRed = Prefab("energyRed", "EnergyRed", -5, 0.5f);
		// The prefab speed is 0 here, while EnemyRed sets the controller's own speed to -5.
		game.enemyRed = EnemyRed(Prefab("enemyRed", "Enemy", 0, 0.7f));
		game.enemyBlue = Evasive(Prefab("enemyBlue", "Enemy", -5, 0.7f));
		// The helpers are applied innermost first: a moving prefab, then the dodging script, then
		// a gun firing enemyBolt at rate 1.5.
		game.enemySmart = Weapon(Evasive(Prefab("enemySmart", "Enemy", -4, 0.7f)), enemyBolt, 1.5f);
		game.enemyGold = Evasive(Prefab("enemyGold", "Enemy", -6, 0.7f));
		// The body variants fire at rate 3, and the controller stores their Rigidbody rather than
		// the GameObject.
		game.enemyBodyRed = Weapon(EnemyRed(Prefab("enemyBodyRed", "Enemy", 0, 0.7f)), enemyBolt, 3).rigidbody;
		game.enemyBodyBlue = Weapon(Evasive(Prefab("enemyBodyBlue", "Enemy", -5, 0.7f)), enemyBolt, 3).rigidbody;
		game.missle = Prefab("missle", "Missle", -10, 0.4f);
		game.probe = Prefab("probe", "Probe", 0, 0.6f);
		ProbeController probe = game.probe.AddComponent<ProbeController>();
		probe.rotation = 2;
		probe.speed = -3;
		// Made with the probe as parent, so the smoke gets no rigidbody of its own and is not put
		// in prefabs.
		EngineSmokeController smoke = Prefab("smoke", "Untagged", 0, 0, game.probe).AddComponent<EngineSmokeController>();
		smoke.detailsLevelMin = 2;
		smoke.randomHappening = 2;
		game.cylinder = Prefab("cylinder", "Cylinder", -5, 0.5f);
		game.bubble = Prefab("bubble", "Bubble", -5, 0.5f);
		game.diamond = Prefab("diamond", "Diamond", -5, 0.5f);
		// flash has radius 0 and so no collider; hyperFlash gets one of 0.5.
		game.flash = Flash(Prefab("flash", "Flash", -5, 0), false);
		game.hyperFlash = Flash(Prefab("hyperFlash", "Flash", -5, 0.5f), true);
		// Only the freighters get colliders (radius 3) and the Freighter tag; freighterRight and
		// freighterDeko are the only set pieces with resetGameMode false.
		game.cloud = SetPiece(Prefab("cloud", "Deko", 0, 0), -10, true, treffer, explosion);
		game.invisible = SetPiece(Prefab("invisible", "Deko", 0, 0), -10, true, treffer, explosion);
		game.spaceStationPrefapp = SetPiece(Prefab("spaceStation", "Deko", 0, 0), -8, true, treffer, explosion).rigidbody;
		game.energyStationPrefapp = SetPiece(Prefab("energyStation", "Deko", 0, 0), -8, true, treffer, explosion).rigidbody;
		game.freighterRightPrefapp = SetPiece(Prefab("freighterRight", "Freighter", 0, 3), -6, false, treffer, explosion).rigidbody;
		game.freighterLeftPrefapp = SetPiece(Prefab("freighterLeft", "Freighter", 0, 3), -6, true, treffer, explosion).rigidbody;
		game.freighterDekoPrefapp = SetPiece(Prefab("freighterDeko", "Deko", 0, 0), -6, false, treffer, explosion).rigidbody;
		game.ufoPrefapp = Ufo(enemyBolt, treffer, explosion).rigidbody;
		game.startSound = Prefab("startSound", "Untagged", 0, 0);
		game.startSound.AddComponent<AudioSource>();
		game.highscorePrefapp = Prefab("highscore", "Untagged", 0, 0);
		game.mainMenu = Menu();
		// Second pass at the end: only fields still null get placeholders, so everything set above
		// is kept.
		Fill(game);
	}

	/// <summary>Blank named placeholders for every unset texture, sound, style and skin field.</summary>
	static T Fill<T>(T component) where T : Component
	{
		// Type matching is exact: a field of type Texture named texOk would get new
		// Texture("texOk"), but arrays such as texGameOver are skipped, which is why Menu sets
		// that one itself.
		foreach (FieldInfo f in component.GetType().GetFields())
		{
			// A value that is already set is never replaced.
			if (f.GetValue(component) != null) continue;
			if (f.FieldType == typeof(Texture)) f.SetValue(component, new Texture(f.Name));
			else if (f.FieldType == typeof(AudioClip)) f.SetValue(component, new AudioClip(f.Name));
			else if (f.FieldType == typeof(GUIStyle)) f.SetValue(component, new GUIStyle());
			else if (f.FieldType == typeof(GUISkin)) f.SetValue(component, new GUISkin());
		}
		return component;
	}

	static TextAsset Text(string name)
	{
		// For example, Text("Tutorial3") reads Texts/Tutorial3.txt and names the asset Tutorial3.
		return new TextAsset(name, File.ReadAllText(Path.Combine(texts, name + ".txt")));
	}

	static GameObject Hud(string name, string text)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<GUIText>().text = text;
		return go;
	}

	/// <summary>A prefab with a rigidbody moving at speed along z, and a sphere collider when radius is above 0.</summary>
	static GameObject Prefab(string name, string tag, float speed, float radius, GameObject parent = null)
	{
		GameObject go = EngineHost.Prefab(name, parent);
		go.tag = tag;
		// Only top-level prefabs get a rigidbody and an entry in prefabs; child parts move with
		// their parent.
		if (parent == null)
		{
			go.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, speed);
			prefabs[name] = go;
		}
		// A radius of 0 or below means no collider at all.
		if (radius > 0) go.AddComponent<Collider>().radius = radius;
		return go;
	}

	static GameObject Ship(string name, GameObject bolt, float speed, float fireRate, GameObject explosion)
	{
		GameObject ship = Prefab(name, "Player", 0, 0.6f);
		ship.AddComponent<AudioSource>();
		// The chained assignment makes the same clip both the Animation's clip and start, so the
		// curve set next lands on the clip the Animation holds.
		AnimationClip start = ship.AddComponent<Animation>().clip = new AnimationClip("shipStart", 1.5f);
		start.SetCurve(string.Empty, typeof(PlayerController), "startMovement", 0);
		PlayerController player = ship.AddComponent<PlayerController>();
		player.maneuverSpeed = speed;
		player.tilt = 4;
		// The x limits of ±7 match the hazard spawn width set by spawnValues.x = 7.
		player.boundary = new Boundary { xMin = -7, xMax = 7, zMin = -8, zMax = 16 };
		player.fireRate = fireRate;
		player.tripleFireTimeout = 10;
		// All three shot slots share one bolt prefab.
		player.shot = player.shotRight = player.shotLeft = bolt;
		player.engine = Prefab("engine", "Untagged", 0, 0, ship).AddComponent<ParticleSystem>();
		player.engineSound = Prefab("engineSound", "Untagged", 0, 0, ship);
		player.engineSound.AddComponent<AudioSource>();
		player.engineSound.AddComponent<PlayerEngineSound>();
		player.shotSpawn = Prefab("shotSpawn", "Untagged", 0, 0, ship).transform;
		// Shots leave 1.2 units ahead of the ship along z; enemy guns in Weapon use -1, since they
		// face the player.
		player.shotSpawn.localPosition = new Vector3(0, 0, 1.2f);
		player.flash1 = FlashShip("flash1", ship);
		player.flash2 = FlashShip("flash2", ship);
		// The shield is a child with its own collider of radius 1.2, larger than the ship's 0.6.
		GameObject shield = Prefab("shield", "PlayerShield", 0, 1.2f, ship);
		shield.AddComponent<AudioSource>();
		PlayerShieldController shieldController = shield.AddComponent<PlayerShieldController>();
		shieldController.timeout = 10;
		shieldController.explosion = explosion;
		return ship;
	}

	static GameObject FlashShip(string name, GameObject ship)
	{
		GameObject go = Prefab(name, "Untagged", 0, 0, ship);
		go.AddComponent<AudioSource>();
		FlashShip flash = go.AddComponent<FlashShip>();
		flash.ship = ship;
		flash.size = 0.05f;
		flash.material = new Material("flash");
		return go;
	}

	static GameObject EnemyRed(GameObject go)
	{
		EnemyRedController enemy = go.AddComponent<EnemyRedController>();
		enemy.speed = -5;
		enemy.kippenWait = new Vector2(1, 3);
		enemy.rolleWait = new Vector2(1, 0.1f);
		enemy.kippenWschritt = 0.2f;
		enemy.kippenMax = 20;
		enemy.rolleWschritt = 0.5f;
		enemy.rolleTschritt = 0.1f;
		enemy.fireStopRange = 1.5f;
		return go;
	}

	static GameObject Evasive(GameObject go)
	{
		EvasiveManeuver evasive = go.AddComponent<EvasiveManeuver>();
		evasive.tilt = 10;
		evasive.dodge = 5;
		evasive.smoothing = 7.5f;
		evasive.startWait = new Vector2(0.5f, 1);
		evasive.maneuverTime = new Vector2(1, 2);
		evasive.maneuverWait = new Vector2(1, 2);
		return go;
	}

	static GameObject Weapon(GameObject go, GameObject shot, float fireRate)
	{
		go.AddComponent<AudioSource>();
		WeaponController weapon = go.AddComponent<WeaponController>();
		weapon.shot = shot;
		weapon.fireRate = fireRate;
		weapon.delay = 0.5f;
		weapon.fireStopRange = 1;
		weapon.shotSpawn = Prefab("shotSpawn", "Untagged", 0, 0, go).transform;
		weapon.shotSpawn.localPosition = new Vector3(0, 0, -1);
		return go;
	}

	static GameObject Flash(GameObject go, bool hyper)
	{
		FlashHorizontal flash = go.AddComponent<FlashHorizontal>();
		flash.hyperFlash = hyper;
		flash.hyperFlashMaxDistance = 3;
		flash.size = 0.1f;
		flash.material = new Material("flash");
		return go;
	}

	static GameObject SetPiece(GameObject go, float speed, bool resetGameMode, GameObject treffer, GameObject explosion)
	{
		FreighterController freighter = go.AddComponent<FreighterController>();
		freighter.speed = speed;
		freighter.resetGameMode = resetGameMode;
		freighter.treffer = treffer;
		freighter.playerExplosion = explosion;
		return go;
	}

	static GameObject Ufo(GameObject shot, GameObject treffer, GameObject explosion)
	{
		// The UFO's prefab speed is 0; its motion comes from the controller's speedX and speedZ.
		GameObject go = Prefab("ufo", "Enemy", 0, 2.5f);
		UfoController ufo = go.AddComponent<UfoController>();
		ufo.rotation = 1;
		ufo.speedX = 2;
		ufo.speedZ = -10;
		ufo.range = 5;
		ufo.stopPosition = 14;
		ufo.speedExplosion = 3;
		ufo.damage_rate = 0.05f;
		ufo.scoreHit = 10;
		ufo.scoreFinal = 1000;
		ufo.treffer = treffer;
		ufo.explosion = explosion;
		ufo.bodyTop = Prefab("bodyTop", "Untagged", 0, 0, go);
		ufo.bodyTop.AddComponent<Rigidbody>();
		ufo.bodyDown = Prefab("bodyDown", "Untagged", 0, 0, go);
		ufo.bodyDown.AddComponent<Rigidbody>();
		ufo.bodyDown.AddComponent<AudioSource>();
		ufo.weaponController1 = UfoWeapon("weapon1", go, shot, -2);
		ufo.weaponController2 = UfoWeapon("weapon2", go, shot, 2);
		return go;
	}

	/// <summary>
	/// The two UFO guns sit at x = -2 and x = +2, 2 units toward the player; each gun's own
	/// transform is its shotSpawn, and the method returns the controller, not the object.
	/// </summary>
	static WeaponController UfoWeapon(string name, GameObject ufo, GameObject shot, float x)
	{
		GameObject go = Prefab(name, "Untagged", 0, 0, ufo);
		go.transform.localPosition = new Vector3(x, 0, -2);
		// Prefab gives children no rigidbody, so the gun gets a kinematic one here.
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<AudioSource>();
		WeaponController weapon = go.AddComponent<WeaponController>();
		weapon.shot = shot;
		weapon.fireRate = 2;
		weapon.delay = 1;
		weapon.fireStopRange = 1;
		weapon.shotSpawn = go.transform;
		return weapon;
	}

	static GameObject Menu()
	{
		GameObject go = Prefab("mainMenu", "Untagged", 0, 0);
		MainMenu menu = Fill(go.AddComponent<MainMenu>());
		go.AddComponent<OpenIABShop>().shopOpenIAB = shopInApp;
		// texGameOver0 to texGameOver3; Fill skips array fields, so they are made by hand.
		menu.texGameOver = Enumerable.Range(0, 4).Select(i => new Texture("texGameOver" + i)).ToArray();
		menu.countdownTimeout = 5;
		menu.animationSteptime = 0.5f;
		menu.documentation2 = Text("Documentation2");
		menu.credits1 = Text("Credits1");
		string[] paths = { "Game", "Login", "Account", "Highscores", "ShopConfirm", "ShopId", "Image", "ImageRnd", "NewPlayer", "AdRequest" };
		// Each path gives field "urlOnline" + path and a lower-case url path: "ShopConfirm"
		// becomes serverBase + "/shopconfirm". A field that does not exist makes GetField return
		// null, and SetValue then throws.
		foreach (string path in paths) typeof(MainMenu).GetField("urlOnline" + path).SetValue(menu, serverBase + "/" + path.ToLowerInvariant());
		menu.urlShopZahlformular = serverBase + "/pay";
		return go;
	}
}
