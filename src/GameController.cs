/*
 * Runs one play session in a Unity scene: it reads saved settings, spawns the player ship, sets
 * the HUD size, and then spawns hazards in timed waves or runs a step-by-step tutorial. Score,
 * energy and damage come in through public callbacks such as TargetDestroyed, AddScore,
 * AddSchaden, AddEnergy and AddGimmick, each of which refreshes the matching HUD text. Update
 * picks the next level situation whenever gameMode is negative, ramps gameSpeed, and sways the
 * camera according to damage. The integer gameOver is shared by all coroutines and invoked
 * methods: 0 is playing, 1 is dying, 2 offers a paid restart, 3 offers none, and -1 ends the
 * session and opens the main menu. SpawnWavesChecker watches the wave counter and restarts the
 * SpawnWaves coroutine if the counter stalls.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameController : MonoBehaviour {

	/// <summary>
	/// Found by the "Variables" tag or created from variablesPrefab in Start. Its gamestart and
	/// tutorial flags decide how the session begins, and it supplies the HUD zoom factor.
	/// </summary>
	private Variables variables;
	private Tutorial tutorial;

	private AdMobPlugin admob;

	public GameObject variablesPrefab;
	public GameObject ship1;
	public GameObject ship2;
	public GameObject hazard1;
	public GameObject hazard2;
	public GameObject hazard3;
	public GameObject hazard4;
	public GameObject hazard5;
	public GameObject hazard6;
	public GameObject hazard7;
	public GameObject hazard8;
	public GameObject hazard9;
	public GameObject energyRed;
	public GameObject energyGreen;
	public GameObject enemyRed;
	public GameObject enemyBlue;
	public GameObject enemySmart;
	public GameObject enemyGold;
	public GameObject missle;
	public GameObject probe;
	public GameObject cylinder;
	public GameObject bubble;
	public GameObject diamond;
	public GameObject cloud;
	public GameObject invisible;
	public GameObject flash;
	public GameObject hyperFlash;
	public GameObject mainMenu;
	public GameObject startSound;
	public GameObject highscorePrefapp;
	public GameObject tutorialObject;
	public GameObject displayText;
	public Rigidbody enemyBodyRed;
	public Rigidbody enemyBodyBlue;
	public Rigidbody ufoPrefapp;
	public Rigidbody energyStationPrefapp;
	public Rigidbody spaceStationPrefapp;
	public Rigidbody freighterRightPrefapp;
	public Rigidbody freighterLeftPrefapp;
	public Rigidbody freighterDekoPrefapp;

	public Rigidbody ufo;
	public Rigidbody energyStation;
	public Rigidbody spaceStation;
	public Rigidbody freighterRight;
	public Rigidbody freighterLeft;

	/// <summary>
	/// Instantiated in Start from ship1 or ship2 according to the "ShipType" pref. The shield is
	/// then looked up by tag, so the ship prefab must bring an object tagged "PlayerShield".
	/// </summary>
	private GameObject player;
	private GameObject shield;
	private GameObject enemy;
	private Rigidbody enemyBody;

	/// <summary>
	/// Indexed by situation number. CreateGameMode adds one at index -gameMode each time it
	/// replaces a situation that was marked negative. The tutorial clears index 4 after its cruiser
	/// step.
	/// </summary>
	public int[] gameModeFinished = new int[8];
	/// <summary>
	/// Per-situation thresholds for the extra gold formations, indexed by gameMode 1..7. Index 0 is
	/// never read, because that check requires gameMode &gt; 0. A higher value means a larger wave
	/// number and level are needed.
	/// </summary>
	private int[] gameModeEnemiesGold = new int[] { 0, 17, 13, 17, 10, 15, 25, 13 };

	/// <summary>
	/// 0 during the tutorial, 1..7 while a situation runs, and -n once situation n has ended. A
	/// negative value makes Update pick the next situation.
	/// </summary>
	public int gameMode;
	public Vector3 spawnValues;
	public float spawnWait;
	public float startWait;
	public float waveWait;
	public float waveCheck;

	public GUIStyle boxWindow;
	private Rect restartFrame;

	public GUIText scoreText;
	public GUIText energyText;
	public GUIText distanceText;
	public GUIText damageText;
	public GUIText restartText;
	public GUIText gameOverText;
	public GUIText framerateText;
	public GUIText rotatorText;
	public GUITexture energySymbol;
	public GUITexture damageSymbol;

	public float gameVersion;
	public int gameLevel;

	/// <summary>
	/// Session state: 0 playing, 1 waiting out gameOverTimeout, 2 restart offered, 3 no affordable
	/// restart, -1 finished. Loops and handlers compare against these values.
	/// </summary>
	public int gameOver;
	public float gameOverTimeout;
	public bool gamePauseKey;
	private bool gameEscapeKey;
	public int restartInvest;
	private int restartInvestValue;
	public float restartTimeout;
	private float restartTimer;
	/// <summary>
	/// Last damage colour band (0 green, 1 yellow, 2 red). It lets UpdateSchaden play the warning
	/// sound only when damage rises into a higher band than the one last recorded.
	/// </summary>
	private int schadenLevel;
	public float schadenMax;

	public int waveNumber;
	public int waveDistanceNoShot;
	public int waveDistanceNoShotMax;
	/// <summary>
	/// waveNumber as it stood at the previous SpawnWavesChecker call. An unchanged value means the
	/// wave loop has stalled.
	/// </summary>
	private int waveChecker;
	/// <summary>
	/// Wave number of the last gimmick spawn. CreateGimmick waits 12 - gimmickSub waves after it
	/// before spawning another.
	/// </summary>
	private int gimmickCounter;
	public int gimmickCylinder;
	public int gimmickShield;
	public int gimmickDiamond;

	public int countAsteroid;
	public int countEnemy;
	public int countProbe;
	public int countMissle;
	public int countSchaden;
	public int countEnergy;

	/// <summary>
	/// Negated once the score passes it, so the highscore effect fires only once per session. A
	/// zero highscore never triggers it.
	/// </summary>
	private int highscore;
	public int score;
	private int scoreMultiplier;
	public int energy;
	/// <summary>
	/// Energy gathered since the last destroyed green energy, which TargetDestroyed resets.
	/// energyNoLostMax keeps the best run.
	/// </summary>
	private int energyNoLost;
	public int energyNoLostMax;
	private int energyAdd;
	private int energyStore;
	private float schadenMulti;
	private int gimmickSub;
	private int rebirth;
	private int detailsLevel;
	private bool detailsLevelAuto;
	private float audioVolume;
	private int shipType;
	private int fireButtonValue;
	private int fireButtonDefault;
	private KeyCode restartButton;

	public GameObject gameCamera;
	public float cameraDrift;
	public float schaden;
	public float gameSpeed;
	public string messageText;
	private float schadenRotator;
	public float cameraRotation;
	private float cameraDirection;
	/// <summary>
	/// Running sum used as a framerate average. Each frame removes 1% and adds the current fps, so
	/// it settles near 100 times the average fps; 10000 starts it at 100 fps.
	/// </summary>
	private float cameraFramerate100;
	private float timeStart;

	/// <summary>
	/// The order matters: Variables must exist before the prefs and zoom are read, and the player
	/// must be instantiated before the shield is found by tag. Spawning starts last, either as the
	/// tutorial or as normal waves with the stall checker.
	/// </summary>
	void Start (){
		GameObject variablesObject = GameObject.FindWithTag ("Variables");
		if (variablesObject != null){
			variables = variablesObject.GetComponent <Variables>();
		}
		if (variables == null){
			variablesObject = Instantiate (variablesPrefab) as GameObject;
			variables = variablesObject.GetComponent <Variables>();
		}

		// variablesObject may be the found Variables object or the new instance. The AdMob
		// component is expected on it.
		admob = variablesObject.GetComponent<AdMobPlugin>(); if (admob.initiated) admob.BannerVisible (false);

		timeStart = Time.time;
		cameraRotation = 0;
		cameraDirection = 1;
		cameraFramerate100 = 10000;
		gameOverText.text = string.Empty;
		restartText.text = string.Empty;
		score = 0;
		energy = 0;
		energyNoLost = 0;
		energyNoLostMax = 0;
		schaden = 0;
		schadenRotator = schaden;
		schadenLevel = 0;
		schadenMax = 0;
		waveNumber = 0;
		waveChecker = 0;
		waveDistanceNoShot = 0;
		waveDistanceNoShotMax = 0;
		gimmickCounter = 0;
		gimmickCylinder = 0;
		gimmickShield = 0;
		gimmickDiamond = 0;
		countAsteroid = 0;
		countEnemy = 0;
		countProbe = 0;
		countMissle = 0;
		countSchaden = 0;
		countEnergy = 0;
		gameSpeed = 1;
		
		// Refreshes the HUD right after the counters are zeroed, so no stale values from the scene
		// setup remain on screen.
		UpdateScore (); UpdateEnergy (); UpdateDistance (); UpdateSchaden ();
		gameOver = 0;
		rebirth = 0;
		gamePauseKey = false;
		gameEscapeKey = false;
		audioVolume = audio.volume;

		// A stored value of 1 maps restart to joystick button 1; any other value, including the
		// default 2, maps it to button 0.
		fireButtonDefault = 2;
		fireButtonValue = PlayerPrefs.GetInt("FireButton", fireButtonDefault);
		if (fireButtonValue == 1){
			restartButton = KeyCode.JoystickButton1;
		} else {
			restartButton = KeyCode.JoystickButton0;
		}
		shipType = PlayerPrefs.GetInt("ShipType", 1);
		if (shipType == 1){
			player = Instantiate(ship1) as GameObject;
		} else if (shipType == 2){
			player = Instantiate(ship2) as GameObject;
		}
		shield = GameObject.FindWithTag ("PlayerShield");
		SetPlayerShield(false);

		// The game counter is only incremented for real sessions, not for the start-screen run
		// that has gamestart set.
		if (variables.gamestart == false){
			int anzGames = PlayerPrefs.GetInt("AnzGames", 0);
			PlayerPrefs.SetInt("AnzGames", anzGames + 1);
		}
		gameLevel = PlayerPrefs.GetInt("GameLevel", 1);
		highscore = PlayerPrefs.GetInt("Highscore", 0);
		scoreMultiplier = PlayerPrefs.GetInt("Multiplier", 1);
		energyAdd = PlayerPrefs.GetInt("EnergyAdd", 0);
		energyStore = PlayerPrefs.GetInt("EnergyStore", 0);
		schadenMulti = PlayerPrefs.GetFloat("SchadenMulti", 1);
		gimmickSub = PlayerPrefs.GetInt("GimmickSub", 0);
		detailsLevel = PlayerPrefs.GetInt("DetailsLevel", 2);
		detailsLevelAuto = false;
		// A details level of 3 means automatic. The level actually used then comes from
		// "DetailsLevelAuto", and auto-lowering stays enabled only while that stored level is
		// above 0.
		if (detailsLevel == 3){
			detailsLevel = PlayerPrefs.GetInt("DetailsLevelAuto", 2);
			if (detailsLevel > 0){
				detailsLevelAuto = true;
			}
		}

		InitSize ();
		
		Screen.showCursor = false;
		// Places nine decorative asteroids at z = 10..90 in steps of 10, so the field is not empty
		// before the first wave arrives.
		SpawnWavesStartsequence ();
		Invoke ("GameSoundStart", 0.2f);
		
		// In the start-screen run the HUD text is hidden and GameFirstStart jumps to the main menu
		// after 5 s. Otherwise the music starts after 2 s.
		if (variables.gamestart){
			displayText.SetActive (false);
			Invoke ("GameFirstStart", 5f);
		} else {
			Invoke ("GameMusicStart", 2f);
		}
		
		if (variables.tutorial){
			gameMode = 0;
			gameOverText.text = "Tutorial";
			tutorial = tutorialObject.GetComponent <Tutorial>();
			StartCoroutine (SpawnWavesTutorial ());
		} else {
			// CreateGameMode receives the inspector value of gameMode here, and the tutorial
			// object is destroyed because it will not be used.
			CreateGameMode (gameMode);
			Destroy (tutorialObject);
			StartCoroutine (SpawnWaves ());
			// The first stall check comes after two periods, giving SpawnWaves time to advance
			// waveNumber at least once.
			InvokeRepeating ("SpawnWavesChecker", waveCheck * 2, waveCheck);
		}
	}

	/// <summary>
	/// Scales every HUD element by the zoom factor. For example, a factor of 2 gives the score text
	/// font size 44 and offset (20, -16).
	/// </summary>
	void InitSize (){
		float factor = variables.CalculateZoom();
		scoreText.fontSize = (int)(22 * factor);
		scoreText.pixelOffset = new Vector2(10 * factor, -8 * factor);
		energyText.fontSize = (int)(17 * factor);
		energyText.pixelOffset = new Vector2(28 * factor, -32 * factor);
		damageText.fontSize = (int)(22 * factor);
		damageText.pixelOffset = new Vector2(-34 * factor, -8 * factor);
		distanceText.fontSize = (int)(17 * factor);
		distanceText.pixelOffset = new Vector2(-10 * factor, -32 * factor);
		gameOverText.fontSize = (int)(25 * factor);
		restartText.fontSize = (int)(16 * factor);
		energySymbol.pixelInset = new Rect(0 , -57 * factor, 32 * factor, 32 * factor);
		damageSymbol.pixelInset = new Rect(-25 * factor, -27 * factor, 16 * factor, 16 * factor);
		boxWindow.fontSize = (int)(28 * factor);
		// The restart box is a square of 50*factor, centred horizontally and 70*factor below the
		// screen centre. With factor 2 on 1920x1080 that gives (910, 630, 100, 100).
		float width = 50 * factor;
		float height = 50 * factor;
		float x = (Screen.width - width) / 2;
		float y = (Screen.height - height) / 2;
		restartFrame = new Rect (x, y + (70 * factor), width, height);
	}

	/// <summary>
	/// The restart countdown box is drawn only while a restart is offered (gameOver == 2).
	/// </summary>
	void OnGUI (){
		if (gameOver == 2){
			GameOverGui ();
		}
	}

	void Update (){
		// CameraRotation returns true only when there was drift this frame, so the camera
		// transform is only rewritten while it actually sways.
		if (CameraRotation ()) {
			gameCamera.transform.rotation = Quaternion.Euler (30, 0, cameraRotation);
		}
		if (Input.GetKey (KeyCode.Escape)){
			// gameEscapeKey latches after the first press and is never cleared here, so Escape
			// ends the session at most once.
			if (gameEscapeKey == false){
				GameFirstStart ();
				gameEscapeKey = true;
			}
		}
		if (Input.GetKey ("p") || Input.GetKey (KeyCode.Pause)){
			// Edge-triggered: GamePause runs once per press, because gamePauseKey only clears when
			// both keys are released.
			if (gamePauseKey == false){
				GamePause ();
				gamePauseKey = true;
			}
		} else {
			gamePauseKey = false;
		}
		if (gameOver != 0){
			if (gameOver == 2 && (Input.GetKey ("r") || Input.GetKey (restartButton))){
				GameOverRestart ();
			}
			// Subtracting audioVolume per second fades the music from its start volume to silence
			// in about one second after game over.
			audio.volume = Mathf.Clamp(audio.volume - (audioVolume * Time.deltaTime), 0, 1);
		}
		// Speed grows linearly with time played and caps at 2 after 400 s; for example, 200 s
		// gives 1.5. SpawnWaves divides its pause between waves by this value.
		gameSpeed = 1 + (Time.time - timeStart) / 400;
		if (gameSpeed > 2){
			gameSpeed = 2;
		}
		if (gameMode < 0 && gameOver == 0){
			// The integer overload returns 0..6, so each of the seven situations has equal odds.
			float mode = UnityEngine.Random.Range (0, 7);
			// The first five waves always get situation 1.
			if (waveNumber <= 5){
				mode = 0;
			}
			// Situations 1 and 5 may follow themselves. For the others, drawing the situation that
			// just ended returns without change, and the next frame draws again.
			if (mode < 1){
				CreateGameMode (1);
				return;
			}
			if (mode < 2){
				if (gameMode != -2){
					CreateGameMode (2);
				}
				return;
			}
			if (mode < 3){
				if (gameMode != -3){
					CreateGameMode (3);
				}
				return;
			}
			if (mode < 4){
				if (gameMode != -4){
					CreateGameMode (4);
				}
				return;
			}
			if (mode < 5){
				CreateGameMode (5);
				return;
			}
			if (mode < 6){
				if (gameMode != -6){
					CreateGameMode (6);
				}
				return;
			}
			if (mode < 7){
				if (gameMode != -7){
					CreateGameMode (7);
				}
				return;
			}
		}
	}

	/// <summary>
	/// Each pass is one wave: it raises the distance counters, may add a missile burst and a gold
	/// formation, spawns the current situation's pattern, then waits waveWait/gameSpeed. It keeps
	/// running during gameOver 1..3 and exits only at -1.
	/// </summary>
	IEnumerator SpawnWaves (){
		while (gameOver >= 0){
			waveNumber ++;
			waveDistanceNoShot ++;
			if (waveDistanceNoShot > waveDistanceNoShotMax){
				waveDistanceNoShotMax ++;
			}
			UpdateDistance ();
			Debug.Log ("SpawnWaves No. " + waveNumber);
			
			// Missle Hailstorm (Glacial crystals)
			if (gameOver == 0 && gameMode > 0){
				// With the int overload the draw is 0..n-1 for n = waveNumber capped at 40. It can
				// exceed 20 from wave 22 on, and at wave 40 or later 19 of 40 draws pass.
				if (UnityEngine.Random.Range (0, Mathf.Clamp (waveNumber, 0, 40)) > 20){
					// The upper bound is drawn again on every pass of the loop, so the burst
					// length is not fixed in advance.
					for (int i = 0; i < UnityEngine.Random.Range (1, 4); i ++){
						// During the cruiser situation the burst stops while the cruiser is still
						// in the far half of the spawn depth.
						if (gameMode == 4 && ufo.rigidbody.position.z > spawnValues.z / 2){
							break;
						}
						CreateMissle ();
						yield return new WaitForSeconds (spawnWait);
					}
				}
			
				// Fast enemy formations
				if (UnityEngine.Random.Range (0, Mathf.Clamp (waveNumber, 0, 20)) > gameModeEnemiesGold [gameMode] - gameLevel / 4){
					yield return new WaitForSeconds (spawnWait);
					StartCoroutine (SpawnWavesEnemiesGold ());
					yield return new WaitForSeconds (spawnWait);
				}
			}
			
			// Levelsituations
			switch (gameMode){
				// Meteorstorm (Asteroidsstorm)
				case 1:
					// mode 0 (one in three) allows blue enemies among the asteroids; forcing mode
					// 3 in waves 1..5 rules them out.
					int mode = UnityEngine.Random.Range (0, 3);
					if (waveNumber <= 5){
						mode = 3;
					}
					for (int i = 0; i < UnityEngine.Random.Range(4 + gameLevel / 3, 16); i++){
						Vector3 spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
						Quaternion spawnRotation = Quaternion.identity;
						// Two asteroids always flank the lane, one at x in [-50,-10) and one in
						// [10,50), on every pass in addition to the centre spawn.
						CreateAsteroid(1, UnityEngine.Random.Range(-50, -10));
						CreateAsteroid(1, UnityEngine.Random.Range(10, 50));
						// CreateGimmick returns true when it placed something, and the centre
						// spawn is then skipped for this pass.
						if (!CreateGimmick()){
							if (mode < 1 && UnityEngine.Random.Range(0, 4) < 1){
								Instantiate(enemyBlue, spawnPosition, spawnRotation);
							}else
							{
								// Int draw 0..14: 0..11 asteroid (12 of 15), 12..13 green energy,
								// 14 red energy.
								float random = UnityEngine.Random.Range (0, 15);
								if (random < 12){ CreateAsteroid(1, UnityEngine.Random.Range(-spawnValues.x, spawnValues.x)); }
								else { if (random < 14){ Instantiate(energyGreen, spawnPosition, spawnRotation); } else { Instantiate(energyRed, spawnPosition, spawnRotation); } }
							}
						}
						yield return new WaitForSeconds (spawnWait);
					}
					break;
					
				// Enemy formation	
				case 2:
					mode = UnityEngine.Random.Range (0, 2);
					// One enemy type is chosen per wave, so the whole formation is either blue or
					// red.
					if (mode < 1){ enemy = enemyBlue; enemyBody = enemyBodyBlue; }
					else { enemy = enemyRed; enemyBody = enemyBodyRed; }
					for (int i = 0; i < UnityEngine.Random.Range(4 + gameLevel / 3, 12); i++){
						Vector3 spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
						Quaternion spawnRotation = Quaternion.identity;
						if (!CreateGimmick()){
							// Int draw 0..11: 0-1 plain enemy, 2-3 armed rigidbody enemy, 4-6
							// green, 7-8 red, 9-11 nothing.
							float random = UnityEngine.Random.Range (0, 12);
							if (random < 2){
								Instantiate(enemy, spawnPosition, spawnRotation);
							} else if (random < 4){
								Rigidbody clone = (Rigidbody) Instantiate(enemyBody, spawnPosition, spawnRotation);
								// The armed clone's fire rate falls with level; for example, level
								// 10 gives 3 - 1 = 2.
								clone.GetComponent<WeaponController>().fireRate = 3 - gameLevel / 10f;
							} else if (random < 7){
								Instantiate(energyGreen, spawnPosition, spawnRotation);
							} else if (random < 9){
								Instantiate(energyRed, spawnPosition, spawnRotation);
							}
						}
						yield return new WaitForSeconds (spawnWait);
					}
					break;
					
				case 3:
					mode = UnityEngine.Random.Range (0, 3);
					for (int i = 0; i < UnityEngine.Random.Range(4 + gameLevel / 3, 16); i++){
						Vector3 spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
						Quaternion spawnRotation = Quaternion.identity;
						CreateAsteroid(2, UnityEngine.Random.Range(-50, -10));
						CreateAsteroid(2, UnityEngine.Random.Range(10, 50));
						if (!CreateGimmick()){
							if (mode < 1 && UnityEngine.Random.Range (0, 4) < 1){
								Instantiate(enemyBlue, spawnPosition, spawnRotation);
							} else {
								float random = UnityEngine.Random.Range (0, 15);
								if (random < 12){ CreateAsteroid(2, UnityEngine.Random.Range(-spawnValues.x, spawnValues.x)); }
								else { if (random < 14){ Instantiate(energyGreen, spawnPosition, spawnRotation); } else { Instantiate(energyRed, spawnPosition, spawnRotation); } }
							}
						}
						yield return new WaitForSeconds (spawnWait);
					}
					break;
					
				// Energiecruiser
				case 4:
					// While the cruiser is farther out than the spawn line plus the distance it
					// covers in four spawn waits, normal enemies and energy spawn. After that,
					// spawns come from the cruiser's own position.
					if (ufo.rigidbody.position.z > spawnValues.z + spawnWait * 4 * - ufo.rigidbody.velocity.z){
						for (int i = 0; i < UnityEngine.Random.Range(2, 4); i++){
							Vector3 spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
							Quaternion spawnRotation = Quaternion.identity;
							if (!CreateGimmick()){
								float random = UnityEngine.Random.Range (0, 12);
								if (random < 4){ Instantiate(enemyBlue, spawnPosition, spawnRotation); }
								else { if (random < 7){ Instantiate(energyGreen, spawnPosition, spawnRotation); } else { if (random < 9){ Instantiate(energyRed, spawnPosition, spawnRotation); } } }
							}
							yield return new WaitForSeconds (spawnWait);
						}
					} else {
						for (int i = 0; i < UnityEngine.Random.Range(2, 5); i++){
							// Rechecked on every pass, because gameMode can change to a negative
							// value while this coroutine is waiting.
							if (gameMode == 4){
								Quaternion spawnRotation = Quaternion.identity;
								// Three in four passes spawn a smart enemy 10 units ahead of the
								// cruiser, and one in four a red energy just behind it. Each
								// happens only while the cruiser is slow enough and closer than z
								// = 50.
								if (UnityEngine.Random.Range (0, 4) < 3){
									if (ufo.rigidbody.velocity.z > - 3){
										if (ufo.rigidbody.position.z < 50){
											Vector3 spawnPosition = new Vector3 (ufo.rigidbody.position.x, spawnValues.y, ufo.rigidbody.position.z + 10);
											Instantiate(enemySmart, spawnPosition, spawnRotation);
										}
									}
								} else {
									if (ufo.rigidbody.velocity.z > - 5){
										if (ufo.rigidbody.position.z < 50){
											Vector3 spawnPosition = new Vector3 (ufo.rigidbody.position.x, spawnValues.y, ufo.rigidbody.position.z - 1.65f);
											Instantiate(energyRed, spawnPosition, spawnRotation);
										}
									}
								}
								yield return new WaitForSeconds (spawnWait);
							}
						}
					}
					break;
			
			// Energystation
			case 5:
				mode = UnityEngine.Random.Range (0, 3);
				// Blue enemies are picked only while the station is still beyond the spawn line,
				// and then with odds of 2 in 3; otherwise the wave uses red enemies.
				if (mode < 2 && energyStation.rigidbody.position.z > spawnValues.z){ enemy = enemyBlue; enemyBody = enemyBodyBlue; }
				else { enemy = enemyRed; enemyBody = enemyBodyRed; }
				for (int i = 0; i < UnityEngine.Random.Range(4 + gameLevel / 5, 12); i++){
					Vector3 spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
					Quaternion spawnRotation = Quaternion.identity;
					if (!CreateGimmick()){
						float random = UnityEngine.Random.Range (0, 12);
						if (random < 2){
							Instantiate(enemy, spawnPosition, spawnRotation);
						} else if (random < 4){
							Rigidbody clone = (Rigidbody) Instantiate(enemyBody, spawnPosition, spawnRotation);
							clone.GetComponent<WeaponController>().fireRate = 3 - gameLevel / 10f;
						} else if (random < 7){
							Instantiate(energyGreen, spawnPosition, spawnRotation);
						} else if (random < 9){
							Instantiate(energyRed, spawnPosition, spawnRotation);
						}
					}
					yield return new WaitForSeconds (spawnWait);
				}
				break;
			
			// Hyperspace
			case 6:
				mode = UnityEngine.Random.Range (0, 2);
				// Hyperspace waves run 6..23 passes with half the usual spawn wait.
				for (int i = 0; i < UnityEngine.Random.Range(6, 24); i++){
					Vector3 spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
					Quaternion spawnRotation = Quaternion.identity;
					CreateAsteroid(3, UnityEngine.Random.Range(-50, -10));
					CreateAsteroid(3, UnityEngine.Random.Range(10, 50));
					if (!CreateGimmick()){
						// In one wave of two, a pass may place two green energies on overlapping
						// halves of the lane and join them with a flash. Its x scale is 0.666
						// times their x distance, so points 6 apart give 3.996.
						if (mode < 1 && UnityEngine.Random.Range (0, 4) < 1){
							spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x, spawnValues.x / 2), spawnValues.y, spawnValues.z);
							GameObject point1 = Instantiate(energyGreen, spawnPosition, spawnRotation) as GameObject;
							yield return new WaitForSeconds (spawnWait / 2);
							spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x / 2, spawnValues.x), spawnValues.y, spawnValues.z);
							GameObject point2 = Instantiate(energyGreen, spawnPosition, spawnRotation) as GameObject;
							// The flash sits at the midpoint of the two energies, read after the
							// half wait so the first one has already moved.
							spawnPosition = new Vector3 ((point1.rigidbody.position.x + point2.rigidbody.position.x) / 2, spawnValues.y, (point1.rigidbody.position.z + point2.rigidbody.position.z) / 2);
							GameObject flashBody = Instantiate(flash, spawnPosition, Quaternion.Euler (0, -15, 0)) as GameObject;
							flashBody.transform.localScale = new Vector3 (Mathf.Abs (point2.rigidbody.position.x - point1.rigidbody.position.x) * 0.666f, 1, 0.5f);
							FlashHorizontal flashController = flashBody.GetComponent <FlashHorizontal>();
							flashController.point1 = point1;
							flashController.point2 = point2;
						} else {
							// Int draw 0..15: 0..11 asteroid, 12 green, 13..14 red, 15 a probe
							// raised by 0.5.
							float random = UnityEngine.Random.Range (0, 16);
							if (random < 12){ CreateAsteroid(3, UnityEngine.Random.Range(-spawnValues.x, spawnValues.x)); }
							else { if (random < 13){ Instantiate(energyGreen, spawnPosition, spawnRotation); } else { if (random < 15){ Instantiate(energyRed, spawnPosition, spawnRotation); } else {
								spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y + 0.5f, spawnValues.z);
								Instantiate(probe, spawnPosition, spawnRotation);
							}}}
						}
					}
					yield return new WaitForSeconds (spawnWait * 0.5f);
				}
				break;
				
			// Golden formation
			case 7:
				mode = UnityEngine.Random.Range (0, 2);
				if (mode < 1){ enemy = enemyGold; }
				else { enemy = enemyRed; enemyBody = enemyBodyRed; }
				for (int i = 0; i < UnityEngine.Random.Range(3 + gameLevel / 3, 11); i++){
					// The lane is narrowed by 3 on each side so formation members stay clear of
					// the edges.
					Vector3 spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x + 3, spawnValues.x - 3), spawnValues.y, spawnValues.z);
					Quaternion spawnRotation = Quaternion.identity;
					if (!CreateGimmick()){
						float random = UnityEngine.Random.Range (0, 14);
						if (random < 2){
							Instantiate(enemy, spawnPosition, spawnRotation);
						} else if (random < 4){
							if (enemy == enemyGold){
								Instantiate(enemy, spawnPosition, spawnRotation);
							} else {
								Rigidbody clone = (Rigidbody) Instantiate(enemyBody, spawnPosition, spawnRotation);
								clone.GetComponent<WeaponController>().fireRate = 3 - gameLevel / 10f;
							}
						} else if (random < 7){
							Instantiate(energyGreen, spawnPosition, spawnRotation);
						} else if (random < 8){
							Instantiate(energyRed, spawnPosition, spawnRotation);
						} else if (random < 11 ){
							if (UnityEngine.Random.Range (0, 2) < 1){
								spawnPosition.x = UnityEngine.Random.Range (15f, 16f);
							} else {
								spawnPosition.x = UnityEngine.Random.Range (-15f, -16f);
							}
							Instantiate(enemyGold, spawnPosition, spawnRotation);
						}
					}
					yield return new WaitForSeconds (spawnWait);
				}
				break;
			}

			// Faster play shortens the gap; at gameSpeed 2 the pause is waveWait/2.
			yield return new WaitForSeconds (waveWait / gameSpeed);
		}
		Debug.Log ("Exit SpawnWaves");
	}
	
	/// <summary>
	/// Runs every waveCheck seconds. If waveNumber has not moved since the last call, a fresh
	/// SpawnWaves is started. After the session ends (gameOver &lt; 0) it cancels all invokes on
	/// this component.
	/// </summary>
	void SpawnWavesChecker (){
		if (gameOver == 0){
			Debug.Log ("SpawnWavesChecker: " + waveNumber);
			if (waveNumber == waveChecker){
				StartCoroutine (SpawnWaves ());
				Debug.Log ("SpawnWavesChecker Fehlerfall detektiert!!!");
			}
			waveChecker = waveNumber;
		} else if (gameOver < 0){
			CancelInvoke ();
		}
	}

	/// <summary>
	/// Sends 2..4 gold enemies from one side, x = 50 when richtung &gt; 10 and -50 otherwise,
	/// skipping a slot when a large object of the current situation sits where their path crosses.
	/// </summary>
	IEnumerator SpawnWavesEnemiesGold(){
		bool activ = true;
		float stFlug = 8;
		float stAbstand = 3;
		int anz = UnityEngine.Random.Range(2, 5);
		float richtung = UnityEngine.Random.Range (0f, 20f);
		// A pair (anz 2) waits one spawn interval before the first enemy.
		if (anz < 3){
			yield return new WaitForSeconds (spawnWait / gameSpeed);
		}
		for (int i = 0; i < anz; i ++){
			// Only case 2 resets activ on each pass. In the other cases, once a slot is blocked,
			// the rest of this formation is blocked too.
			switch (gameMode){
				case 2:
					activ = true;
					// The station blocks when its z lies within ±3 of 30 or 48, and from the right
					// side also of 12 or 66. For example, z = 31 blocks, z = 35 does not.
					if (spaceStation.position.z < 22 + stFlug + stAbstand) {
						if (spaceStation.position.z > 22 + stFlug - stAbstand) {
							activ = false;
						}
					}
					if (spaceStation.position.z < 40 + stFlug + stAbstand){
						if (spaceStation.position.z > 40 + stFlug - stAbstand) {
							activ = false;
						}
					}
					if (richtung > 10){
						if (spaceStation.position.z < 4 + stFlug + stAbstand){
							if (spaceStation.position.z > 4 + stFlug - stAbstand) {
								activ = false;
							}
						}
						if (spaceStation.position.z < 58 + stFlug + stAbstand) {
							if (spaceStation.position.z > 58 + stFlug - stAbstand) {
								activ = false;
							}
						}
					}
					break;
				
				case 4:
					// In the other situations the blocker is simply proximity: the cruiser inside
					// z 100, the station inside 60, or the freighter on the chosen side between 22
					// and 65.
					if (ufo.rigidbody.position.z < 100){
						activ = false;
					}
					break;
				
				case 5:
					if (energyStation.rigidbody.position.z < 60){
						activ = false;
					}
					break;
			
				case 7:
					if (richtung > 10){
						if (freighterRight){
							if (freighterRight.position.z < 65){
								if (freighterRight.position.z > 22){
									activ = false;
								}
							}
						}
					} else {
						if (freighterLeft){
							if (freighterLeft.position.z < 65){
								if (freighterLeft.position.z > 22){
									activ = false;
								}
							}
						}
					}
					break;
			}

			Vector3 spawnPosition; Quaternion spawnRotation;
			if (richtung > 10){
				spawnPosition = new Vector3 (50, spawnValues.y, 40);
				spawnRotation = Quaternion.Euler (0, 90, 0);
			} else {
				spawnPosition = new Vector3 (-50, spawnValues.y, 40);
				spawnRotation = Quaternion.Euler (0, -90, 0);
			}
			if (activ){
				Instantiate(enemyGold, spawnPosition, spawnRotation);
			}
			yield return new WaitForSeconds (spawnWait / gameSpeed);
		}
	}
	
	/// <summary>
	/// Walks through 12 steps (0..11). Each step calls tutorial.MenuInit, spawns its objects, waits
	/// waveWait*3 and then waits out any game over. It then either repeats the step or advances
	/// when the step's counter shows the task done. Afterwards it resets the session and hands over
	/// to SpawnWaves.
	/// </summary>
	IEnumerator SpawnWavesTutorial (){
		Quaternion spawnRotation = Quaternion.identity;
		int tutorialMode = 0;

		yield return new WaitForSeconds (waveWait);
		gameOverText.text = string.Empty;
		yield return new WaitForSeconds (waveWait / 2);
		
		while (gameOver >= 0 && tutorialMode < 12){
			Debug.Log ("Tutorial: " + tutorialMode);
			tutorial.MenuInit (tutorialMode);
			Vector3 spawnPosition;
			switch (tutorialMode){
				case 0: break;
				
				case 1:
					for (int i = 0; i < 4; i ++){
						CreateAsteroid(1, UnityEngine.Random.Range(-spawnValues.x, spawnValues.x));
						yield return new WaitForSeconds (spawnWait);
					}
					break;
					
				case 2:
					for (int i = 0; i < 3; i ++){
						spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
						Instantiate(energyGreen, spawnPosition, spawnRotation);
						yield return new WaitForSeconds (spawnWait);
					}
					break;
					
				case 3:
					// Cleared before the red energies appear, so step 3 only passes if no damage
					// is taken during it.
					countSchaden = 0;
					for (int i = 0; i < 3; i ++){
						spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
						Instantiate(energyRed, spawnPosition, spawnRotation);
						yield return new WaitForSeconds (spawnWait);
					}
					break;
					
				case 4:
					spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
					Instantiate(cylinder, spawnPosition, spawnRotation);
					break;
					
				case 5:
					spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
					Instantiate(bubble, spawnPosition, spawnRotation);
					break;
					
				case 6:
					spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
					Instantiate(diamond, spawnPosition, spawnRotation);
					break;
					
				case 7:
					for (int i = 0; i < 2; i ++){
						spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
						Instantiate(enemyBlue, spawnPosition, spawnRotation);
						yield return new WaitForSeconds (spawnWait);
					}
					break;
					
				case 8:
					for (int i = 0; i < 3; i ++){
						spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
						Instantiate(enemyRed, spawnPosition, spawnRotation);
						yield return new WaitForSeconds (spawnWait);
					}
					break;
					
				case 9:
					spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x, 0), spawnValues.y + 0.5f, spawnValues.z);
					Instantiate(probe, spawnPosition, spawnRotation);
					yield return new WaitForSeconds (spawnWait);
					spawnPosition = new Vector3 (UnityEngine.Random.Range(0,  spawnValues.x), spawnValues.y + 0.5f, spawnValues.z);
					Instantiate(probe, spawnPosition, spawnRotation);
					break;
			
				case 10:
					CreateMissle();
					yield return new WaitForSeconds (spawnWait * 2);
					CreateMissle();
					break;
					
				case 11:
					CreateGameMode (4);
					break;
			}

			yield return new WaitForSeconds (waveWait * 3);

			// Holds the step while the player is dead or choosing a restart; GameOverRestart sets
			// gameOver back to 0.
			while (gameOver > 0){
				yield return new WaitForSeconds (waveWait);
			}

			// After a restart, steps 0..10 are repeated instead of judged; step 11 is judged as
			// usual.
			if (rebirth > 0 && tutorialMode < 11){
				rebirth = 0;
			} else {
				// Steps 0, 10 and 11 have no check and always advance. Counted tasks clear their
				// counter, so a retry starts from zero.
				bool taskFinished = true;
				switch (tutorialMode){
					case 1:
						if (countAsteroid < 4) {taskFinished = false;}
						countAsteroid = 0;
						break;
					case 2:
						if (countEnergy < 3) {taskFinished = false;}
						countEnergy = 0;
						break;
					case 3:
						if (countSchaden > 0) {taskFinished = false;}
						countSchaden = 0;
						break;
					case 4:
						if (gimmickCylinder == 0) {taskFinished = false;}
						break;
					case 5:
						if (gimmickShield == 0) {taskFinished = false;}
						break;
					case 6:
						if (gimmickDiamond == 0) {taskFinished = false;}
						break;
					case 7:
						if (countEnemy < 2) {taskFinished = false;}
						countEnemy = 0;
						break;
					case 8:
						if (countEnemy < 3) {taskFinished = false;}
						countEnemy = 0;
						break;
					case 9:
						if (countProbe < 2) {taskFinished = false;}
						countProbe = 0;
						break;
				}
				if (taskFinished){
					tutorialMode ++;
				}
			}
		}

		// Skipped if the session ended. Otherwise it waits until the cruiser situation from step
		// 11 has stopped (gameMode no longer 4), then clears the tutorial scores and starts the
		// normal waves with the stall checker.
		if (gameOver >= 0){
			while (gameMode == 4){
				yield return new WaitForSeconds (waveWait);
			}
			tutorial.MenuInit (tutorialMode);
			yield return new WaitForSeconds (waveWait);
			variables.tutorial = false;
			score = 0;
			energy = 0;
			energyNoLost = 0;
			rebirth = 0;
			countAsteroid = 0;
			countEnemy = 0;
			countProbe = 0;
			countMissle = 0;
			gimmickCylinder = 0;
			gimmickShield = 0;
			gimmickDiamond = 0;
			gameModeFinished [4] = 0;
			UpdateScore ();
			UpdateEnergy ();
			timeStart = Time.time;
			StartCoroutine (SpawnWaves ());
			InvokeRepeating ("SpawnWavesChecker", waveCheck * 2, waveCheck);
		}
		Debug.Log ("Exit SpawnWavesTutorial");
	}

	void SpawnWavesStartsequence (){
		// The x ranges give one asteroid per depth; the last seven alternate left and right at
		// widening distance.
		CreateAsteroidStartsequence (UnityEngine.Random.Range(2.2f, 5), 10);
		CreateAsteroidStartsequence (UnityEngine.Random.Range(5, 10), 20);
		CreateAsteroidStartsequence (UnityEngine.Random.Range(-15, -10), 30);
		CreateAsteroidStartsequence (UnityEngine.Random.Range(25, 10), 40);
		CreateAsteroidStartsequence (UnityEngine.Random.Range(-20, -10), 50);
		CreateAsteroidStartsequence (UnityEngine.Random.Range(35, 10), 60);
		CreateAsteroidStartsequence (UnityEngine.Random.Range(-25, -10), 70);
		CreateAsteroidStartsequence (UnityEngine.Random.Range(45, 10), 80);
		CreateAsteroidStartsequence (UnityEngine.Random.Range(-30, -10), 90);
	}

	/// <summary>
	/// Scores the hit and updates the task counters used by the tutorial. Destroying green energy
	/// breaks the energy streak.
	/// </summary>
	public void TargetDestroyed (int newScoreValue, string tag){
		AddScore (newScoreValue);
		switch (tag){
			case "Asteroid": countAsteroid ++; break;
			case "Smoker": countAsteroid ++; break;
			case "Enemy": countEnemy ++; break;
			case "Probe": countProbe ++; break;
			case "Missle": countMissle ++; break;
			case "EnergyGreen": energyNoLost = 0; break;
		}
	}

	/// <summary>
	/// Points are multiplied by the stored multiplier, and nothing is counted after game over. For
	/// example, 50 points at multiplier 3 adds 150.
	/// </summary>
	public void AddScore(int newScoreValue){
		if (gameOver == 0){
			score += newScoreValue * scoreMultiplier;
			UpdateScore ();
			// Spawns the highscore effect once; negating highscore stops further triggers this
			// session.
			if (score > highscore && highscore > 0 && variables.tutorial == false){
				Vector3 spawnPosition = new Vector3 (0, 0.5f, 0);
				Quaternion spawnRotation = Quaternion.Euler (30, 0, cameraRotation);
				Instantiate(highscorePrefapp, spawnPosition, spawnRotation);
				highscore = - highscore;
			}
		}
	}

	/// <summary>
	/// Only hits (positive values) are counted and scaled by schadenMulti; repairs are applied
	/// unscaled. The total stays within 0..1, and schadenMax keeps the peak.
	/// </summary>
	public void AddSchaden(float newSchadenValue){
		if (gameOver == 0){
			if (newSchadenValue > 0){
				countSchaden ++;
				newSchadenValue *= schadenMulti;
			}
			schaden = Mathf.Clamp(schaden + newSchadenValue, 0, 1);
			if (schaden > schadenMax){
				schadenMax = schaden;
			}
			UpdateSchaden ();
		}
	}

	/// <summary>
	/// energyAdd is a flat bonus on each pickup; for example, a value of 5 with energyAdd 2 adds 7
	/// to both energy and the streak.
	/// </summary>
	public void AddEnergy (int newEnergyValue){
		if (gameOver == 0){
			countEnergy ++;
			energy += newEnergyValue + energyAdd;
			energyNoLost += newEnergyValue + energyAdd;
			if (energyNoLost > energyNoLostMax){
				energyNoLostMax = energyNoLost;
			}
			UpdateEnergy ();
		}
	}

	/// <summary>
	/// A cylinder repairs 0.1 damage. A diamond gives gameLevel*1000 through AddScore, so level 3
	/// with multiplier 2 yields 6000.
	/// </summary>
	public void AddGimmick (string tag){
		switch (tag){
			case "Cylinder":
				gimmickCylinder ++;
				AddSchaden (- 0.1f);
				break;
			case "Diamond":
				gimmickDiamond ++;
				AddScore(gameLevel * 1000);
				break;
		}
	}

	void UpdateScore(){
		scoreText.text = score.ToString();
	}

	void UpdateSchaden(){
		Vector4 newColor;
		// Damage is shown as a whole percentage. Under 30 it is green, under 60 yellow, otherwise
		// red.
		float damagePercent = Mathf.Round(schaden * 100);
		damageText.text = damagePercent.ToString();
		if (damagePercent < 30){
			newColor = new Vector4 (0.25f, 1, 0.25f, 1);
		} else if (damagePercent < 60) {
			// The sound plays only when moving into a band above the last recorded one. For
			// example: 70 (sound), then 20 (band kept at 2), 40 (no sound, band 1), 65 (sound).
			if (schadenLevel < 1){
				damageText.audio.Play();
			}
			newColor = new Vector4 (1, 1, 0.25f, 1);
			schadenLevel = 1;
		} else {
			if (schadenLevel < 2){
				damageText.audio.Play();
			}
			newColor = new Vector4 (1, 0.25f, 0.25f, 1);
			schadenLevel = 2;
		}
		damageText.color = newColor;
		damageSymbol.color = newColor;
	}

	void UpdateEnergy(){
		energyText.text = energy.ToString();
	}

	void UpdateDistance(){
		distanceText.text = waveNumber.ToString();
	}

	void CreateGameMode(int mode){
		// Leaving a negative mode counts it as finished before the new mode overwrites gameMode.
		if (gameMode < 0){
			gameModeFinished[-gameMode]++;
		}
		gameMode = mode;
		switch (mode){
		case 1:
			Vector3 spawnPosition;
			Quaternion spawnRotation;
			// Low detail (0) replaces the cloud with the invisible object.
			if (detailsLevel > 0){
				spawnPosition = new Vector3 (0, 0, 200);
				spawnRotation = Quaternion.Euler (350, 0, 0);
				Instantiate(cloud, spawnPosition, spawnRotation);
			} else {
				CreateInvisible();
			}
			break;
		case 2:
			spawnPosition = new Vector3 (9.21f, 1, 200);
			spawnRotation = Quaternion.identity;
			// The spawned references are kept so SpawnWaves and SpawnWavesEnemiesGold can read the
			// station, cruiser and freighter positions.
			spaceStation = Instantiate(spaceStationPrefapp, spawnPosition, spawnRotation) as Rigidbody;
			break;
		case 3:
			CreateInvisible();
			break;
		case 4:
				spawnPosition = new Vector3 (UnityEngine.Random.Range(-3f, 3f), 0, 200);
				spawnRotation = Quaternion.identity;
				ufo = Instantiate(ufoPrefapp, spawnPosition, spawnRotation) as Rigidbody;
			break;
		case 5:
				spawnPosition = new Vector3 (0, 0.6f, 200);
				spawnRotation = Quaternion.identity;
				energyStation = Instantiate(energyStationPrefapp, spawnPosition, spawnRotation) as Rigidbody;
			break;
		case 6:
				if (detailsLevel > 0){
					spawnPosition = new Vector3 (0, 0, 200);
					spawnRotation = Quaternion.Euler (350, 0, 0);
					Instantiate(cloud, spawnPosition, spawnRotation);
				} else {
					CreateInvisible();
				}
			break;
		case 7:
			// Picks a random side: the first freighter sits at x = 8*direction and z = 190, the
			// second mirrored at z = 220, with decoration at ±24.
			float direction = 1;
			if (UnityEngine.Random.Range(-1f, 1f) < 0)
				direction = -1;
			spawnRotation = Quaternion.Euler (0, 180, 0);
			spawnPosition = new Vector3 ( 8 * direction, 0, 190);
			if (direction > 0){
				freighterRight = Instantiate(freighterRightPrefapp, spawnPosition, spawnRotation) as Rigidbody;
			} else {
				freighterLeft = Instantiate(freighterRightPrefapp, spawnPosition, spawnRotation) as Rigidbody;
			}
			spawnPosition = new Vector3 ( - 8 * direction, 0, 220);
			if (direction > 0){
				freighterLeft = Instantiate(freighterLeftPrefapp, spawnPosition, spawnRotation) as Rigidbody;
			} else {
				freighterRight = Instantiate(freighterLeftPrefapp, spawnPosition, spawnRotation) as Rigidbody;
			}
			spawnPosition = new Vector3 ( 24 * direction, 0, 180);
			Instantiate(freighterDekoPrefapp, spawnPosition, spawnRotation);
			spawnPosition = new Vector3 ( - 24 * direction, 0, 210);
			Instantiate(freighterDekoPrefapp, spawnPosition, spawnRotation);
			break;
    	}
	}

	void CreateInvisible(){
		Vector3 spawnPosition = new Vector3 (0, -5, 200);
		Quaternion spawnRotation = Quaternion.identity;
		Instantiate(invisible, spawnPosition, spawnRotation);
	}

	/// <summary>
	/// type 1, 2 or anything else selects the hazard1-3, hazard4-6 or hazard7-9 group, and one of
	/// its three shapes is picked with equal odds.
	/// </summary>
	void CreateAsteroid (int type, float x){
		Vector3 spawnPosition = new Vector3 (x, spawnValues.y, spawnValues.z);
		Quaternion spawnRotation = Quaternion.identity;
		float mode = UnityEngine.Random.Range(0, 3);
		if (mode < 1){
			if (type == 1){
				Instantiate(hazard1, spawnPosition, spawnRotation);
			} 
			else if (type == 2) {
				Instantiate(hazard4, spawnPosition, spawnRotation);
			} else {
				Instantiate(hazard7, spawnPosition, spawnRotation);
			}
		}
		else if (mode < 2){
			if (type == 1){
				Instantiate(hazard2, spawnPosition, spawnRotation);
			} 
			else if (type == 2) {
				Instantiate(hazard5, spawnPosition, spawnRotation);
			} else {
				Instantiate(hazard8, spawnPosition, spawnRotation);
			}
		} else {
			if (type == 1){
				Instantiate(hazard3, spawnPosition, spawnRotation);
			} 
			else if (type == 2) {
				Instantiate(hazard6, spawnPosition, spawnRotation);
			} else {
				Instantiate(hazard9, spawnPosition, spawnRotation);
			}
		}
	}

	void CreateAsteroidStartsequence (float x, float z){
		Vector3 spawnPosition = new Vector3 (x, spawnValues.y, z);
		Quaternion spawnRotation = Quaternion.identity;
		float mode = UnityEngine.Random.Range(0, 3);
		GameObject clone;
		if (mode < 1){
			clone = Instantiate(hazard1, spawnPosition, spawnRotation) as GameObject;
		}
		else if (mode < 2){
			clone = Instantiate(hazard2, spawnPosition, spawnRotation) as GameObject;
		} else {
			clone = Instantiate(hazard3, spawnPosition, spawnRotation) as GameObject;
		}
		// Retagged "Deko" so these opening asteroids are distinguished from the wave asteroids by
		// tag.
		clone.tag = "Deko";
	}

	void CreateMissle (){
		Vector3 spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
		Quaternion spawnRotation = Quaternion.identity;
		Instantiate(missle, spawnPosition, spawnRotation);
	}

	/// <summary>
	/// Returns true when it placed something, and callers then skip their own spawn for that pass.
	/// </summary>
	bool CreateGimmick (){
		// Eligible once more than 12 - gimmickSub waves have passed since the last one. With
		// gimmickSub 0 and the last at wave 10, that is from wave 23; each call then has a 1-in-20
		// chance.
		if (gimmickCounter + 12 - gimmickSub < waveNumber){
			if (UnityEngine.Random.Range (0, 20) < 1){
				gimmickCounter = waveNumber;
				Vector3 spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
				Quaternion spawnRotation = Quaternion.identity;
				// Wave after which diamonds may appear, indexed by gameLevel; levels past 11 use the
				// last value.
				int[] gimmickWaveValue = new int[] { 0, 10, 20, 30, 50, 70, 100, 130, 160, 200, 250, 250 };
				// A diamond needs the level's wave threshold and a 1-in-4 draw. Otherwise a bubble
				// comes with 1-in-3 odds and a cylinder the rest of the time.
				if (waveNumber > gimmickWaveValue[Mathf.Clamp (gameLevel, 0, 11)] && UnityEngine.Random.Range (0, 4) < 1){
					Instantiate(diamond, spawnPosition, spawnRotation);
				} else if (UnityEngine.Random.Range (0, 3) < 1){
					Instantiate(bubble, spawnPosition, spawnRotation);
				} else {
					Instantiate(cylinder, spawnPosition, spawnRotation);
				}
				return true;
			}
		} else if (UnityEngine.Random.Range (0, 150) < 1){
			int mode = UnityEngine.Random.Range (0, 10);
			Vector3 spawnPosition; 
			Quaternion spawnRotation = Quaternion.identity;
			if (mode < 5){
				spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x + 1, -0.25f), spawnValues.y, spawnValues.z);
			} else {
				spawnPosition = new Vector3 (UnityEngine.Random.Range(0.25f, spawnValues.x - 1), spawnValues.y, spawnValues.z);
			}
			GameObject point1 = Instantiate(energyGreen, spawnPosition, spawnRotation) as GameObject;
			if (mode < 5){
				spawnPosition = new Vector3 (UnityEngine.Random.Range(0.25f, spawnValues.x - 1), spawnValues.y, spawnValues.z);
			} else {
				spawnPosition = new Vector3 (UnityEngine.Random.Range(-spawnValues.x + 1, -0.25f), spawnValues.y, spawnValues.z);
			}
			GameObject point2 = Instantiate(energyRed, spawnPosition, spawnRotation) as GameObject;
			spawnPosition = new Vector3 ((point1.rigidbody.position.x + point2.rigidbody.position.x) / 2, spawnValues.y, (point1.rigidbody.position.z + point2.rigidbody.position.z) / 2);
			GameObject flashBody = Instantiate(hyperFlash, spawnPosition, Quaternion.identity) as GameObject;
			// The flash scale follows the gap; for example, x distance 10 gives 10*0.8 - 0.4 = 7.6
			// for both x and y.
			float value = Mathf.Abs (point2.rigidbody.position.x - point1.rigidbody.position.x) * 0.8f - 0.4f;
			flashBody.transform.localScale = new Vector3 (value, value, 0.5f);
			FlashHorizontal flashController = flashBody.GetComponent <FlashHorizontal>();
			flashController.point1 = point1;
			flashController.point2 = point2;
			return true;
		}
		return false;
	}

	public void SetPlayerShield (bool active){
		shield.SetActive(active);
	}

	public bool GetPlayerShield(){
		return shield.activeSelf;
	}

	/// <summary>
	/// Only marks the player as dying. The restart decision comes gameOverTimeout seconds later in
	/// GameOverSaveme.
	/// </summary>
	public void GameOver(){
		gameOver = 1;
		Invoke ("GameOverSaveme", gameOverTimeout);
	}

	/// <summary>
	/// The tutorial always offers a free restart. A normal game offers one only if stored plus
	/// current energy covers the price; otherwise gameOver becomes 3 and only the timeout remains.
	/// </summary>
	void GameOverSaveme (){
		if (variables.tutorial){
			gameOverText.text = "Tutorial Game Over";
			restartText.text = "Touch Counter for free Restart";
			restartInvestValue = 0;
			gameOver = 2;
			Screen.showCursor = true;
		} else {
			gameOverText.text = "Game Over";
			restartInvestValue = restartInvest;
			// The price doubles per restart already used; for example, restartInvest 100 after two
			// rebirths costs 400.
			for (int i = 0; i < rebirth; i++){
				restartInvestValue *= 2;
			}
			if (energyStore + energy >= restartInvestValue){
				restartText.text = "Restart for " + restartInvestValue;
				gameOver = 2;
				Screen.showCursor = true;
			} else {
				gameOver = 3;
			}
		}
		// restartTimer marks the start of the countdown that GameOverGui shows.
		Invoke ("GameOverTimeout", restartTimeout);
		restartTimer = Time.time;
	}

	/// <summary>
	/// Ends the session: gameOver -1 stops the wave and tutorial loops, the Escape latch is set,
	/// pending invokes are cancelled, and the main menu is created.
	/// </summary>
	void GameOverTimeout (){
		gameOverText.text = null;
		restartText.text = null;
		gameOver = - 1;
		gameEscapeKey = true;
		CancelInvoke ();
		if (variables.tutorial){
			Destroy (tutorialObject);
		}
		Instantiate(mainMenu);
	}

	/// <summary>
	/// Returns the player to play at the origin with a timed shield. The restart price is taken
	/// from the stored energy and written to prefs between the two Variables calls.
	/// </summary>
	void GameOverRestart (){
		Screen.showCursor = false;
		gameOverText.text = null;
		restartText.text = null;
		gameOver = 0;
		audio.volume = audioVolume;
		// Cancelling here also drops the pending GameOverTimeout; the stall checker is then
		// restarted, except in the tutorial.
		CancelInvoke ();
		if (variables.tutorial == false){
			InvokeRepeating ("SpawnWavesChecker", waveCheck * 2, waveCheck);
		}
		rebirth ++;
		energyStore -= restartInvestValue;
		variables.CheckPrefsKey();
		PlayerPrefs.SetInt("EnergyStore", energyStore);
		variables.CreatePrefsKey();
		player.SetActive(true);
		player.transform.position = new Vector3 (0, 0, 0);
		
		shield.SetActive(true);
		PlayerShieldController shieldController = shield.GetComponent<PlayerShieldController>();
		shieldController.TimeoutInitiate(gameOverTimeout);
	}

	void GameOverGui(){
		// Seconds left until the timeout, rounded for display.
		float timer = Mathf.Round(restartTimeout + restartTimer - Time.time);
		GUI.Box (restartFrame, timer.ToString(), boxWindow);
		if (Input.GetMouseButtonDown(0)){
			// The mouse position is already in GUI space with its origin at the top left, so it is
			// tested against the frame directly.
			Vector2 mousePos = GUIUtility.ScreenToGUIPoint(Event.current.mousePosition);
			if (mousePos.x >= restartFrame.x && mousePos.x <= restartFrame.x + restartFrame.width && mousePos.y >= restartFrame.y && mousePos.y <= restartFrame.y + restartFrame.height){
				GameOverRestart ();
			}
		}
		foreach(Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {
				// Touch positions have their origin at the bottom left, so y is flipped before
				// testing against the frame.
				Vector2 touchPos = GUIUtility.ScreenToGUIPoint(new Vector2(touch.position.x, Screen.height - touch.position.y));
				if (touchPos.x >= restartFrame.x && touchPos.x <= restartFrame.x + restartFrame.width && touchPos.y >= restartFrame.y && touchPos.y <= restartFrame.y + restartFrame.height){
					GameOverRestart ();
				}
			}
		}
	}

	/// <summary>
	/// Clears any pause, hides the ship and ends the session at once, which opens the main menu.
	/// </summary>
	void GameFirstStart(){
		Time.timeScale = 1;
		player.SetActive(false);
		GameOverTimeout ();
	}

	/// <summary>
	/// Toggles between paused and running. Pausing is only allowed while playing, but resuming
	/// works in any state.
	/// </summary>
	public void GamePause (){
		if (Time.timeScale == 0){
			Time.timeScale = 1;
			AudioListener.pause = false;
			gameOverText.text = string.Empty;
		} else if (gameOver == 0){
			Time.timeScale = 0;
			AudioListener.pause = true;
			if (variables.tutorial){
				gameOverText.text = "Tutorial Paused";
			} else {
				gameOverText.text = "Game Paused";
			}
		}
	}

	void GameMusicStart(){
		audio.Play();
	}

	void GameSoundStart(){
		Instantiate(startSound);
	}
	
	void MessageReceiver (string text){
		messageText = text;
	}

	/// <summary>
	/// Sways the camera roll in proportion to smoothed damage and watches the framerate for
	/// automatic detail lowering. When paused (deltaTime 0) it does nothing and returns false.
	/// </summary>
	bool CameraRotation(){
		if (Time.deltaTime > 0){
			// schadenRotator follows damage upward at 0.1 per second. It falls at 0.05 per second
			// only while the roll is within 100 times its value.
			if (schaden > schadenRotator){
				schadenRotator = Mathf.MoveTowards(schadenRotator, schaden, Time.deltaTime / 10);
			}
			else if (schaden < schadenRotator && Mathf.Abs(cameraRotation) < 100 * schadenRotator){
				schadenRotator = Mathf.MoveTowards(schadenRotator, schaden, Time.deltaTime / 20);
			}
			float swingMax = 180 * schadenRotator;
			float swingFactor;
			if (schadenRotator > 0){
				swingFactor = swingMax - Mathf.Abs(cameraRotation);
				// Equals 1 - (|roll|/swingMax)*(1 - schadenRotator). For example, a rotator of 0.5
				// and a roll of 45 give swingMax 90 and a factor of 1 - 0.5*0.5 = 0.75, so the
				// sway slows toward its limit.
				swingFactor = 1 - (1 - swingFactor / swingMax) * (1 - schadenRotator);
				if (swingFactor < 0) { swingFactor = 0; }
			} else { swingFactor = 0; }
			float drift = schadenRotator * cameraDrift * cameraDirection * swingFactor;
			// Near the turning point the direction is reset to point back toward zero roll.
			if (Mathf.Abs (drift) < 0.5){
				if (cameraRotation > 0){
					cameraDirection = -1;
				} else {
					cameraDirection = 1;
				}
			}
			cameraRotation += drift * Time.deltaTime;
			// Keeps the roll within -180..180 degrees.
			if (cameraRotation > 180){ cameraRotation -= 360; }
			if (cameraRotation < -180){ cameraRotation += 360; }
			
			float framerate = Mathf.Round(1 / Time.smoothDeltaTime);
			cameraFramerate100 -= cameraFramerate100 / 100;
			// Readings of 1000 fps or more are left out of the sum.
			if (framerate < 1000){ cameraFramerate100 += framerate; }
			// A sum below 2000 means an average under about 20 fps; the level drops by one, is
			// saved, and auto-lowering stops for this session.
			if (detailsLevelAuto && detailsLevel > 0 && cameraFramerate100 < 2000){
				if (detailsLevel > 0){ detailsLevel --; }
				PlayerPrefs.SetInt ("DetailsLevelAuto", detailsLevel);
				detailsLevelAuto = false;
			}
			return (drift != 0);
		}
		return false;
	}
}
