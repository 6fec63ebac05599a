/*
 * Runs the menu shown between flights as one scaled IMGUI window. Start books the finished flight
 * from GameController into PlayerPrefs totals and task progress, picks the first screen and starts
 * any online posts; OnGUI then redraws every pass. The field menu selects which Menu* method
 * MenuWindow draws, and screens switch by assigning it, usually through MenuInit so per-screen
 * state is reset first. Gui* helpers place controls on a 16-pixel grid and record active buttons
 * for GuiInputController's gamepad focus. Coroutines post forms with WWW, parse replies with
 * XmlParser and report progress through downloadStatus* codes that the screens poll.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Leaving the menu always runs through the closing animation started in OnGUI: guiSwitchExit 5
/// quits the application and 6 reloads the loaded scene.
/// </summary>
public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// gameController and variables are looked up by tag in Start, admob comes from the same object
	/// as variables and openIAB from this GameObject; the code after each lookup uses them without
	/// further checks, so all four must be present in the scene.
	/// </summary>
	private GameController gameController;
	private Variables variables;
	private AdMobPlugin admob;
	private OpenIABShop openIAB;
	
	/// <summary>
	/// Styles and textures assigned in the inspector. The GUIStyle fields are shared by every
	/// screen, and screens change their alignment before drawing, so new drawing code should set
	/// alignment itself instead of relying on the value left by the previous screen.
	/// </summary>
	public GUISkin guiSkin;
	public GUIStyle boxWindow;
	public GUIStyle boxWhite;
	public GUIStyle textNormal;
	public GUIStyle textSmall;
	public GUIStyle textThin;
	public GUIStyle textTransistor;
	public GUIStyle textTransistorSmall;
	public GUIStyle textJupiter;
	public GUIStyle textJupiterSmall;
	public GUIStyle textArialBold;
	public GUIStyle textArialBig;
	public Texture texTasks;
	public Texture texStatistik;
	public Texture texInventory;
	public Texture texSettings;
	public Texture texInfo;
	public Texture texPlay;
	public Texture texExit;
	public Texture texLogin;
	public Texture texShop;
	public Texture texHeros;
	public Texture texShip;
	public Texture texFullscreen;
	public Texture texDisplayGreenStart;
	public Texture texDisplayGreenEnd;
	public Texture texDisplayGreenMiddle;
	public Texture texDisplayGreenSolo;
	public Texture texDisplayGrayStart;
	public Texture texDisplayGrayEnd;
	public Texture texDisplayGrayMiddle;
	public Texture texDisplayGraySolo;
	public Texture texEnergy;
	public Texture texNetwork;
	public Texture texSplashImage;
	public Texture texShipEquipment;
	public Texture texBigShip1;
	public Texture texBigShip2;
	public Texture texMicroShip1;
	public Texture texMicroShip2;
	public Texture texSmallShip1;
	public Texture texSmallShip2;
	public Texture texSmallEnergy;
	public Texture texSmallGold;
	public Texture texPayPal;
	public Texture texSpaceShooter3D;
	public Texture texAlreRex;
	public Texture texGoldCorner;
	public Texture[] texGameOver;
	/// <summary>
	/// These clips are wrapped in AudioSources created by InitAudio; the AudioSource fields stay
	/// null until Start has run.
	/// </summary>
	public AudioClip audioEnergyPingClip;
	public AudioClip audioLevelFinishedClip;
	public AudioClip audioHoloswitchClip;
	private AudioSource audioEnergyPing;
	private AudioSource audioLevelFinished;
	private AudioSource audioHoloswitch;
	/// <summary>
	/// Endpoints for the online coroutines; each expects a reply holding the group and element tags
	/// that the matching coroutine reads with XmlParser. urlShopZahlformular is opened in the
	/// browser with the order ID appended as a query parameter.
	/// </summary>
	public string urlOnlineGame;
	public string urlOnlineLogin;
	public string urlOnlineAccount;
	public string urlOnlineHighscores;
	public string urlOnlineShopConfirm;
	public string urlOnlineShopId;
	public string urlOnlineImage;
	public string urlOnlineImageRnd;
	public string urlOnlineNewPlayer;
	public string urlOnlineAdRequest;
	public string urlShopZahlformular;
	/// <summary>
	/// Plain text shown in scrollable labels by MenuManual and MenuCredits.
	/// </summary>
	public TextAsset documentation1;
	public TextAsset documentation2;
	public TextAsset credits1;
	/// <summary>
	/// guiGrid and guiZ are the grid unit in unscaled pixels: the Gui* helpers multiply their x, y,
	/// w and h by guiZ, so x = 14 lands 224 pixels from the group's left edge. guiZoom is the
	/// target scale from variables.CalculateZoom, guiScale the scale applied in the current pass
	/// and guiPivotPoint the screen centre it is applied around.
	/// </summary>
	private float guiGrid;
	private float guiZ;
	private float guiZoom;
	private Vector2 guiScale;
	private Vector2 guiPivotPoint;
	/// <summary>
	/// guiSwitchMode is 0 when idle, 1 during the opening animation, 2 during the closing animation
	/// and 3 once closed and waiting for the exit countdown. guiSwitchExit holds the code (5 or 6)
	/// that started the closing; it is 0 while open and guards against restarting the animation.
	/// guiSwitchInit asks MenuSwitch to stamp fresh timers on its next call.
	/// </summary>
	private int guiSwitchMode;
	private int guiSwitchExit;
	private bool guiSwitchInit;
	/// <summary>
	/// Entry 0 is when the current animation ends (start + 0.55 s) and later the base of the exit
	/// countdown; entry 1 is start + 0.2 s, when the second axis begins to scale.
	/// </summary>
	private float[] guiSwitchTimer = new float[2];
	/// <summary>
	/// Gamepad navigation data rebuilt every pass: guiObjectAnz counts the active controls
	/// registered so far, guiObject holds their centres in window coordinates by registration
	/// order, and guiObjectDefault is the index of the Play button. Only 20 controls fit; the
	/// bottom bar and side column register 11, leaving 9 for a screen's own buttons.
	/// </summary>
	private int guiObjectAnz;
	private int guiObjectDefault;
	private Vector2[] guiObject = new Vector2[20];
	/// <summary>
	/// Stack of group offsets pushed by GuiBeginGroup. It has two slots, so groups may nest at most
	/// two deep; guiObjectGroupSum is the total offset of the open groups and is added to every
	/// registered control position.
	/// </summary>
	private int guiObjectGroupAnz;
	private Vector2[] guiObjectGroup = new Vector2[2];
	private Vector2 guiObjectGroupSum = new Vector2(0,0);
	/// <summary>
	/// Focused control: guiObjectAct is its index and guiObjectActPosition its centre. The position
	/// is what carries over, because indices change with the screen; -1 means no gamepad focus yet,
	/// which is also the condition that lets the fire button start a flight in OnGUI.
	/// </summary>
	private Vector2 guiObjectActPosition = new Vector2(0,0);
	private int guiObjectAct = -1;
	/// <summary>
	/// guiObjectChange latches after one navigation step or fire press until input is released, so
	/// holding a direction moves only one control. guiObjectButtonPressed is true for one pass
	/// after fire was pressed and makes the focused button report a click.
	/// </summary>
	private bool guiObjectChange;
	private bool guiObjectButtonPressed;
	/// <summary>
	/// Single-finger drag state for scroll views: fingerId is -1 when no finger is tracked,
	/// touchEnd with y = 0 means no release is waiting for TouchArea, and touchMove is the live
	/// drag offset of the current pass.
	/// </summary>
	private int fingerId;
	private Vector2 touchStart;
	private Vector2 touchPosition;
	private Vector2 touchEnd;
	private float touchMove;
	/// <summary>
	/// Current screen code: 0 game over, 1 statistics, 2 inventory, 3 settings, 4 info, 5 exit, 6
	/// play, 7 tasks, 8 tasks finished, 9 login, 10 hall of fame, 11 shop, 12 account, 13 ship, 14
	/// to 16 shop order steps, 17 manual, 18 credits, 19 ship info, 20 new tasks, 21 message, 22
	/// exit countdown.
	/// </summary>
	private int menu;
	/// <summary>
	/// Results of the flight just ended, copied from GameController in Start and read by TaskCheck
	/// and OnlineGame. score and energy are zeroed when the menu was entered from the tutorial or
	/// game start. sumScore, energyStore and sumEnergy hold the stored totals after this flight was
	/// added.
	/// </summary>
	private int score;
	private int highscore;
	private int energy;
	private int energyStore;
	private int energyNoLost;
	private int sumScore;
	private int sumEnergy;
	private int distance;
	private int highdistance;
	private int distanceNoShot;
	/// <summary>
	/// Peak damage as a whole percentage: a schadenMax of 0.457 becomes 46.
	/// </summary>
	private int radiation;
	private int detailsLevel;
	private int gimmickCylinder;
	private int gimmickDiamond;
	private int gimmickShield;
	private int countAsteroid;
	private int countEnemy;
	private int countMissle;
	/// <summary>
	/// TaskCheck reads indices 2 to 6, so the array taken from gameController.gameModeFinished
	/// needs at least seven entries.
	/// </summary>
	private int[] visitRegion;
	/// <summary>
	/// Window rectangle in unscaled screen pixels, 775 x 400 and centred by InitSize;
	/// MenuCountdownInit replaces it with the small countdown box.
	/// </summary>
	private Rect menuFrame;
	/// <summary>
	/// Screen size at the last layout; OnGUI compares it with the live size to detect a resize.
	/// </summary>
	private int screenWidth;
	private int screenHeight;
	/// <summary>
	/// Settings mirrored from PlayerPrefs. fireButton is the input button name built from
	/// fireButtonValue, checked by OnGUI and GuiInputController.
	/// </summary>
	private int touchSensitivityValue;
	private int fireButtonValue;
	private int fireButtonDefault;
	private string fireButton;
	/// <summary>
	/// Kept across passes so each scroll view remembers where it was while the menu stays open.
	/// </summary>
	private float scrollPositionHighscores;
	private float scrollPositionManual;
	private float scrollPositionCredits;
	private float scrollPositionShop;
	/// <summary>
	/// Seconds the exit countdown is shown after the closing animation. OnGUI sets it to 0 when no
	/// fresh banner arrived and MenuCountdown sets it to 0 on a tap; either ends the countdown on
	/// the next pass.
	/// </summary>
	public float countdownTimeout;
	/// <summary>
	/// Ids of the three offered tasks, filled by TaskGet3; 0 marks an empty slot.
	/// </summary>
	private int[] task = new int[3];
	/// <summary>
	/// Step timing for MenuTaskFinished. Slot 0 holds the overall status and the scheduling cursor,
	/// 1 the level-up, 2 the level counter value, 3 to 5 the three tasks, 6 the energy bonus and 8
	/// the end marker; status 0 is not started, 1 scheduled and 2 done. animationSteptime is the
	/// gap between consecutive steps.
	/// </summary>
	public float animationSteptime;
	private int[] animationStatus = new int[9];
	private int[] animationValue = new int[9];
	private string[] animationText = new string[9];
	private float[] animationTimer = new float[9];
	/// <summary>
	/// Banner count reported by admob when the menu started; a higher count at exit means a new
	/// banner arrived and the countdown is kept.
	/// </summary>
	private int bannerReceived;
	/// <summary>
	/// Credentials sent with every online form; playerId 0 and empty strings when nobody is logged
	/// in.
	/// </summary>
	private int playerId;
	private string playerLogin;
	private string playerPassword;
	/// <summary>
	/// Remaining retries, shared by OnlineGameRepeater and OnlineShopConfirmRepeater.
	/// </summary>
	private int onlineRepeater;
	/// <summary>
	/// Input for the account form, the two order ID halves, and the text and title of the message
	/// screen.
	/// </summary>
	private string textLogin;
	private string textPassword;
	private string textName;
	private string textOrderId1;
	private string textOrderId2;
	private string textMessage;
	private string textTitle;
	/// <summary>
	/// Index into texGameOver for the picture on the game-over and statistics screens; 0 while an
	/// online picture is loading and -1 once imageOnline holds it.
	/// </summary>
	private int imageId;
	private Texture imageOnline;
	/// <summary>
	/// Hall of fame cache. The arrays have highscoresAnzahl + 1 entries: index 0 is the player's
	/// own entry and 1..highscoresAnzahl are the ranks. highscoresRanking is the player's rank,
	/// used to highlight that row, or 0. A non-zero highscoresAnzahl makes later visits reuse the
	/// cache.
	/// </summary>
	private int highscoresAnzahl;
	private int highscoresRanking;
	private string[] highscoresName;
	private int[] highscoresScore;
	private int[] highscoresLevel;
	private int[] highscoresShip;
	/// <summary>
	/// Progress codes polled by the screens. Login, account and hall of fame use 0 idle, 1 running,
	/// 2 success, 3 failure and, for login and account, 4 rejected. The shop code uses 1 to 4 for
	/// confirmation plus 5 order ID request running, 6 order ID received, 7 order ID request failed
	/// and 8 order ID rejected.
	/// </summary>
	private int downloadStatusHighscores;
	private int downloadStatusShop;
	private int downloadStatusLogin;
	private int downloadStatusAccount;
	private int downloadStatusImage;
	/// <summary>
	/// Results handed from the shop coroutines to the screens; on a rejection downloadProduct holds
	/// the negated status.
	/// </summary>
	private string downloadOrderId;
	private int downloadProduct;
	/// <summary>
	/// Order in progress: shopOrderProduct is 1 to 5 as listed in MenuShopArticle, shopOrderStatus
	/// is true only until MenuShopFinished has granted the product once, and shopConfirm tracks the
	/// payment step in MenuShopBuy.
	/// </summary>
	private string shopOrderId;
	private int shopOrderProduct;
	private bool shopOrderStatus;
	private Texture shopOrderImage;
	private string shopOrderTitle;
	private int shopConfirm;
	/// <summary>
	/// Filled by OnlineAdRequest. adAvailable turns true only after the image itself downloaded;
	/// adFrame holds the image size and, after MenuCountdownInit, its centred screen position.
	/// </summary>
	private bool adAvailable;
	private string adClickUrl;
	private Texture adImage;
	private Rect adFrame;
	/// <summary>
	/// Quality and resolution chosen in settings are held here and applied only in OnGUI at exit,
	/// after the closing animation and countdown.
	/// </summary>
	private bool changeResolution;
	private bool changeQuality;
	private int changeResolutionWidth;
	private int changeResolutionHeight;
	private int changeQualityLevel;
	/// <summary>
	/// Set once at exit; OnGUI draws nothing afterwards.
	/// </summary>
	private bool menuExit;

	/// <summary>
	/// Order matters here: lookups, banner, audio and layout first, then the flight snapshot, the
	/// PlayerPrefs booking, the task check, the online posts and the picture choice, because each
	/// later step reads fields set by the earlier ones.
	/// </summary>
	void Start()
	{
		// Stays true when the menu follows a flight; the tutorial and game-start branches clear
		// it, so the flight's score and energy are not booked and no task check runs.
		bool gamestart = true;
		
		GameObject gameControllerObject = GameObject.FindWithTag ("GameController");
		if (gameControllerObject != null) {
			gameController = gameControllerObject.GetComponent<GameController>();
		}
		if (gameController == null) {
			Debug.Log ("Cannot find 'GameController' script");
		}
		
		GameObject variablesObject = GameObject.FindWithTag ("Variables");
		if (variablesObject != null) {
			variables = variablesObject.GetComponent<Variables>();
			admob = variablesObject.GetComponent<AdMobPlugin>();
		}
		if (variables == null) {
			Debug.Log ("Cannot find 'Variables' script");
		}
		
		openIAB = GetComponent<OpenIABShop> ();
		
		// Stores the banner count before loading a new banner hidden; OnGUI later compares against
		// it to decide whether a banner arrived while the menu was open.
		if (variables.admob) {
			bannerReceived = admob.BannerReceived ();
			admob.BannerLoad (2);
			admob.BannerVisible (false);
		}
		
		// InitAudio must run before any screen plays a sound, and InitSize before the first OnGUI,
		// which reads guiZoom and menuFrame.
		InitAudio ();
		InitSize ();
		
		Screen.showCursor = true;
		gameController.displayText.SetActive(false);
		// Requests the opening animation from the tiny scale set here; MenuSwitch grows guiScale
		// to guiZoom over 0.55 s.
		guiSwitchInit = true;
		guiSwitchMode = 1;
		guiSwitchExit = 0;
		guiScale = new Vector2 (0.001f, 0.001f);
		
		scrollPositionHighscores = 0;
		scrollPositionManual = 0;
		scrollPositionCredits = 0;
		scrollPositionShop = 0;
		
		// Both flags are cleared here so they affect only this one menu entry; either way the Info
		// screen opens first.
		if (variables.tutorial) {
			variables.tutorial = false;
			gamestart = false;
			menu = MenuInit (4);
		}
		else if (variables.gamestart) {
			variables.gamestart = false;
			gamestart = false;
			menu = MenuInit (4);
		} 
		else {
			menu = 0;
		}
		
		Resolution screenResolution = Screen.currentResolution;
		playerId = 0;
		playerLogin = string.Empty;
		playerPassword = string.Empty;
		menuExit = false;
		fingerId = -1;
		highscoresAnzahl = 0;
		highscoresRanking = 0;
		changeQuality = false;
		changeQualityLevel = QualitySettings.GetQualityLevel ();
		changeResolution = false;
		changeResolutionWidth = screenResolution.width;
		changeResolutionHeight = screenResolution.height;
		// Snapshot of the flight statistics; TaskCheck and the online post read these fields
		// rather than GameController.
		score = gameController.score;
		energy = gameController.energy;
		energyNoLost = gameController.energyNoLostMax;
		distance = gameController.waveNumber;
		distanceNoShot = gameController.waveDistanceNoShotMax;
		radiation = (int)Mathf.Round (gameController.schadenMax * 100);
		visitRegion = gameController.gameModeFinished;
		gimmickCylinder = gameController.gimmickCylinder;
		gimmickDiamond = gameController.gimmickDiamond;
		gimmickShield = gameController.gimmickShield;
		countAsteroid = gameController.countAsteroid;
		countEnemy = gameController.countEnemy;
		countMissle = gameController.countMissle;
		fireButtonDefault = 1;
		fireButtonDefault = 2;
		
		// The stored choice becomes the input button name, e.g. 3 gives "Fire3".
		fireButtonValue = PlayerPrefs.GetInt ("FireButton", fireButtonDefault);
		fireButton = "Fire" + fireButtonValue.ToString ();
		touchSensitivityValue = PlayerPrefs.GetInt ("TouchSensitivity", 4);
		
		// With score and energy at 0 the additions below leave the highscore and energy and score
		// totals unchanged.
		if (!gamestart) {
			score = 0;
			energy = 0;
		}
		
		float gameVersion = PlayerPrefs.GetFloat ("Version", 0.0f);
		if (gameVersion != gameController.gameVersion) {
			PlayerPrefs.SetFloat ("Version", gameController.gameVersion);
		}
		
		// Stored counters are changed only between variables.CheckPrefsKey and
		// variables.CreatePrefsKey, the same pairing every screen uses around its PlayerPrefs
		// writes; new writes to these keys belong inside such a pair.
		variables.CheckPrefsKey ();
		
		// Example: stored highscore 4000 and score 5200 stores 5200; MenuGameOver then shows it
		// green because score equals highscore.
		highscore = PlayerPrefs.GetInt ("Highscore", 0);
		if (score > highscore) {
			highscore = score;
			PlayerPrefs.SetInt ("Highscore", highscore);
		}
		
		highdistance = PlayerPrefs.GetInt ("Highdistance", 0);
		if (distance > highdistance) {
			highdistance = distance;
			PlayerPrefs.SetInt ("Highdistance", highdistance);
		}
		
		sumScore = PlayerPrefs.GetInt ("SumScore", 0) + score;
		PlayerPrefs.SetInt ("SumScore", sumScore);
		
		energyStore = PlayerPrefs.GetInt ("EnergyStore", 0) + energy;
		PlayerPrefs.SetInt ("EnergyStore", energyStore);
		
		sumEnergy = PlayerPrefs.GetInt ("SumEnergy", 0) + energy;
		PlayerPrefs.SetInt ("SumEnergy", sumEnergy);
		
		variables.CreatePrefsKey ();
		
		// TaskGet3 has to run first so task holds the currently open tasks; a match switches to
		// the task animation screen, which marks those tasks finished.
		TaskGet3 ();
		if (gamestart) {
			if (TaskCheck (task [0]) || TaskCheck (task [1]) || TaskCheck (task [2])) {
				menu = MenuInit (8);
			}
		}
		
		// True only for the first scoring flight: the stored sum was 0 before, e.g. 0 + 1200
		// equals the score 1200.
		if (score > 0 && sumScore == score) {
			StartCoroutine (OnlineNewPlayer ());
		}
		
		if (variables.playerLoggedIn) {
			playerId = PlayerPrefs.GetInt ("PlayerId", 0);
			playerLogin = PlayerPrefs.GetString ("PlayerLogin", string.Empty);
			playerPassword = PlayerPrefs.GetString ("PlayerPassword", string.Empty);
		}
		else {
			if (PlayerPrefs.GetInt ("PlayerAutoLogin", 0) == 1 && variables.textLogin != string.Empty && variables.textPassword != string.Empty) {
				StartCoroutine (OnlineLogin (variables.textLogin, variables.textPassword));
			}
		}
		// MenuInit(0) picks the game-over picture; the other start screens were already set up
		// above.
		if (menu == 0) {
			MenuInit(menu);
		}
		
		// The result is posted at once when logged in; while auto-login is still pending,
		// OnlineGameRepeater checks once a second up to ten times and posts when the login
		// succeeds; otherwise it is posted with playerId 0 and empty credentials.
		if (score > 0) {
			if (variables.playerLoggedIn) {
				StartCoroutine (OnlineGame ());
			}
			else {
				if (PlayerPrefs.GetInt ("PlayerAutoLogin", 0) == 1) {
					if (variables.textLogin != string.Empty && variables.textPassword != string.Empty) {
						onlineRepeater = 10;
						Invoke ("OnlineGameRepeater", 1);
					}
				}
				else {
					StartCoroutine (OnlineGame ());
				}
			}
		}
		
		// -2 means the online picture probability has not been fetched yet; OnlineImageRnd
		// replaces it with -1 or the fetched value.
		if (variables.imageOnlineRnd == -2) {
			StartCoroutine (OnlineImageRnd ());
		}
		
		detailsLevel = PlayerPrefs.GetInt ("DetailsLevel", 2);
	}

	/// <summary>
	/// Creates three child objects, each with its own AudioSource, so the three clips can play
	/// independently; the holoswitch sound plays at 0.02 volume.
	/// </summary>
	void InitAudio()
	{
		GameObject soundEnergyPing = new GameObject ("Player");
		soundEnergyPing.transform.parent = gameObject.transform;
		audioEnergyPing = (AudioSource)soundEnergyPing.AddComponent ("AudioSource");
		audioEnergyPing.clip = audioEnergyPingClip;
		audioEnergyPing.volume = 0.5f;

		GameObject soundLevelFinished = new GameObject ("Player");
		soundLevelFinished.transform.parent = gameObject.transform;
		audioLevelFinished = (AudioSource)soundLevelFinished.AddComponent ("AudioSource");
		audioLevelFinished.clip = audioLevelFinishedClip;
		audioLevelFinished.volume = 0.5f;
		
		GameObject soundHoloswitch = new GameObject ("Player");
		soundHoloswitch.transform.parent = gameObject.transform;
		audioHoloswitch = (AudioSource)soundHoloswitch.AddComponent ("AudioSource");
		audioHoloswitch.clip = audioHoloswitchClip;
		audioHoloswitch.volume = 0.02f;
	}

	/// <summary>
	/// Lays out the window in unscaled pixels centred on the screen and sets the GUI to scale
	/// around the screen centre by guiZoom, which keeps the window centred at any zoom. Called from
	/// Start and by OnGUI whenever the screen size changes; it also resets guiScale to full zoom.
	/// </summary>
	void InitSize()
	{
		menuFrame.width = 775f;
		menuFrame.height = 400f;
		menuFrame.x = (Screen.width - menuFrame.width) / 2;
		menuFrame.y = (Screen.height - menuFrame.height) / 2;
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		
		guiGrid = 16f;
		guiZ = guiGrid;
		guiPivotPoint = new Vector2 (Screen.width / 2, Screen.height / 2);
		guiZoom = variables.CalculateZoom ();
		guiScale = new Vector2 (guiZoom, guiZoom);
	}

	/// <summary>
	/// Each pass recomputes the layout after a resize, advances the open or close animation,
	/// handles exit and countdown, then applies the scale and draws the window. Unity calls it
	/// several times per frame for layout and repaint events, so per-pass state such as
	/// guiObjectAnz is rebuilt in every call.
	/// </summary>
	void OnGUI() 
	{
		if (!menuExit) {
			if (Screen.width != screenWidth || Screen.height != screenHeight) {
				InitSize ();
			}
			
			if (guiSwitchMode > 0) {
				MenuSwitch ();
				// Mode 3 starts after the closing animation, when guiSwitchTimer[0] is its end
				// time. Example: closing ends at 20.0 s with countdownTimeout 5, so the countdown
				// shows until 25.0 s; with countdownTimeout 0 the first mode-3 pass exits at once.
				if (guiSwitchMode == 3) {
					bool guiMenuExit = true;
					if (Time.time < guiSwitchTimer [0] + countdownTimeout) {
						guiMenuExit = false;
					}
					if (guiMenuExit) {
						// Deferred settings are applied only now, right before quitting or
						// reloading.
						if (changeQuality) {
							QualitySettings.SetQualityLevel (changeQualityLevel, true);
						}
						if (changeResolution) {
							Screen.SetResolution (changeResolutionWidth, changeResolutionHeight, true);
						}
						
						// Exit delete all GUI Elements
						menuExit = true;
						// Shrinks the matrix to almost nothing so anything drawn later in this
						// pass is not visible.
						GUIUtility.ScaleAroundPivot (new Vector2 (0.001f, 0.001f), guiPivotPoint);
						
						if (guiSwitchExit == 5) {
							Application.Quit ();
						}
						
						if (guiSwitchExit == 6) {
							Application.LoadLevel (Application.loadedLevel);
						}
					}
					else {
						// The first mode-3 pass switches to the countdown screen, where
						// MenuInit(22) resizes the frame and scale; later passes draw it. The
						// countdown is kept only if admob reports a banner newer than the one
						// counted in Start; otherwise countdownTimeout 0 makes the next pass exit.
						if (menu == 22) {
							MenuCountdown (menuFrame);
						}
						else {
							if (admob.BannerReceived () > bannerReceived && variables.admob) {
								admob.BannerVisible (true);
							} 
							else {
								countdownTimeout = 0.0f;
							}
							
							menu = MenuInit (22);
						}
						// Returning here keeps the menu window from being drawn during the
						// countdown.
						return;
					}
				}
			}
			
			// All window coordinates below are in unscaled pixels; this matrix scales them around
			// the screen centre.
			GUIUtility.ScaleAroundPivot (guiScale, guiPivotPoint);
			GUI.skin = guiSkin;
			
			GUI.Window (0, menuFrame, MenuWindow, string.Empty);
			
			// Escape is honoured only while no animation runs.
			if (Input.GetKeyDown (KeyCode.Escape) && guiSwitchMode == 0) {
				variables.admob = false; //AdMob Banner destroy
				menu = 5;
			}
			
			// The fire button from keyboard or gamepad, not a mouse click or touch, starts the
			// flight only while no control has gamepad focus; in the gold edition
			// GuiInputController gives focus, and fire then presses the focused button instead.
			if (Input.GetButton (fireButton) && !Input.GetMouseButton (0) && Input.touchCount == 0 && guiObjectAct < 0) {
				menu = 6;
			}
			// Codes 5 and 6 are not screens: they start the closing animation once and record
			// which exit to take; the guard stops later passes from restarting it.
			if (menu == 5 || menu == 6) {
				if (guiSwitchExit == 0) {
					guiSwitchInit = true;
					guiSwitchMode = 2;
					guiSwitchExit = menu;
				}
			}
		}
	}
	
	/// <summary>
	/// Window callback: draws the energy counter, the current screen in the content frame, then the
	/// navigation buttons, and last runs gamepad navigation. Screen controls are registered before
	/// the bar and column buttons, which makes guiObjectDefault the Play button, and
	/// GuiInputController runs only after every control of the pass is registered.
	/// </summary>
	void MenuWindow (int id) 
	{
		// Registration restarts every pass; the indices double as control names for
		// GUI.FocusControl.
		guiObjectAnz = 0;
		
		// Content area: full width minus the 68-pixel side column, from y 36 down to above the
		// 48-pixel button bar.
		Rect frame = new Rect (0, 36, menuFrame.width - 68, menuFrame.height - 100);
			
		// Score
		GUI.DrawTexture (new Rect (-4, -4, 28, 28), texEnergy);
		GUI.Label (new Rect (22, 3, 100, 20), energyStore.ToString (), textTransistorSmall);

		switch (menu) {
			case 0:
				MenuGameOver (frame);
				break;
			case 1:
				MenuStatistic (frame);
				break;
			case 2:
				MenuInventory (frame);
				break;
			case 3:
				MenuSettings (frame);
				break;
			case 4:
				MenuInfo (frame);
				break;
			case 7:
				MenuTasks (frame);
				break;
			case 8:
				MenuTaskFinished (frame);
				break;
			case 9:
				MenuLogin (frame);
				break;
			case 10:
				MenuHighscores (frame);
				break;
			case 11:
				MenuShop (frame);
				break;
			case 12:
				MenuAccount (frame);
				break;
			case 13:
				MenuShip (frame);
				break;
			case 14:
				MenuShopConfirm (frame);
				break;
			case 15:
				MenuShopBuy (frame);
				break;
			case 16:
				MenuShopFinished (frame);
				break;
			case 17:
				MenuManual (frame);
				break;
			case 18:
				MenuCredits (frame);
				break;
			case 19:
				MenuShipInfo (frame);
				break;
			case 20:
				MenuTasksGetNew (frame);
				break;
			case 21:
				MenuMessage (frame);
				break;
		}
		
		// A navigation button overrides any screen change made by the screen above in the same
		// pass.
		int menuButton = MenuButtons (new Rect(0, 0, menuFrame.width, menuFrame.height));
		if (menuButton > 0) {
			menu = MenuInit (menuButton);
		}
		
		if (variables.goldEdition) {
			GuiInputController ();
		}
	}

	/// <summary>
	/// Resets per-screen state before a screen opens and returns the code to store in the field
	/// menu; the parameter shadows that field, so assignments here change only the return value.
	/// Case 19 is the Tutorial entry: it sets variables.tutorial and returns 6, which starts a
	/// flight, while assigning 19 directly shows the ship info screen.
	/// </summary>
	int MenuInit(int menu)
	{
		switch (menu) {
			case 0:
				MenuImage (true);
				break;
			case 1:
				MenuImage (true);
				break;
			case 8:
				animationStatus [0] = 0; // init: animation timer 
				break;
			case 9:
				downloadStatusLogin = 0; // init: no network login
				break;
			case 10:
				downloadStatusHighscores = 0; // init: no highscores
				touchEnd = new Vector2 (0, 0);
				break;
			case 11:
				// Only the in-app purchasing path needs initialising; the web path needs none.
				if (openIAB.shopOpenIAB) {
					openIAB.shopInit ();
				}
				break;
			case 12:
				downloadStatusAccount = 0; // init: no account created
				break;
			case 14:
				textOrderId1 = string.Empty;
				textOrderId2 = string.Empty;
				downloadStatusShop = 0; // init: no data
				break;
			case 15:
				downloadStatusShop = 0; // init: no data
				break;
			// Arms MenuShopFinished to grant the product on its first pass.
			case 16:
				shopOrderStatus = true;
				break;
			case 17:
				touchEnd = new Vector2 (0, 0);
				break;
			case 19:
				variables.tutorial = true;
				menu = 6; // start
				break;
			case 22:
				MenuCountdownInit ();
				break;
		}
		return menu;
	}
	
	/// <summary>
	/// Game-over summary with the picture on the left and values in grid columns 22 for labels and
	/// 34 for numbers. The game level is read from PlayerPrefs each pass, the rest from the fields
	/// booked in Start.
	/// </summary>
	void MenuGameOver (Rect frame)
	{
		int gameOverWidth = 632;
		int gameOverHeight = 256;
		int anzahl;
		string gameOverText;
		
		MenuTitle ("Game Over");
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - gameOverWidth) / 2, (frame.height - gameOverHeight) / 2, gameOverWidth, gameOverHeight));
		GUI.Box (new Rect (0, 0, gameOverWidth, gameOverHeight), string.Empty);
		// imageId below 0 means the downloaded picture is ready; it is drawn 340 pixels wide, the
		// local pictures 512.
		if (imageId < 0)
			GUI.DrawTexture (new Rect (0, 0, 340, gameOverHeight), imageOnline);
		else
			GUI.DrawTexture (new Rect (0, 0, 512, gameOverHeight), texGameOver [imageId]);
		textJupiter.alignment = TextAnchor.UpperRight;
		textSmall.alignment = TextAnchor.UpperLeft;
		textTransistor.alignment = TextAnchor.UpperLeft;
		GuiText (22, 2, 10, "Game Level:", textJupiter);
		anzahl = PlayerPrefs.GetInt ("GameLevel", 1);
		GuiText (34, 2, 8, anzahl.ToString (), textTransistor);
		GuiText (22, 4.5f, 10, "Score Points:", textJupiter);
		GUI.color = Color.green;
		GuiText (34, 4.5f, 8, score.ToString (), textTransistor);
		GUI.color = Color.white;
		GuiText (22, 6, 10, "Highscore Points:", textJupiter);
		gameOverText = highscore.ToString ();
		// Green marks a new highscore, since Start has already raised highscore to score in that
		// case.
		if (score == highscore) {
			GUI.color = Color.green;
		}
		GuiText (34, 6, 8, gameOverText, textTransistor);
		if (score == highscore) {
			GUI.color = Color.white;
		}
		
		GuiText (22, 8.5f, 10, "Space Distance:", textJupiter);
		gameOverText = distance.ToString ();
		GuiText (34, 8.5f, 4, gameOverText, textTransistor);
		
		GuiText (22, 11, 10, "New Energy:", textJupiter);
		gameOverText = energy.ToString ();
		GuiText (34, 11, 8, gameOverText, textTransistor);
		// The icon follows the number at half a grid unit per character: "1500" puts it at column
		// 36.
		GuiImage (34 + gameOverText.Length / 2f, 11, texEnergy, 32, 32);
		
		GuiText (22, 12.5f, 10, "Stored Energy:", textJupiter);
		gameOverText = energyStore.ToString ();
		GuiText (34, 12.5f, 8, gameOverText, textTransistor);
		GuiImage (34 + gameOverText.Length / 2f, 12.5f, texEnergy, 32, 32);
		
		GuiEndGroup ();
		GuiEndGroup ();
	}

	/// <summary>
	/// Read-only list of the three open tasks, with the level counter as a ten-segment bar and an
	/// empty single-segment box beside each task.
	/// </summary>
	void MenuTasks (Rect frame) 
	{
		int anzahl;
		int width = 620;
		int height = 210;

		MenuTitle ("Mission Tasks");
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - width) / 2, (frame.height - height) / 2, width, height));
		GUI.Box (new Rect (0, 0, width, height), string.Empty);
		textJupiter.alignment = TextAnchor.UpperLeft;
		textTransistor.alignment = TextAnchor.UpperLeft;
		GuiText (5, 1, 6, "Game Level:", textJupiter);
		anzahl = PlayerPrefs.GetInt ("GameLevel", 1);
		GuiText (22, 1, 3, anzahl.ToString (), textTransistor);
		GuiText (5, 3, 6, "Level Counter:", textJupiter);
		anzahl = PlayerPrefs.GetInt ("GameLevelCounter", 0);
		GuiDisplay (14, 3, anzahl, 10);
		textJupiter.alignment = TextAnchor.UpperRight;
		GuiText (0, 6, 31, TaskGetText (task [0]), textJupiter);
		GuiDisplay (33, 6, 0, 1);
		GuiText (0, 8.5f, 31, TaskGetText (task [1]), textJupiter);
		GuiDisplay (33, 8.5f, 0, 1);
		GuiText (0, 11, 31, TaskGetText (task [2]), textJupiter);
		GuiDisplay (33, 11, 0, 1);
		GuiEndGroup ();
		GuiEndGroup ();
	}

	/// <summary>
	/// Same layout as MenuTasks plus two buttons; "Game Score" returns to the game-over screen
	/// through MenuInit(0), which picks a new picture.
	/// </summary>
	void MenuTasksGetNew (Rect frame) 
	{
		int anzahl;
		int width = 620;
		int height = 265;
		
		MenuTitle ("Game Over");
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - width) / 2, (frame.height - height) / 2, width, height));
		GUI.Box (new Rect (0, 0, width, height), string.Empty);
		textJupiter.alignment = TextAnchor.UpperLeft;
		textTransistor.alignment = TextAnchor.UpperLeft;
		GuiText (5, 1, 6, "Game Level:", textJupiter);
		anzahl = PlayerPrefs.GetInt ("GameLevel", 1);
		GuiText (22, 1, 3, anzahl.ToString (), textTransistor);
		GuiText (5, 3, 6, "Level Counter:", textJupiter);
		anzahl = PlayerPrefs.GetInt ("GameLevelCounter", 0);
		GuiDisplay (14, 3, anzahl, 10);
		textJupiter.alignment = TextAnchor.UpperRight;
		GuiText (0, 6, 31, TaskGetText (task [0]), textJupiter);
		GuiDisplay (33, 6, 0, 1);
		GuiText (0, 8.5f, 31, TaskGetText (task [1]), textJupiter);
		GuiDisplay (33, 8.5f, 0, 1);
		GuiText (0, 11, 31, TaskGetText (task [2]), textJupiter);
		GuiDisplay (33, 11,0, 1);
		GuiButton (20, 14.5f, 6, 2, "New Tasks", false);
		if (GuiButton (28, 14.5f, 6, 2, "Game Score", true)) {
			menu = MenuInit(0);
		}
		GuiEndGroup();
		GuiEndGroup();
	}

	/// <summary>
	/// Animated booking of completed tasks. The first pass (status 0) writes the whole result to
	/// PlayerPrefs at once and schedules display steps animationSteptime apart; later passes fire
	/// each step once its time has passed, and the buttons unlock after the end step.
	/// </summary>
	void MenuTaskFinished (Rect frame) 
	{
		bool button = false;
		int width = 620;
		int height = 265;
		
		// The display values are captured before the PlayerPrefs update, so the animation starts
		// from the old level and counter.
		if (animationStatus [0] == 0) { // init animationen
			animationTimer[0] = Time.time;
			animationStatus = new int[] {1,0,0,0,0,0,0,0,0};
			animationValue[0] = 0;
			animationValue[1] = PlayerPrefs.GetInt("GameLevel", 1);
			animationValue[2] = PlayerPrefs.GetInt("GameLevelCounter", 0);
			animationText[3] = TaskGetText(task[0]);
			animationText[4] = TaskGetText(task[1]);
			animationText[5] = TaskGetText(task[2]);
			animationValue[6] = PlayerPrefs.GetInt("EnergyStore", 0);
			animationValue[7] = PlayerPrefs.GetInt("Multiplier", 1);
			animationValue[8] = PlayerPrefs.GetInt("SumEnergy", 0);
			
			variables.CheckPrefsKey();
			
			// Each met task gets a step slot and is marked finished; animationValue[0] counts
			// them.
			if (TaskCheck (task [0])) {
				TaskAnimationInit(3, task[0]);
			}
			if (TaskCheck (task [1])) {
				TaskAnimationInit(4, task[1]);
			}
			if (TaskCheck (task [2])) {
				TaskAnimationInit(5, task[2]);
			}

			// Ten finished tasks raise the game level. Example: counter 9 plus 2 tasks is 11,
			// giving level + 1, counter 1, 1000 energy into both energy totals and multiplier + 1.
			// Everything is written now, so leaving the screen early loses nothing.
			if (animationValue [2] + animationValue [0] >= 10) {
				PlayerPrefs.SetInt ("GameLevel", animationValue [1] + 1);
				PlayerPrefs.SetInt ("GameLevelCounter", animationValue [2] + animationValue [0] - 10);
				PlayerPrefs.SetInt ("EnergyStore", animationValue [6] + 1000);
				PlayerPrefs.SetInt ("Multiplier", animationValue [7] + 1);
				PlayerPrefs.SetInt ("SumEnergy", animationValue [8] + 1000);
			} else {
				PlayerPrefs.SetInt ("GameLevelCounter", animationValue [2] + animationValue [0]);
			}
			
			variables.CreatePrefsKey();
			
			// Continuing that example with steptime 0.5 s from time T: first task at T+0.5,
			// level-up at T+1.0, energy at T+1.5, second task at T+2.0 and end at T+2.5.
			animationStatus [8] = 1; // end status
			animationTimer [8] = animationTimer [0] + animationSteptime;
			animationTimer [0] = animationTimer [8];
			
			// Refreshing task affects only later screens; this one keeps showing the captured
			// animationText.
			TaskGet3 ();
		} 
		else if (animationStatus [0] == 1) {
			// Level-up step: shows the new level and wraps the displayed counter, e.g. 10 becomes
			// 0.
			if (animationStatus [1] == 1 && Time.time > animationTimer [1]) {
				animationStatus [1] = 2;
				animationValue [1]++;
				if (animationValue [2] >= 10) {
					animationValue [2] -= 10;
				}
				audioLevelFinished.Play ();
			}

			if (animationStatus [3] == 1 && Time.time > animationTimer [3]) {
				TaskAnimationDo(3);
			}
			
			if (animationStatus [4] == 1 && Time.time > animationTimer [4]) {
				TaskAnimationDo(4);
			}
			
			if (animationStatus [5] == 1 && Time.time > animationTimer [5]) {
				TaskAnimationDo(5);
			}

			// Shows the 1000 energy bonus in the header counter; the stored value was already
			// written at init.
			if (animationStatus [6] == 1 && Time.time > animationTimer [6]) {
				energyStore = animationValue [6] + 1000;
				animationStatus [6] = 2;
			}
			
			if (animationStatus [8] == 1 && Time.time > animationTimer [8]) {
				animationStatus [8] = 2;
			}
			
			// Overall status 2 stops further step checks.
			if (Time.time > animationTimer[0]) {
				animationStatus[0] = 2;
			}
		}

		MenuTitle ("Game Over");
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - width) / 2, (frame.height - height) / 2, width, height));
		GUI.Box (new Rect (0, 0, width, height), string.Empty);
		textJupiter.alignment = TextAnchor.UpperLeft;
		textTransistor.alignment = TextAnchor.UpperLeft;
		GuiText (5, 1, 6, "Game Level:", textJupiter);
		GuiText (22, 1, 3, animationValue[1].ToString (), textTransistor);
		GuiText (5, 3, 6, "Level Counter:", textJupiter);
		GuiDisplay (14, 3, animationValue[2], 10);
		textJupiter.alignment = TextAnchor.UpperRight;
		GuiText (0, 6, 31, animationText[3], textJupiter);
		if (animationStatus [3] < 2) {
			GuiDisplay (33, 6, 0, 1);
		} 
		else {
			GuiDisplay (33, 6, 1, 1);
		}
		GuiText (0, 8.5f, 31, animationText[4], textJupiter);
		if (animationStatus [4] < 2) {
			GuiDisplay (33, 8.5f, 0, 1);
		} 
		else {
			GuiDisplay (33, 8.5f, 1, 1);
		}
		GuiText (0, 11, 31, animationText[5], textJupiter);
		if (animationStatus [5] < 2) {
			GuiDisplay (33, 11, 0, 1);
		} 
		else {
			GuiDisplay (33, 11, 1, 1);
		}
		// The buttons stay disabled until the end step has played.
		if (animationStatus [8] == 2) {
			button = true;
		}
		if (GuiButton (20, 14.5f, 6, 2, "New Tasks", button)) {
			menu = MenuInit(20);
		}
		if (GuiButton (28, 14.5f, 6, 2, "Game Score", button)) {
			menu = MenuInit(0);
		}
		GuiEndGroup();
		GuiEndGroup();
	}

	/// <summary>
	/// Read-only statistics read from PlayerPrefs on every pass, beside the same picture as the
	/// game-over screen placed at x 308.
	/// </summary>
	void MenuStatistic (Rect frame) 
	{
		int anzahl;
		int statsWidth = 648;
		int statsHeight = 256;
		string energyStoreString;
		string energySumString;
		
		MenuTitle ("Statistics");
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - statsWidth) / 2, (frame.height - statsHeight) / 2, statsWidth, statsHeight));
		GUI.Box (new Rect (0, 0, statsWidth, statsHeight), string.Empty);
		if (imageId < 0)
			GUI.DrawTexture (new Rect (308, 0, 340, statsHeight), imageOnline);
		else
			GUI.DrawTexture (new Rect (308, 0, 512, statsHeight), texGameOver [imageId]);
		textJupiter.alignment = TextAnchor.UpperRight;
		textTransistor.alignment = TextAnchor.UpperLeft;
		GuiText (0.5f, 0.75f, 10, "Game Level:", textJupiter);
		anzahl = PlayerPrefs.GetInt ("GameLevel", 1);
		GUI.color = Color.green;
		GuiText (12.5f, 0.75f, 8, anzahl.ToString (), textTransistor);
		GUI.color = Color.white;
		GuiText (0.5f, 2.25f, 10, "Multiplier:", textJupiter);
		anzahl = PlayerPrefs.GetInt ("Multiplier", 1);
		GuiText (12.5f, 2.25f, 8, anzahl.ToString (), textTransistor);
		GuiText (0.5f, 3.75f, 10, "Number of Games:", textJupiter);
		anzahl = PlayerPrefs.GetInt ("AnzGames", 0);
		GuiText (12.5f, 3.75f, 8, anzahl.ToString (), textTransistor);
		GuiText (0.5f, 6.25f, 10, "Highscore Points:", textJupiter);
		anzahl = PlayerPrefs.GetInt ("Highscore", 0);
		GUI.color = Color.green;
		GuiText (12.5f, 6.25f, 8, anzahl.ToString (), textTransistor);
		GUI.color = Color.white;
		GuiText (0.5f, 7.75f, 10, "Sum Points:", textJupiter);
		anzahl = PlayerPrefs.GetInt ("SumScore", 0);
		GuiText (12.5f, 7.75f, 8, anzahl.ToString (), textTransistor);
		GuiText (0.5f, 10.25f, 10, "Longest Distance:", textJupiter);
		anzahl = PlayerPrefs.GetInt ("Highdistance", 0);
		GuiText (12.5f, 10.25f, 8, anzahl.ToString (), textTransistor);
		GuiText (0.5f, 12.75f, 10, "Stored Energy:", textJupiter);
		anzahl = PlayerPrefs.GetInt ("EnergyStore", 0);
		energyStoreString = anzahl.ToString ();
		GuiText (12.5f, 12.75f, 8, energyStoreString, textTransistor);
		GuiImage (12.5f + energyStoreString.Length / 2f, 12.75f, texEnergy, 32, 32);
		GuiText (0.5f, 14.25f, 10, "Sum Energy:", textJupiter);
		anzahl = PlayerPrefs.GetInt ("SumEnergy", 0);
		energySumString = anzahl.ToString ();
		GuiText (12.5f, 14.25f, 8, energySumString, textTransistor);
		GuiImage (12.5f + energySumString.Length / 2f, 14.25f, texEnergy, 32, 32);
		GuiEndGroup ();
		GuiEndGroup ();
	}

	/// <summary>
	/// Six upgrade tracks, each stored as a level 0 to 5. costArray is indexed by the current
	/// level, so level 2 costs 5000; its sixth entry keeps index 5 valid, where MenuUpgrade shows
	/// "fully upgraded" instead of a button. A stored level outside 0 to 5 would index past the
	/// arrays.
	/// </summary>
	void MenuInventory (Rect frame) 
	{
		int inventoryWidth = 560;
		int inventoryHeight = 290;
		int anzahlAlt;
		int[] costArray = new int[] {1000,2000,5000,10000,20000,0};
		
		MenuTitle ("Inventory");
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - inventoryWidth) / 2, (frame.height - inventoryHeight) / 2, inventoryWidth, inventoryHeight));
		GUI.Box (new Rect (0, 0, inventoryWidth, inventoryHeight), string.Empty);
		textJupiter.alignment = TextAnchor.UpperRight;
		GuiText (1, 1, 12, "Score Multiplier:", textJupiter);
		anzahlAlt = PlayerPrefs.GetInt ("LevelScoreMultiplier", 0);
		// MenuUpgrade has already deducted the energy inside CheckPrefsKey; the level write and
		// CreatePrefsKey here close that pair. This track also raises the shared Multiplier by
		// one, the value that level-ups raise as well.
		if (MenuUpgrade (15, 1, anzahlAlt, 5, costArray[anzahlAlt])) {
			anzahlAlt ++;
			PlayerPrefs.SetInt ("LevelScoreMultiplier", anzahlAlt);
			int anzahl = PlayerPrefs.GetInt ("Multiplier", 1);
			PlayerPrefs.SetInt ("Multiplier", anzahl+1);
			variables.CreatePrefsKey();
		}
		
		GuiText (1, 3.5f, 12, "Energy Multiplier:", textJupiter);
		anzahlAlt = PlayerPrefs.GetInt ("LevelEnergyMultiplier", 0);
		if (MenuUpgrade (15, 3.5f, anzahlAlt, 5, costArray[anzahlAlt])) {
			anzahlAlt ++;
			PlayerPrefs.SetInt ("LevelEnergyMultiplier", anzahlAlt);
			PlayerPrefs.SetInt ("EnergyAdd", anzahlAlt);
			variables.CreatePrefsKey();
		}
		
		GuiText (1, 6, 12, "Shooting Frequency:", textJupiter);
		anzahlAlt = PlayerPrefs.GetInt ("LevelShootingFrequency", 0);
		if (MenuUpgrade (15, 6, anzahlAlt, 5, costArray[anzahlAlt])) {
			anzahlAlt ++;
			PlayerPrefs.SetInt ("LevelShootingFrequency", anzahlAlt);
			// The derived value is indexed by the new level, e.g. level 3 stores FireRateSub
			// 0.045.
			float[] fireRateArray = new float[] {0.0f,0.015f,0.03f,0.045f,0.06f,0.075f}; 
			PlayerPrefs.SetFloat ("FireRateSub", fireRateArray[anzahlAlt]);
			variables.CreatePrefsKey();
		}
		
		GuiText (1, 8.5f, 12, "Maneuvering Speed:", textJupiter);
		anzahlAlt = PlayerPrefs.GetInt ("LevelManeuverSpeed", 0);
		if (MenuUpgrade (15, 8.5f, anzahlAlt, 5, costArray[anzahlAlt])) {
			anzahlAlt ++;
			PlayerPrefs.SetInt ("LevelManeuverSpeed", anzahlAlt);
			float[] maneuverSpeedArray = new float[] {0.0f,0.5f,1.0f,1.5f,2.0f,2.5f}; 
			PlayerPrefs.SetFloat ("ManeuverSpeedAdd", maneuverSpeedArray[anzahlAlt]);
			variables.CreatePrefsKey();
		}
		
		GuiText (1, 11, 12, "Radiation Protection:", textJupiter);
		anzahlAlt = PlayerPrefs.GetInt ("LevelRadiationProtection", 0);
		if (MenuUpgrade (15, 11, anzahlAlt, 5, costArray[anzahlAlt])) {
			anzahlAlt ++;
			PlayerPrefs.SetInt ("LevelRadiationProtection", anzahlAlt);
			// Level 2 stores SchadenMulti 0.81; each step is about a tenth lower than the one
			// before.
			float[] schadenMultiArray = new float[] {1.0f,0.90f,0.81f,0.73f,0.66f,0.59f}; 
			PlayerPrefs.SetFloat ("SchadenMulti", schadenMultiArray[anzahlAlt]);
			variables.CreatePrefsKey();
		}
		
		GuiText (1, 13.5f, 12, "Shield Duration:", textJupiter);
		anzahlAlt = PlayerPrefs.GetInt ("LevelShieldDuration", 0);
		if (MenuUpgrade (15, 13.5f, anzahlAlt, 5, costArray[anzahlAlt])) {
			anzahlAlt ++;
			PlayerPrefs.SetInt ("LevelShieldDuration", anzahlAlt);
			float[] shieldDurationArray = new float[] {0.0f,4.0f,8.0f,12.0f,16.0f,20.0f}; 
			PlayerPrefs.SetFloat ("ShieldDurationAdd", shieldDurationArray[anzahlAlt]);
			variables.CreatePrefsKey();
		}
		
		GuiText (1, 16, 12, "Gimmick Probability:", textJupiter);
		anzahlAlt = PlayerPrefs.GetInt ("LevelGimmickProbability", 0);
		if (MenuUpgrade (15, 16, anzahlAlt, 5, costArray[anzahlAlt])) {
			anzahlAlt ++;
			PlayerPrefs.SetInt ("LevelGimmickProbability", anzahlAlt);
			PlayerPrefs.SetInt ("GimmickSub", anzahlAlt);
			variables.CreatePrefsKey();
		}
		
		GuiEndGroup ();
		GuiEndGroup ();
	}

	/// <summary>
	/// Volume and touch sensitivity take effect at once; quality and resolution are only recorded
	/// in the change* fields and applied at exit. Slider values are rounded, so each row steps
	/// through whole numbers.
	/// </summary>
	void MenuSettings (Rect frame)
	{
		float level;
		string levelString;
		int settingsWidth = 540;
		int settingsHeight = 250;

		MenuTitle ("Settings");
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - settingsWidth) / 2, (frame.height - settingsHeight) / 2, settingsWidth, settingsHeight));
		GUI.Box (new Rect (0, 0, settingsWidth, settingsHeight), string.Empty);
		textJupiter.alignment = TextAnchor.UpperRight;
		textArialBold.alignment = TextAnchor.UpperLeft;
		GuiText (0, 1, 12, "Audio Volume:", textJupiter);
		// Volume goes straight to AudioListener and is not written to PlayerPrefs here.
		float volume = AudioListener.volume;
		level = GuiSlider (14, 1, 10, volume, 0, 1);
		if (level != volume) {
			volume = level;
			AudioListener.volume = volume;
		}
		level = Mathf.Round(volume * 100);
		GuiText (26, 1, 3, level.ToString (), textArialBold);
		GuiText (0, 3.5f, 12, "Touch Sensitivity:", textJupiter);
		level = Mathf.Round (GuiSlider (14, 3.5f, 10, touchSensitivityValue, 0, 5));
		if (level != touchSensitivityValue) {
			touchSensitivityValue = (int)level;
			PlayerPrefs.SetInt ("TouchSensitivity", touchSensitivityValue);
		}
		// Slider value 0 to 5: 0 to 2 are the left side, 3 to 5 the right side, each low, normal
		// and high.
		string[] touchSensitivityText = new string[] {"Left Low", "Left Normal", "Left High", "Right Low", "Right Normal", "Right High"};
		GuiText (26, 3.5f, 3, touchSensitivityText [touchSensitivityValue], textArialBold);
		GuiText (0, 6, 12, "Graphic Quality:", textJupiter);
		string[] qualityNamesArray = QualitySettings.names;
		level = Mathf.Round(GuiSlider (14, 6, 10, changeQualityLevel, 0, qualityNamesArray.Length-1));
		if (level != changeQualityLevel)
		{
			changeQualityLevel = (int)level;
			changeQuality = true;
			// While details are on Auto (3), a quality change resets DetailsLevelAuto to 2.
			if (detailsLevel == 3) {
				PlayerPrefs.SetInt ("DetailsLevelAuto", 2);
			}
		}
		GuiText (26, 6, 6, qualityNamesArray[changeQualityLevel], textArialBold);
		GuiText (0, 8.5f, 12, "Graphic Details:", textJupiter);
		// Details range 0 to 3, where 3 is Auto; the stored auto value follows a manual choice,
		// and choosing Auto starts it at 2.
		level = Mathf.Round(GuiSlider (14, 8.5f, 10, detailsLevel, 0, 3));
		if (level != detailsLevel) {
			detailsLevel = (int)level;
			PlayerPrefs.SetInt ("DetailsLevel", detailsLevel);
			if (detailsLevel == 3) {
				PlayerPrefs.SetInt ("DetailsLevelAuto", 2); // Middle
			} 
			else {
				PlayerPrefs.SetInt ("DetailsLevelAuto", detailsLevel);
			}
		}
		if (detailsLevel == 0) {
			levelString = "Low";
		} 
		else if (detailsLevel == 1) {
			levelString = "Middle";
		} 
		else if (detailsLevel == 2) {
			levelString = "High";
		} 
		else {
			levelString = "Auto";
		}
		GuiText (26, 8.5f, 3, levelString, textArialBold);
		GuiText (0, 11, 12, "Graphic Resolution:", textJupiter);
		Resolution[] resolutionArray = Screen.resolutions;
		// Finds the pending resolution in Screen.resolutions; if it is not listed, the slider
		// shows index 0.
		int resolutionIndex = 0;
		for (int i=0; i<resolutionArray.Length; i++) {
			if (changeResolutionWidth == resolutionArray[i].width && changeResolutionHeight == resolutionArray[i].height) {
				resolutionIndex = i;
			}
		}
		level = Mathf.Round(GuiSlider (14, 11, 10, resolutionIndex, 0, Mathf.Clamp(resolutionArray.Length-1,0,resolutionArray.Length-1)));
		if (level != resolutionIndex) {
			resolutionIndex = (int)level;
			changeResolution = true;
			changeResolutionWidth = resolutionArray [resolutionIndex].width;
			changeResolutionHeight = resolutionArray [resolutionIndex].height;
			if (detailsLevel == 3) {
				PlayerPrefs.SetInt ("DetailsLevelAuto", 2);
			}
		}
		// With no listed resolutions the current screen size is shown.
		if (resolutionArray.Length > 0) {
			levelString = resolutionArray [resolutionIndex].width.ToString () + "x" + resolutionArray [resolutionIndex].height.ToString ();
		} 
		else {
			levelString = Screen.width.ToString () + "x" + Screen.height.ToString ();
		}
		GuiText (26, 11, 3, levelString, textArialBold);
		GuiText (0, 13.5f, 12, "Fire Button:", textJupiter);
		// Values 1 to 8 map to the input buttons "Fire1" to "Fire8"; each must be defined in the
		// input settings for Input.GetButton.
		level = Mathf.Round (GuiSlider (14, 13.5f, 10, fireButtonValue, 1, 8));
		if (level != fireButtonValue) {
			fireButtonValue = (int)level;
			PlayerPrefs.SetInt ("FireButton", fireButtonValue);
			fireButton = "Fire" + fireButtonValue.ToString ();
		}
		GuiText (26, 13.5f, 3, fireButton, textArialBold);
		GuiEndGroup ();
		GuiEndGroup ();
	}
	
	/// <summary>
	/// Splash picture, version line and entry points to tutorial, manual and credits.
	/// </summary>
	void MenuInfo (Rect frame) 
	{
		int splashImageWidth = 624;
		int splashImageHeight = 256;
		string text = string.Empty;

		MenuTitle ("Game Info");
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - splashImageWidth) / 2, (frame.height - splashImageHeight) / 2, splashImageWidth, splashImageHeight));
		GUI.Box (new Rect (0, 0, splashImageWidth, splashImageHeight), string.Empty);
		GUI.DrawTexture (new Rect (0, 0, 512, splashImageHeight), texSplashImage);
		if (variables.goldEdition) {
			GUI.DrawTexture (new Rect (448, 192, 64, 64), texGoldCorner);
		}
		
		textArialBold.alignment = TextAnchor.UpperLeft;
		text = gameController.gameVersion.ToString ();
		// A whole-number version prints as one character, e.g. 2 gives "2", and gets ".0"
		// appended.
		if (text.Length == 1) {
			text = text + ".0";
		} 
		if (variables.versionController == 1) {
			text = text + " - new version available!";
		}
		else if (variables.versionController == -1) {
			text = text + " - security host conflict!";
		}
		GuiText (1, 14, 10, "Version: " + text, textArialBold);
		// MenuInit(19) returns 6, so Tutorial sets the tutorial flag and starts the flight.
		if (GuiButton (33, 8, 5, 2, "Tutorial", true)) {
			menu = MenuInit(19);
		}
		if (GuiButton (33, 11, 5, 2, "Manual", true)) {
			menu = 17;
		}
		if (GuiButton (33, 14, 5, 2, "Credits", true)) {
			menu = 18;
		}
			
		GuiEndGroup();
		GuiEndGroup();
	}

	/// <summary>
	/// Login form bound to variables.textLogin and variables.textPassword, which auto-login in
	/// Start also reads. The screen polls downloadStatusLogin every pass and moves to the message
	/// screen once the coroutine reports 2, 3 or 4.
	/// </summary>
	void MenuLogin (Rect frame){
		bool bttn;
		int menuWidth = 480;
		int menuHeight = 200;
	
		textTitle = "Network Login";
		MenuTitle (textTitle);
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - menuWidth) / 2, (frame.height - menuHeight) / 2, menuWidth, menuHeight));
		GUI.Box (new Rect (0, 0, menuWidth, menuHeight), string.Empty);
		textJupiter.alignment = TextAnchor.UpperRight;
		GuiText (0, 1, 8, "Login:", textJupiter);
		variables.textLogin = GuiTextField (10, 1, 10, variables.textLogin, 24, false);
		GuiText (0, 3, 8, "Password:", textJupiter);
		variables.textPassword = GuiTextField (10, 3, 10, variables.textPassword, 24, true);
		
		// Disabled while a request is in flight (status 1), so a second login coroutine cannot
		// start.
		if (variables.textLogin.Length > 0 && variables.textPassword.Length > 0 && downloadStatusLogin != 1) {
			bttn = true;
		} 
		else {
			bttn = false;
		}
		if (GuiButton (22, 2, 5, 2, "Login", bttn)) {
			StartCoroutine (OnlineLogin (variables.textLogin, variables.textPassword));
		}
		textSmall.alignment = TextAnchor.UpperRight;
		GuiText (5, 6, 13, "Auto login at game start:", textJupiter);
		int autoLogin = PlayerPrefs.GetInt ("PlayerAutoLogin", 0);
		if (autoLogin == 1) {
			bttn = true;
		}
		else {
			bttn = false;
		}
		// GuiToggle returns the new state; a difference from bttn means the player clicked it, and
		// the inverted value is stored.
		if (GuiToggle (19, 6, bttn) != bttn) {
			if (bttn) {
				autoLogin = 0;
			}
			else {
				autoLogin = 1;
			}
			PlayerPrefs.SetInt ("PlayerAutoLogin", autoLogin);
		}
		
		GuiText (1, 10, 19, "You don't have a space account?", textJupiter);
		// Clears this class's account fields before opening the account form.
		if (GuiButton (22, 10, 5, 2, "Create", true)) {
			textLogin = string.Empty;
			textPassword = string.Empty;
			textName = string.Empty;
			menu = MenuInit(12);
		}
		if (downloadStatusLogin == 2) {
			textMessage = "Login succeeded.";
			menu = 21;
		}
		else if (downloadStatusLogin == 3) {
			textMessage = "Network Error, please check your network connection.";
			menu = 21;
		}
		else if (downloadStatusLogin == 4) {
			textMessage = "Login rejected, please check your login information.";
			menu = 21;
		}
		GuiEndGroup ();
		GuiEndGroup ();
	}

	/// <summary>
	/// Shows textMessage under the title left in textTitle by the screen that switched here; it has
	/// no buttons of its own and is left through the navigation bar.
	/// </summary>
	void MenuMessage (Rect frame){
		int menuWidth = 480;
		int menuHeight = 145;
		MenuTitle (textTitle);
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - menuWidth) / 2, (frame.height - menuHeight) / 2, menuWidth, menuHeight));
		GUI.Box (new Rect (0, 0, menuWidth, menuHeight), string.Empty);
		textJupiter.alignment = TextAnchor.UpperCenter;
		GuiText (0, 4, 30, textMessage, textJupiter);
		GuiEndGroup ();
		GuiEndGroup ();
	}

	/// <summary>
	/// Account form using this class's own textLogin, textPassword and textName rather than the
	/// login fields; login and password allow 24 characters, the name 40.
	/// </summary>
	void MenuAccount (Rect frame){
		int menuWidth = 480;
		int menuHeight = 210;
		bool bttn;
		
		textTitle = "Create Space Account";
		MenuTitle (textTitle);
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - menuWidth) / 2, (frame.height - menuHeight) / 2, menuWidth, menuHeight));
		GUI.Box (new Rect (0, 0, menuWidth, menuHeight), string.Empty);
		textJupiter.alignment = TextAnchor.UpperLeft;
		GuiText (2, 1, 24, "Create your own Login / Password combination:", textJupiter);
		textJupiter.alignment = TextAnchor.UpperRight;
		textArialBold.alignment = TextAnchor.UpperLeft;
		GuiText (0, 4, 8, "Login:", textJupiter);
		textLogin = GuiTextField (10, 4, 10, textLogin, 24, false);
		GuiText (0, 6, 8, "Password:", textJupiter);
		textPassword = GuiTextField (10, 6, 10, textPassword, 24, true);
		GuiText (0, 8, 8, "Name:", textJupiter);
		textName = GuiTextField (10, 8, 16, textName, 40, false);
		
		if (textLogin.Length > 0 && textPassword.Length > 0 && textName.Length > 0 && downloadStatusAccount != 1) {
			bttn = true;
		} 
		else {
			bttn = false;
		}
		if (GuiButton (22, 5, 5, 2, "Create", bttn)) {
			StartCoroutine (OnlineAccount (textLogin, textPassword, textName));
		}
		textArialBold.alignment = TextAnchor.UpperLeft;
		GuiText (10, 10.5f, 26, "Your name will be shown in the Hall of Fame.", textArialBold);
		
		// On success OnlineAccount has also turned auto-login on.
		if (downloadStatusAccount == 2) {
			textMessage = "Account created and login succeeded.";
			menu = 21;
		}
		else if (downloadStatusAccount == 3) {
			textMessage = "Network Error, please check your network connection.";
			menu = 21;
		}
		else if (downloadStatusAccount == 4) {
			textMessage = "Account rejected, login and password is allready used.";
			menu = 21;
		}
		GuiEndGroup ();
		GuiEndGroup ();
	}

	/// <summary>
	/// Hall of fame. On entry, with status 0 from MenuInit(10), it downloads the top 100 unless a
	/// list is cached, then draws the rows once the status is 2.
	/// </summary>
	void MenuHighscores (Rect frame){
		int i;
		Rect position;
		int highscoresWidth = 640;
		int highscoresHeight = 280;

		if (downloadStatusHighscores == 0) {
			if (highscoresAnzahl == 0) {
				StartCoroutine (OnlineHighscores (100));
			} 
			else {
				downloadStatusHighscores = 2; // show cached highscores
			}
		}

		textTitle = "Hall of Fame";
		MenuTitle (textTitle);
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - highscoresWidth) / 2, (frame.height - highscoresHeight) / 2, highscoresWidth, highscoresHeight));
		GUI.Box (new Rect (0, 0, highscoresWidth, highscoresHeight), string.Empty);
		if (downloadStatusHighscores == 1) {
		}
		else if (downloadStatusHighscores == 2) {
			// Touch area in window coordinates for dragging the list. TouchArea returns a finished
			// drag once, and touchMove shifts the view during a drag without changing the stored
			// position. Example: stored 100 and a drag 40 pixels in progress shows the view at 140
			// while 100 stays stored; on release 40 is added, giving 140.
			position = new Rect (frame.x + (frame.width - highscoresWidth) / 2 + 0.5f * guiZ, frame.y + (frame.height - highscoresHeight) / 2 + 0.75f * guiZ, 38f * guiZ, 16f * guiZ);
			scrollPositionHighscores = scrollPositionHighscores + TouchArea (position);
			scrollPositionHighscores = GuiBeginScrollView (0.5f, 0.75f, 39, 16, scrollPositionHighscores + touchMove, highscoresAnzahl) - touchMove;
			// Rows start at 1 because index 0 holds the player's own entry; rank i is drawn at y =
			// i - 1 grid units.
			for (i=1; i<=highscoresAnzahl; i++) {
				if (i == highscoresRanking) {
					GUI.color = Color.green;
				}
				textJupiter.alignment = TextAnchor.UpperRight;
				GuiText (0.5f, i - 1, 2, i.ToString (), textJupiter);
				textJupiter.alignment = TextAnchor.UpperLeft;
				GuiText (4, i - 1, 20, highscoresName [i], textJupiter);
				textJupiter.alignment = TextAnchor.UpperCenter;
				GuiText (20, i - 1, 4, "Level " + highscoresLevel [i].ToString (), textJupiter);
				textTransistor.alignment = TextAnchor.UpperRight;
				GuiText (23, i - 1, 8, highscoresScore [i].ToString (), textTransistor);
				if (i == highscoresRanking) {
					GUI.color = Color.white;
				}
				if (highscoresShip [i] == 1) {
					GuiImage (34, i - 1, texMicroShip1, 32, 16);
				} 
				else {
					GuiImage (34, i - 1, texMicroShip2, 32, 16);
				}
			}
			GuiEndScrollView ();
		}
		else if (downloadStatusHighscores == 3) {
			textMessage = "Network Error, please check your network connection.";
			menu = 21;
		}
		GuiEndGroup ();
		GuiEndGroup ();
	}

	/// <summary>
	/// Product list. With in-app purchasing the buy buttons stay disabled until openIAB.shopStatus
	/// is 1, and a purchase reported by shopCheckPurchase is delivered through MenuShopArticle with
	/// price -1; without it each button starts the web order path. Ship products are disabled once
	/// ShipStatus is 1, the gold edition once owned.
	/// </summary>
	void MenuShop (Rect frame){
		int shopWidth = 680;
		int shopHeight = 280;
		bool highscoreBttn = true;
		bool shipBttn = true;
		
		if (PlayerPrefs.GetInt ("ShipStatus", 0) == 1) {
			shipBttn = false;
		}
		
		if (openIAB.shopOpenIAB) {
			if (openIAB.shopStatus != 1) {
				highscoreBttn = false;
			}
			int shopOption = openIAB.shopCheckPurchase ();
			if (shopOption > 0) {
				// Delivery is skipped for products already owned: ships (3, 4) once ShipStatus is
				// set and gold (5) in the gold edition; energy (1, 2) is always delivered.
				if (shopOption < 3 || (shopOption < 5 && shipBttn) || (shopOption == 5 && !variables.goldEdition)) {
					MenuShopArticle (shopOption, -1); // read product software transaction (in-app purchase) in case of device reboot
				}
			}
		}
		
		MenuTitle ("Online Shop");
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - shopWidth) / 2, (frame.height - shopHeight) / 2, shopWidth, shopHeight));
		GUI.Box (new Rect (0, 0, shopWidth, shopHeight), string.Empty);
		textJupiter.alignment = TextAnchor.UpperLeft;
		textJupiterSmall.alignment = TextAnchor.UpperLeft;

		Rect position = new Rect (frame.x + (frame.width - shopWidth) / 2 + 0.5f * guiZ, frame.y + (frame.height - shopHeight) / 2 + 0.75f * guiZ, 40.5f * guiZ, 16f * guiZ);
		scrollPositionShop = scrollPositionShop + TouchArea (position);
		// Content is 19 rows tall, so the Confirm row at 17.5 lies below the 16 visible rows until
		// scrolled.
		scrollPositionShop = GuiBeginScrollView (0.5f, 0.75f, 41.5f, 16, scrollPositionShop + touchMove, 19) - touchMove;
		GuiImage (0.5f, 1, texSmallGold, 64, 32);
		GuiText (5.5f, 0.3f, 10, "Gold Edition", textJupiter);
		textArialBold.alignment = TextAnchor.UpperLeft;
		GuiText (5.5f, 1.5f, 32, "Upgrade to adfree Gold Edition: No ads and gamepad support, including all menus.", textArialBold);
		// The price argument is the whole euro amount shown on the button.
		if (GuiButton (37, 1, 2.5f, 2.2f, "2 €", highscoreBttn && !variables.goldEdition)) {
			MenuShopArticle (5, 2);
		}
		GuiImage (0.5f, 4, texSmallEnergy, 64, 32);
		GuiText (5.5f, 3.3f, 10, "Energy package small", textJupiter);
		textArialBold.alignment = TextAnchor.UpperLeft;
		GuiText (5.5f, 4.5f, 32, "20 thousend units of blue energy to enable you to upgrade your ship or safe your life.", textArialBold);
		if (GuiButton (37, 4, 2.5f, 2.2f, "2 €", highscoreBttn)) {
			MenuShopArticle (1, 2);
		}
		GuiImage (0.5f, 7, texSmallEnergy, 64, 32);
		GuiText (5.5f, 6.3f, 10, "Energy package big", textJupiter);
		textArialBold.alignment = TextAnchor.UpperLeft;
		GuiText (5.5f, 7.5f, 32, "100 thousend units of blue energy to enable you to upgrade your ship or safe your life.", textArialBold);
		if (GuiButton (37, 7, 2.5f, 2.2f, "5 €", highscoreBttn)) {
			MenuShopArticle (2, 5);
		}
		GuiImage (0.5f, 10, texSmallShip1, 64, 32);
		GuiText (5.5f, 9.3f, 10, "FX 2000", textJupiter);
		textArialBold.alignment = TextAnchor.UpperLeft;
		GuiText (5.5f, 10.5f, 32, "Cool sporty spaceship with proton power engines, delta wings and plasma laser gun!", textArialBold);
		if (GuiButton (37, 10, 2.5f, 2.2f, "5 €", highscoreBttn && shipBttn)) {
			MenuShopArticle (3, 5);
		}
		GuiImage (0.5f, 13, texSmallShip2, 64, 32);
		GuiText (5.5f, 12.3f, 10, "FX 2000 + Energy package big", textJupiter);
		textArialBold.alignment = TextAnchor.UpperLeft;
		GuiText (5.5f, 13.5f, 32, "Cool sporty spaceship + 100 thousend units of energy. All you need for big success!", textArialBold);
		if (GuiButton (37, 13, 2.5f, 2.2f, "8 €", highscoreBttn && shipBttn)) {
			MenuShopArticle (4, 8);
		}
		
		GuiText (1, 17.5f, 10, "You already have an order number for your product?", textJupiterSmall);
		if (GuiButton (25, 17.5f, 6, 2, "Confirm", true)) {
			menu = MenuInit (14);
		}
		
		GuiEndScrollView ();
		GuiEndGroup ();
		GuiEndGroup ();
	}
	
	/// <summary>
	/// Manual confirmation of an existing order ID entered as two four-character halves. Confirm is
	/// enabled only when both halves are full; the eight characters go to OnlineShopConfirm, and
	/// status 2 moves on to the finished screen with the confirmed product.
	/// </summary>
	void MenuShopConfirm (Rect frame) 
	{
		if (downloadStatusShop == 2) {
			shopOrderId = downloadOrderId;
			shopOrderProduct = downloadProduct;
			menu = MenuInit (16);
		}
		bool bttn;
		int menuWidth = 480;
		int menuHeight = 145;
		
		textTitle = "Online Shop";
		MenuTitle (textTitle);
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - menuWidth) / 2, (frame.height - menuHeight) / 2, menuWidth, menuHeight));
		GUI.Box (new Rect (0, 0, menuWidth, menuHeight), string.Empty);
		textJupiter.alignment = TextAnchor.UpperRight;
		textJupiterSmall.alignment = TextAnchor.UpperLeft;
		GuiText (2, 1, 24, "If you allready have an order ID, please enter and confirm:", textJupiterSmall);
		GuiText (0, 4, 8, "Order ID:", textJupiter);
		textOrderId1 = GuiTextField (10, 4, 4, textOrderId1, 4, false);
		textOrderId2 = GuiTextField (15, 4, 4, textOrderId2, 4, false);

		if (textOrderId1.Length == 4 && textOrderId2.Length == 4) {
			bttn = true;
		} 
		else {
			bttn = false;
			// Editing a half clears an earlier "no payment" result, so the red hint disappears.
			if (downloadStatusShop == 4) {
				downloadStatusShop = 0;
			}
		}
		if (GuiButton (21, 4, 6, 2, "Confirm", bttn)) {
			StartCoroutine (OnlineShopConfirm (textOrderId1 + textOrderId2));
		}
		
		if (downloadStatusShop == 4) {
			textArialBold.alignment = TextAnchor.UpperRight;
			GUI.color = Color.red;
			GuiText (0, 7, 28, "There is no processed payment available for this order ID!", textArialBold);
			GUI.color = Color.white;
		}
		else if (downloadStatusShop == 3) {
			textMessage = "Network Error, please check your network connection.";
			menu = 21;
		}
		GuiEndGroup ();
		GuiEndGroup ();
	}
	
	/// <summary>
	/// Web payment flow: waits for the order ID (status 6), shows it in two halves, opens the
	/// payment form with that ID and lets the player confirm afterwards; status 2 from a
	/// confirmation moves on to the finished screen.
	/// </summary>
	void MenuShopBuy (Rect frame) 
	{
		if (downloadStatusShop == 6) { // Bestellnummer erzeugt
			shopOrderId = downloadOrderId;
			// Needs an order ID of at least eight characters, since Substring throws on a shorter
			// one.
			textOrderId1 = shopOrderId.Substring (0, 4);
			textOrderId2 = shopOrderId.Substring (4, 4);
		} 
		else if (downloadStatusShop == 2) { // Bestellnummer bestätigt
			menu = MenuInit (16); 
		} 
		
		// Bestelldaten
		int menuWidth = 540;
		int menuHeight = 192;
		
		textTitle = "Online Shop";
		MenuTitle (textTitle);
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - menuWidth) / 2, (frame.height - menuHeight) / 2, menuWidth, menuHeight));
		GUI.Box (new Rect (0, 0, menuWidth, menuHeight), string.Empty);
		textJupiter.alignment = TextAnchor.UpperRight;
		textJupiterSmall.alignment = TextAnchor.UpperLeft;
		textTransistor.alignment = TextAnchor.UpperLeft;
		textArialBold.alignment = TextAnchor.UpperLeft;
		GuiImage (0.5f, 1, shopOrderImage, 64, 32);
		GuiText (5.5f, 1, 10, shopOrderTitle, textJupiterSmall);
		// The order block appears after the ID arrived (6), during a confirmation (1) and after a
		// rejected one (4); nothing shows while the ID is still requested (5).
		if (downloadStatusShop == 6 || downloadStatusShop == 1 || downloadStatusShop == 4) {
			GuiText (0, 4, 8, "Order ID:", textJupiter);
			GUI.color = Color.green;
			GuiText (11, 4, 4, textOrderId1, textTransistor);
			GuiText (14, 4, 4, textOrderId2, textTransistor);
			GUI.color = Color.white;
			GuiImage (28.5f, 3.95f, texPayPal, 64, 64);
			if (GuiButton (21, 4, 6, 2, "Pay", !(shopConfirm == 2 || shopConfirm == 4))) {
				Application.OpenURL (urlShopZahlformular + "?OrderId=" + shopOrderId);
				shopConfirm = 1; // Zahlung am PayPal ausgelöst
			}
			GuiText (3, 7, 20, "After your payment press 'Confirm':", textJupiterSmall);
			// Confirm unlocks once Pay was pressed. When shopConfirm is 2, pending Invoke calls on
			// this behaviour are cancelled and the state becomes 4, which keeps Pay disabled;
			// otherwise it becomes 3.
			if (GuiButton (21, 7, 6, 2, "Confirm", (shopConfirm > 0))) {
				if (shopConfirm == 2) {
					CancelInvoke ();
					shopConfirm = 4;
				} 
				else {
					shopConfirm = 3;
				}
				StartCoroutine (OnlineShopConfirm (shopOrderId));
			}
		}
		
		// The "not finished" hint appears only after the player confirmed, with shopConfirm 3 or
		// 4.
		if (downloadStatusShop == 4 && shopConfirm > 2) {
			textArialBold.alignment = TextAnchor.UpperRight;
			GUI.color = Color.red;
			GuiText (4, 9.5f, 28, "The payment process for this order ID has not been finished!", textArialBold);
			GUI.color = Color.white;
		}
		else if (downloadStatusShop == 3 || downloadStatusShop == 7) {
			textMessage = "Network Error, please check your network connection.";
			menu = 21;
		}

		GuiEndGroup ();
		GuiEndGroup ();
	}
	
	/// <summary>
	/// Grants the purchased product on the first pass after MenuInit(16) and then just shows it.
	/// Stored energy is reread first so the grant adds to the current PlayerPrefs value, and
	/// clearing shopOrderStatus afterwards keeps later passes from granting again.
	/// </summary>
	void MenuShopFinished (Rect frame) 
	{
		if (shopOrderStatus) {
			energyStore = PlayerPrefs.GetInt ("EnergyStore", 0);
			variables.CheckPrefsKey ();
			// set product information
			switch (shopOrderProduct) {
				case 1: // small energy
					energyStore += 20000;
					PlayerPrefs.SetInt ("EnergyStore", energyStore);
					audioEnergyPing.Play ();
					shopOrderImage = texSmallEnergy;
					shopOrderTitle = "Energy package small";
					break;
				case 2: // big energy
					energyStore += 100000;
					PlayerPrefs.SetInt ("EnergyStore", energyStore);
					audioEnergyPing.Play ();
					shopOrderImage = texSmallEnergy;
					shopOrderTitle = "Energy package big";
					break;
				case 3: // FX 2000
					PlayerPrefs.SetInt ("ShipStatus", 1);
					PlayerPrefs.SetInt ("ShipType", 2);
					audioLevelFinished.Play ();
					shopOrderImage = texSmallShip1;
					shopOrderTitle = "FX 2000";
					break;
				case 4: // FX 2000 and big energy
					PlayerPrefs.SetInt ("ShipStatus", 1);
					PlayerPrefs.SetInt ("ShipType", 2);
					energyStore += 100000;
					PlayerPrefs.SetInt ("EnergyStore", energyStore);
					audioLevelFinished.Play ();
					shopOrderImage = texSmallShip2;
					shopOrderTitle = "FX 2000 + Energy package big";
					break;
				// Clearing variables.admob here also means OnGUI skips the banner countdown at
				// exit.
				case 5: // Gold Edition
					PlayerPrefs.SetInt ("GoldEdition", 1);
					variables.goldEdition = true;
					variables.admob = false;
					audioLevelFinished.Play ();
					shopOrderImage = texSmallGold;
					shopOrderTitle = "Gold Edition";
					break;
			}
			variables.CreatePrefsKey();
			shopOrderStatus = false;
		}
		
		int menuWidth = 480;
		int menuHeight = 145;

		MenuTitle ("Online Shop");
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - menuWidth) / 2, (frame.height - menuHeight) / 2, menuWidth, menuHeight));
		GUI.Box (new Rect (0, 0, menuWidth, menuHeight), string.Empty);
		textJupiter.alignment = TextAnchor.UpperLeft;
		textJupiterSmall.alignment = TextAnchor.UpperLeft;
		GuiImage (0.5f, 1, shopOrderImage, 64, 32);
		GuiText (5.5f, 1, 10, shopOrderTitle, textJupiterSmall);
		GuiText (4, 4, 8, "Your purchase has completed successfully.", textJupiter);
		GuiEndGroup ();
		GuiEndGroup ();
	}
	
	/// <summary>
	/// Starts buying product 1 to 5 at the given euro price: sets image and title for the order
	/// screens, then either takes the in-app path, where price -1 means already paid and goes
	/// straight to delivery, or requests an order ID from the server and shows the web payment
	/// screen.
	/// </summary>
	void MenuShopArticle (int product, int price)
	{
		/* Shop Produkte: 
		 * 1 - Energiepaket klein 
		 * 2 - Energiepaket groß
		 * 3 - Raumschiff FX 2000
		 * 4 - Spezialpaket (Raumschiff) 
		 *     Beinhaltet: 1 Raumschiff FX 2000 + 1 Energiepaket groß
		 * 5 - adfreie Gold Edition
		 */ 
		
		shopOrderId = string.Empty;
		shopOrderProduct = product;
		shopConfirm = 0;
		gameController.messageText = string.Empty;
		
		switch (shopOrderProduct) {
			case 1: // klein
				shopOrderImage = texSmallEnergy;
				shopOrderTitle = "Energy package small";
				break;
			case 2: // groß
				shopOrderImage = texSmallEnergy;
				shopOrderTitle = "Energy package big";
				break;
			case 3: // Raumschiff "FX 2000"
				shopOrderImage = texSmallShip1;
				shopOrderTitle = "FX 2000";
				break;
			case 4: // Spezial mit Raumschiff "FX 2000"
				shopOrderImage = texSmallShip2;
				shopOrderTitle = "FX 2000 + Energy package big";
				break;
			case 5: // GoldEdition
				shopOrderImage = texSmallGold;
				shopOrderTitle = "Gold Edition";
				break;
		}
		
		// 1. Nutze die Software Transaktion (In-App Purchase)
		// 2. Nutze die Web Transaktion (Online Bezahlsystem)
		if (openIAB.shopOpenIAB) {
			if (price < 0) { // weiter ohne OrderId (Bezahlvorgang bereits durchgeführt)
				menu = MenuInit(16); // MenuShopFinished
			} 
			else {
				openIAB.shopPurchase (shopOrderProduct); // In-App Purchase
			}
		} 
		else { // Web Transaktion
			StartCoroutine (OnlineShopId (product, price, shopOrderTitle)); // get OrderId by server
			menu = MenuInit(15); // MenuShopBuy
		}
	}
	
	/// <summary>
	/// Two side-by-side panels for the ships; each group is half the width, so the full-width box
	/// inside is clipped to its half. The current ShipType is labelled green, and ship 2 can be
	/// selected only when ShipStatus is 1.
	/// </summary>
	void MenuShip (Rect frame)
	{
		int shipWidth = 640;
		int shipHeight = 280;
		bool shipStatus = false;
		int shipType = PlayerPrefs.GetInt ("ShipType", 1);
		if (PlayerPrefs.GetInt ("ShipStatus", 0) == 1)
			shipStatus = true;
		
		MenuTitle ("Ship Manager");
		GuiBeginGroup (frame);
		textJupiterSmall.alignment = TextAnchor.UpperLeft;
		GuiBeginGroup (new Rect ((frame.width - shipWidth) / 2, (frame.height - shipHeight) / 2, shipWidth / 2 - 5, shipHeight));
		GUI.Box (new Rect (0, 0, shipWidth, shipHeight), string.Empty);
		if (shipType == 1) {
			GUI.color = Color.green;
		}
		GuiText (1, 0.5f, 10, "DX 1500 comfort", textJupiterSmall);
		GUI.color = Color.black; // Box background color
		GUI.Box (new Rect (8, 29, 300, 200), string.Empty, boxWhite);
		GUI.color = Color.white;
		GuiImage (1.875f, 7.5f, texBigShip1, 256, 230);
		if (GuiButton (7, 15.5f, 6, 2, "Select", true)) {
			variables.CheckPrefsKey ();
			PlayerPrefs.SetInt ("ShipType", 1);
			variables.CreatePrefsKey ();
		}
		
		GuiEndGroup ();
		GuiBeginGroup (new Rect ((frame.width - shipWidth) / 2 + shipWidth / 2 + 5, (frame.height - shipHeight) / 2, shipWidth / 2 - 5, shipHeight));
		GUI.Box (new Rect (0, 0, shipWidth, shipHeight), string.Empty);
		if (shipType == 2) {
			GUI.color = Color.green;
		}
		GuiText (1, 0.5f, 10, "FX 2000 sport", textJupiterSmall);
		GUI.color = Color.black; // Box background color
		GUI.Box (new Rect (8, 29, 300, 200), string.Empty, boxWhite);
		GUI.color = Color.white;
		GuiImage (1, 7.5f, texBigShip2, 256, 230);
		if (GuiButton (7, 15.5f, 6, 2, "Select", shipStatus)) {
			variables.CheckPrefsKey ();
			PlayerPrefs.SetInt ("ShipType", 2);
			variables.CreatePrefsKey ();
		}
		// Assigns 19 directly, bypassing MenuInit, so this opens the ship info screen and not the
		// tutorial.
		if (GuiInfobutton (17, 15.5f, 2, 2)) {
			menu = 19;
		}
		
		GuiEndGroup ();
		GuiEndGroup ();
	}
	
	/// <summary>
	/// Shows the ship equipment picture centred in the content frame.
	/// </summary>
	void MenuShipInfo (Rect frame)
	{
		int shipWidth = 640;
		int shipHeight = 230;
			
		MenuTitle ("Ship Manager");
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - shipWidth) / 2, (frame.height - shipHeight) / 2, shipWidth, shipHeight));
		GUI.DrawTexture (new Rect (0, 0, 640, 230), texShipEquipment);
		GuiEndGroup ();
		GuiEndGroup ();
	}
	
	/// <summary>
	/// Scrollable manual text; the scroll content is 187 rows tall and the label 186 rows of 16
	/// pixels.
	/// </summary>
	void MenuManual (Rect frame)
	{
		int manualWidth = 640;
		int manualHeight = 280;
		bool guiSwitch = false;

		guiSwitch = true;
		MenuTitle ("Game Manual");
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - manualWidth) / 2, (frame.height - manualHeight) / 2, manualWidth, manualHeight));
		GUI.Box (new Rect (0, 0, manualWidth, manualHeight), string.Empty);
		Rect position = new Rect (frame.x + (frame.width - manualWidth) / 2 + 0.5f * guiZ, frame.y + (frame.height - manualHeight) / 2 + 0.75f * guiZ, 38f * guiZ, 16f * guiZ);
		scrollPositionManual = scrollPositionManual + TouchArea (position);
		scrollPositionManual = GuiBeginScrollView (0.5f, 0.75f, 39, 16, scrollPositionManual + touchMove, 187) - touchMove;
		textThin.alignment = TextAnchor.UpperLeft;
		if (guiSwitch)
			GUI.Label (new Rect (0, 0, 600, 186 * 16), documentation2.text, textThin);
		else
			GUI.Label (new Rect (0, 0, 600, 186 * 16), documentation1.text, textThin);
		GuiEndScrollView ();
		GuiEndGroup ();
		GuiEndGroup ();
	}
	
	/// <summary>
	/// Credits with two logos; this scroll view has no TouchArea dragging, only the scrollbar and
	/// mouse wheel.
	/// </summary>
	void MenuCredits (Rect frame) 
	{
		int creditsWidth = 640;
		int creditsHeight = 280;

		MenuTitle ("Credits");
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect ((frame.width - creditsWidth) / 2, (frame.height - creditsHeight) / 2, creditsWidth, creditsHeight));
		GUI.Box (new Rect (0, 0, creditsWidth, creditsHeight), string.Empty);
		GUI.DrawTexture (new Rect (4, 8, 128, 32), texAlreRex);
		GUI.DrawTexture (new Rect (400, 8, 256, 32), texSpaceShooter3D);
		scrollPositionCredits = GuiBeginScrollView (5.5f, 3.25f, 34f, 13.5f, scrollPositionCredits, 13.5f);
		textThin.alignment = TextAnchor.UpperLeft;
		GUI.Label (new Rect (0, 0, 600, 216), credits1.text, textThin);
		GuiEndScrollView ();
		GuiEndGroup ();
		GuiEndGroup ();
	}
	
	/// <summary>
	/// Exit countdown drawn in screen pixels at the scale 1 set by MenuCountdownInit: the optional
	/// ad image and a box with the remaining seconds. Example: countdownTimeout 5 and 1.3 s since
	/// the closing animation ended gives 3.7, shown as 4.
	/// </summary>
	void MenuCountdown (Rect frame) 
	{
		float adTimeout = Mathf.Round (countdownTimeout + guiSwitchTimer [0] - Time.time);
		
		if (adAvailable) {
			GUI.DrawTexture(adFrame, adImage);
		}
		GUI.Box (frame, adTimeout.ToString (), boxWindow);
		
		// Mouse coordinates are converted through the current GUI matrix before hit-testing the
		// box and the ad.
		if (Input.GetMouseButtonDown (0)) { // stop ad timeout
			Vector2 mouse = GUIUtility.ScreenToGUIPoint (Event.current.mousePosition);
			if (mouse.x >= frame.x && mouse.x <= frame.x + frame.width && mouse.y >= frame.y && mouse.y <= frame.y + frame.height) {
				countdownTimeout = 0.0f;
			}
			if (adAvailable && mouse.x >= adFrame.x && mouse.x <= adFrame.x + adFrame.width && mouse.y >= adFrame.y && mouse.y <= adFrame.y + adFrame.height) {
				Application.OpenURL(adClickUrl);
			}
		}
		
		foreach (Touch touch in Input.touches) { // stop ad timeout
			if (touch.phase == TouchPhase.Began) {
				// Touch positions count y from the bottom, so y is flipped to the GUI's top-left
				// origin before the same hit tests.
				Vector2 mouse = GUIUtility.ScreenToGUIPoint(new Vector2(touch.position.x, Screen.height - touch.position.y));
				if (mouse.x >= frame.x && mouse.x <= frame.x + frame.width && mouse.y >= frame.y && mouse.y <= frame.y + frame.height) {
					countdownTimeout = 0.0f;
				}
				if (adAvailable && mouse.x >= adFrame.x && mouse.x <= adFrame.x + adFrame.width && mouse.y >= adFrame.y && mouse.y <= adFrame.y + adFrame.height) {
					Application.OpenURL(adClickUrl);
				}
			}
		}
	}

	/// <summary>
	/// Switches to unscaled drawing for the countdown: scale 1, with the font size multiplied by
	/// guiZoom instead. Ads smaller than 40% of the screen in both directions are doubled, e.g. 320
	/// x 50 on 1280 x 720 becomes 640 x 100, then centred. The box is 50 * guiZoom square, centred
	/// horizontally, with its top 100 pixels plus its own height below the screen centre.
	/// </summary>
	void MenuCountdownInit()
	{
		guiScale.x = 1f;
		guiScale.y = 1f;
		GUIUtility.ScaleAroundPivot (guiScale, guiPivotPoint);
		boxWindow.fontSize = (int)(28 * guiZoom);
		
		if (adAvailable) {
			if (adFrame.width < Screen.width / 2.5 && adFrame.height < Screen.height / 2.5) { // Werbung verdoppeln bei kleiner Anzeige
				adFrame.width = adFrame.width * 2;
				adFrame.height = adFrame.height * 2;
			}
			adFrame.x = (Screen.width - adFrame.width) / 2;
			adFrame.y = (Screen.height - adFrame.height) / 2;
		}
		
		menuFrame.width = 50 * guiZoom;
		menuFrame.height = 50 * guiZoom;
		menuFrame.x = (Screen.width - menuFrame.width) / 2;
		menuFrame.y = Screen.height/2 + 100 + 50 * guiZoom;
	}

	/// <summary>
	/// Centred screen title across the top of the window.
	/// </summary>
	void MenuTitle (string title)
	{
		textJupiter.alignment = TextAnchor.UpperCenter;
		GUI.Label(new Rect (0, -3, 706, 20), title, textJupiter);
	}

	/// <summary>
	/// Picks the picture for game over and statistics. With online true and a fetched value n of 0
	/// or more, Random.Range(0, n + 1) yields 0 with chance 1/(n + 1), e.g. 25% for n = 3, and the
	/// online picture is requested. Otherwise a local index from 1 to Length - 1 is drawn, so
	/// texGameOver needs at least two entries; index 0 shows only while an online picture loads.
	/// </summary>
	void MenuImage (bool online)
	{
		bool onlineImage = false;
		int onlineRnd;
		
		if (online && variables.imageOnlineRnd >= 0) {
			onlineRnd = UnityEngine.Random.Range (0, variables.imageOnlineRnd + 1);
			if (onlineRnd == 0) {
				onlineImage = true;
			}
		}

		if (onlineImage) {
			imageId = 0;
			StartCoroutine (OnlineImageData ());
		} 
		else {
			imageId = UnityEngine.Random.Range (1, texGameOver.Length);
		}
	}

	/// <summary>
	/// Draws the bottom bar and the right column in pixel coordinates and returns the code of the
	/// pressed button, or 0; if several report true in one pass, the later check wins.
	/// </summary>
	int MenuButtons(Rect frame)
	{
		int menuValue = 0;
		
		GuiBeginGroup (frame);
		GuiBeginGroup (new Rect (0, frame.height-48, frame.width-68, 48));

		if (GuiMenuButton (5, 5, 42, 38, texLogin)) {
			menuValue = 9;
		}
		if (GuiMenuButton (53, 5, 42, 38, texHeros)) {
			menuValue = 10;
		}
		if (GuiMenuButton (115, 5, 42, 38, texShop)) {
			menuValue = 11;
		}
		if (GuiMenuButton (177, 5, 42, 38, texShip)) {
			menuValue = 13;
		}
		if (GuiMenuButton (frame.width - 115, 5, 42, 38, texPlay)) {
			menuValue = 6;
		}
		
		// The last bottom-bar control registered is Play, which becomes the default gamepad focus.
		guiObjectDefault = guiObjectAnz - 1;
		if (variables.playerLoggedIn) {
			GUI.DrawTexture (new Rect (frame.width - 160, 16, 32, 16), texNetwork);
		}

		GuiEndGroup();
		GuiBeginGroup (new Rect (frame.width-52, 36, 52, frame.height-100));
		if (GuiMenuButton (5, 5, 42, 38, texTasks)) {
			menuValue = 7;
		}
		if (GuiMenuButton (5, 49, 42, 38, texStatistik)) {
			menuValue = 1;
		}
		if (GuiMenuButton (5, 93, 42, 38, texInventory)) {
			menuValue = 2;
		}
		if (GuiMenuButton (5, 151, 42, 38, texSettings)) {
			menuValue = 3;
		}
		if (GuiMenuButton (5, 201, 42, 38, texInfo)) {
			menuValue = 4;
		}
		if (GuiMenuButton (5, frame.height-143, 42, 38, texExit)) {
			menuValue = 5;
		}
		GuiEndGroup();
		GuiEndGroup();
		
		return menuValue;
	}
	
	/// <summary>
	/// Draws the level bar and, to its right, either the price button or "fully upgraded",
	/// returning true after a purchase. The button column is x + level_max * 2 + 2 because each bar
	/// segment is two grid units, e.g. x 15 with 5 levels gives 27. A purchase deducts the cost
	/// inside CheckPrefsKey and leaves CreatePrefsKey to the caller after it stores the new level;
	/// unaffordable prices are drawn inactive, so gamepad navigation skips them.
	/// </summary>
	bool MenuUpgrade (float x, float y, int level, int level_max, int cost)
	{
		GuiDisplay (x, y, level, level_max);
		if (level < level_max) {
			if (cost <= energyStore) {
				if (GuiImagebutton (x + level_max * 2 + 2, y, 5, 2, cost.ToString (), texEnergy, 32, 32, true)) {
					variables.CheckPrefsKey ();
					energyStore = energyStore - cost;
					PlayerPrefs.SetInt ("EnergyStore", energyStore);
					audioEnergyPing.Play ();
					return true;
				}
			} 
			else {
				GuiImagebutton (x + level_max * 2 + 2, y, 5, 2, cost.ToString (), texEnergy, 32, 32, false);
			}
		} 
		else {
			textArialBold.alignment = TextAnchor.MiddleLeft;
			GuiText (x + level_max * 2 + 2, y, 5, "fully upgraded", textArialBold);
		}
		return false;
	}
	
	/// <summary>
	/// Animates the window scale. Opening grows x by 3 * guiZoom per second, y likewise from 0.2 s
	/// on, and snaps both to guiZoom at 0.55 s before returning to mode 0; from near zero x reaches
	/// full size after about 0.33 s. Closing shrinks y first and x from 0.2 s on, never below
	/// 0.005, and at 0.55 s switches to mode 3 for the exit handling in OnGUI.
	/// </summary>
	void MenuSwitch()
	{
		if (guiSwitchInit) {
			guiSwitchTimer [0] = Time.time + 0.55f; // Startzeitpunkt
			guiSwitchTimer [1] = Time.time + 0.2f;	// Startzeitpunkt +0,2 Sekunden
			guiSwitchInit = false;
			audioHoloswitch.Play ();
		} 
		else {
			if (guiSwitchMode == 1) {
				guiScale.x += Time.deltaTime * 3f * guiZoom;
				if (guiScale.x > guiZoom) {
					guiScale.x = guiZoom;
				}
				if (Time.time > guiSwitchTimer[1]) {
					guiScale.y += Time.deltaTime * 3f * guiZoom;
					if (guiScale.y > guiZoom) {
						guiScale.y = guiZoom;
					}
				}
				if (Time.time > guiSwitchTimer[0]) {
					guiScale.x = guiZoom;
					guiScale.y = guiZoom;
					guiSwitchMode = 0; // Ende der Animation und neues Menü
				}
			}
			if (guiSwitchMode == 2) {
				guiScale.y -= Time.deltaTime * 3f * guiZoom;
				if (guiScale.y < 0.005) {
					guiScale.y = 0.005f;
				}
				if (Time.time > guiSwitchTimer[1]) {
					guiScale.x -= Time.deltaTime * 3f * guiZoom;
					if (guiScale.x < 0.005) {
						guiScale.x = 0.005f;
					}
				}
				if (Time.time > guiSwitchTimer[0]) {
					guiSwitchMode = 3; // Ende der Animation und neues Menü
				}
			}
		}
	}

	/// <summary>
	/// Posts login and password and reads id and status from the OnlineLogin group. Status 1 stores
	/// the credentials in variables and PlayerPrefs and sets downloadStatusLogin to 2; any other
	/// status clears them and sets 4.
	/// </summary>
	IEnumerator OnlineLogin (string login, string password) 
	{
		downloadStatusLogin = 1;
		WWWForm form = new WWWForm ();
		form.AddField ("Login", login);
		form.AddField ("Password", password);
		var download = new WWW (urlOnlineLogin, form);
		
		yield return download;
		
		// Failure is the default once the reply arrives, so a network error and an unparseable
		// reply both end as 3.
		downloadStatusLogin = 3; //Error
		
		if (string.IsNullOrEmpty (download.error)) {
			string textId;
			string textStatus;

			if (XmlParser (download.text, "OnlineLogin", "id", out textId)
			    && XmlParser (download.text, "OnlineLogin", "status", out textStatus)) {
				// An unparseable id leaves playerId at 0.
				int.TryParse(textId, out playerId);
				int status;
				int.TryParse(textStatus, out status);
				if (status == 1) {
					variables.playerLoggedIn = true;
					variables.textLogin = login;
					variables.textPassword = password;
					playerLogin = login;
					playerPassword = password;
					PlayerPrefs.SetInt ("PlayerId", playerId);
					PlayerPrefs.SetString ("PlayerLogin", playerLogin);
					PlayerPrefs.SetString ("PlayerPassword", playerPassword);
					downloadStatusLogin = 2;
					Debug.Log ("OnlineLogin erfolgreich: " + download.text);
				} 
				else {
					variables.playerLoggedIn = false;
					playerLogin = string.Empty;
					playerPassword = string.Empty;
					PlayerPrefs.SetInt ("PlayerId", 0);
					PlayerPrefs.SetString ("PlayerLogin", string.Empty);
					PlayerPrefs.SetString ("PlayerPassword", string.Empty);
					downloadStatusLogin = 4;
					Debug.Log ("OnlineLogin abgelehnt: " + download.text);
				}
			} 
			else {
				Debug.Log ("XML Error: " + download.text);
			}
		} 
		else {
			Debug.Log ("Error downloading: " + download.error);
		}
	}
	
	/// <summary>
	/// Same protocol as OnlineLogin but with the OnlineAccount group and a name field; success also
	/// turns auto-login on, and rejection clears the login fields in variables as well.
	/// </summary>
	IEnumerator OnlineAccount (string login, string password, string name) 
	{
		downloadStatusAccount = 1;
		WWWForm form = new WWWForm ();
		form.AddField ("Login", login);
		form.AddField ("Password", password);
		form.AddField ("Name", name);
		var download = new WWW (urlOnlineAccount, form);
		
		yield return download;
		
		downloadStatusAccount = 3; //Error
		
		if (string.IsNullOrEmpty (download.error)) {
			string textId;
			string textStatus;
			
			if (XmlParser (download.text, "OnlineAccount", "id", out textId) && XmlParser (download.text, "OnlineAccount", "status", out textStatus)) {
				int.TryParse (textId, out playerId);
				int status;
				int.TryParse (textStatus, out status);
				if (status == 1) {
					variables.playerLoggedIn = true;
					variables.textLogin = login;
					variables.textPassword = password;
					playerLogin = login;
					playerPassword = password;
					PlayerPrefs.SetInt ("PlayerId", playerId);
					PlayerPrefs.SetString ("PlayerLogin", playerLogin);
					PlayerPrefs.SetString ("PlayerPassword", playerPassword);
					PlayerPrefs.SetInt ("PlayerAutoLogin", 1);
					downloadStatusAccount = 2;
					Debug.Log ("OnlineAccount erfolgreich: " + download.text);
				} 
				else {
					variables.playerLoggedIn = false;
					variables.textLogin = string.Empty;
					variables.textPassword = string.Empty;
					playerLogin = string.Empty;
					playerPassword = string.Empty;
					PlayerPrefs.SetInt ("PlayerId", 0);
					PlayerPrefs.SetString ("PlayerLogin", string.Empty);
					PlayerPrefs.SetString ("PlayerPassword", string.Empty);
					downloadStatusAccount = 4;
					Debug.Log ("OnlineAccount abgelehnt: " + download.text);
				}
			} 
			else {
				Debug.Log ("XML Error: " + download.text);
			}
		} 
		else {
			Debug.Log ("Error downloading: " + download.error);
		}
	}
	
	/// <summary>
	/// Posts the booked flight result with the stored level and ship type; the reply is only
	/// logged. Runs with playerId 0 and empty credentials when nobody is logged in.
	/// </summary>
	IEnumerator OnlineGame () 
	{
		int level = PlayerPrefs.GetInt ("GameLevel", 1);
		int ship = PlayerPrefs.GetInt ("ShipType", 1);

		WWWForm form = new WWWForm ();
		form.AddField ("Id", playerId);
		form.AddField ("Login", playerLogin);
		form.AddField ("Password", playerPassword);
		form.AddField ("Version", gameController.gameVersion.ToString ());
		form.AddField ("Platform", variables.GamePlatform ());
		form.AddField ("GameLevel", level.ToString ());
		form.AddField ("ShipType", ship.ToString ());
		form.AddField ("Score", score.ToString ());
		form.AddField ("Energy", energy.ToString ());
		form.AddField ("Distance", distance.ToString ());
		var download = new WWW (urlOnlineGame, form);
		
		yield return download;
		
		if (string.IsNullOrEmpty (download.error)) {
			string textRanking;
			string textStatus;
			
			if (XmlParser (download.text, "OnlineGame", "ranking", out textRanking) &&
			    XmlParser (download.text, "OnlineGame", "status", out textStatus)) {
				int ranking;
				int.TryParse(textRanking, out ranking);
				int status;
				int.TryParse(textStatus, out status);
				if (status == 1) {
					Debug.Log ("OnlineGame erfolgreich: " + download.text);
				} 
				else {
					Debug.Log ("OnlineGame abgelehnt: " + download.text);
				}
			} 
			else {
				Debug.Log ("XML Error: " + download.text);
			}
		} 
		else {
			Debug.Log ("Error downloading: " + download.error);
		}
	}
	
	/// <summary>
	/// Requests up to maxAnzahl ranks. The reply's count is clamped to 0..maxAnzahl and sizes all
	/// four arrays as count + 1. With status 1 the player's own entry from the OnlineHighscores
	/// group fills index 0 and sets highscoresRanking; otherwise index 0 is blanked and the ranking
	/// is 0. Rank i is read from a group named by the number i.
	/// </summary>
	IEnumerator OnlineHighscores (int maxAnzahl) 
	{
		downloadStatusHighscores = 1; // Download
		
		WWWForm form = new WWWForm ();
		form.AddField ("Id", playerId);
		form.AddField ("Login", playerLogin);
		form.AddField ("Password", playerPassword);
		form.AddField ("Anzahl", maxAnzahl);
		var download = new WWW (urlOnlineHighscores, form);
		
		yield return download;

		downloadStatusHighscores = 3; //Error
			
		if (string.IsNullOrEmpty (download.error)) {
			string textRanking;
			string textStatus;
			string textAnzahl;
			
			if (XmlParser (download.text, "OnlineHighscores", "ranking", out textRanking) &&
			    XmlParser (download.text, "OnlineHighscores", "status", out textStatus) &&
			    XmlParser (download.text, "OnlineHighscores", "anzahl", out textAnzahl)) {
				int status;
				int.TryParse(textStatus, out status);
				// Set before the arrays are filled; an unparseable count gives 0, and
				// MenuHighscores then downloads again on its next visit.
				int.TryParse(textAnzahl, out highscoresAnzahl);
				highscoresAnzahl = Mathf.Clamp (highscoresAnzahl, 0, maxAnzahl);
				
				highscoresName = new string[highscoresAnzahl + 1];
				highscoresScore = new int[highscoresAnzahl + 1];
				highscoresLevel = new int[highscoresAnzahl + 1];
				highscoresShip = new int[highscoresAnzahl + 1];
				
				if (status == 1) {
					XmlParser (download.text, "OnlineHighscores", "name", out highscoresName [0]);
					string textOnlineScore;
					string textOnlineLevel;
					string textOnlineShip;
					XmlParser (download.text, "OnlineHighscores", "score", out textOnlineScore);
					XmlParser (download.text, "OnlineHighscores", "level", out textOnlineLevel);
					XmlParser (download.text, "OnlineHighscores", "ship", out textOnlineShip);
					int.TryParse(textOnlineScore, out highscoresScore[0]);
					int.TryParse(textOnlineLevel, out highscoresLevel[0]);
					int.TryParse(textOnlineShip, out highscoresShip[0]);
					int.TryParse(textRanking, out highscoresRanking);
				} 
				else {
					highscoresRanking = 0;
					highscoresName [0] = string.Empty;
					highscoresScore [0] = 0;
					highscoresLevel [0] = 0;
					highscoresShip [0] = 0;
				}
				
				for (int i=1; i<=highscoresAnzahl; i++) {
					// The tags include their brackets, so "<1>" does not match "<10>".
					XmlParser (download.text, i.ToString (), "name", out highscoresName [i]);
					string textOnlineScore;
					string textOnlineLevel;
					string textOnlineShip;
					XmlParser (download.text, i.ToString (), "score", out textOnlineScore);
					XmlParser (download.text, i.ToString (), "level", out textOnlineLevel);
					XmlParser (download.text, i.ToString (), "ship", out textOnlineShip);
					int.TryParse(textOnlineScore, out highscoresScore[i]);
					int.TryParse(textOnlineLevel, out highscoresLevel[i]);
					int.TryParse(textOnlineShip, out highscoresShip[i]);
				}
			
				downloadStatusHighscores = 2; // everything is happy
			} 
			else {
				Debug.Log ("XML Error: " + download.text);
			}
		} 
		else {
			Debug.Log ("Error downloading: " + download.error);
		}
	}
	
	/// <summary>
	/// Asks the server whether orderId has a processed payment. Success (2) needs status 1 and the
	/// same order ID echoed back; anything else gives 4 with downloadProduct set to the negated
	/// status, and a network or parse failure leaves 3.
	/// </summary>
	IEnumerator OnlineShopConfirm (string orderId) 
	{
		downloadStatusShop = 1; // Download
		
		WWWForm form = new WWWForm ();
		form.AddField ("Id", playerId);
		form.AddField ("Login", playerLogin);
		form.AddField ("Password", playerPassword);
		form.AddField ("Version", gameController.gameVersion.ToString ());
		form.AddField ("Platform", variables.GamePlatform ());
		form.AddField ("OrderId", orderId);
		var download = new WWW (urlOnlineShopConfirm, form);
		
		yield return download;

		downloadStatusShop = 3; //Error
		
		if (string.IsNullOrEmpty (download.error)) {
			string textProduct;
			string textStatus;
			string textOrderId;
			
			if (XmlParser (download.text, "OnlineShopConfirm", "product", out textProduct) &&
			    XmlParser (download.text, "OnlineShopConfirm", "status", out textStatus) &&
			    XmlParser (download.text, "OnlineShopConfirm", "orderId", out textOrderId)) {
				int status;
				int.TryParse(textStatus, out status);
				int product;
				int.TryParse(textProduct, out product);
				
				if (status == 1 && orderId == textOrderId) {
					downloadOrderId = orderId;
					downloadProduct = product;
					downloadStatusShop = 2; // everythings is happy
				} 
				else {
					downloadOrderId = orderId;
					downloadProduct = -status;
					downloadStatusShop = 4;
				}
			} 
			else {
				Debug.Log ("XML Error: " + download.text);
			}
		} 
		else {
			Debug.Log ("Error downloading: " + download.error);
		}
	}

	/// <summary>
	/// Requests a new order ID for the product, with codes the buy screen tells apart from
	/// confirmation: 5 running, 6 received when status is 1 and the product is echoed back, 8
	/// rejected, 7 network or parse failure.
	/// </summary>
	IEnumerator OnlineShopId (int product, int price, string title)
	{
		downloadStatusShop = 5; // Download aktiv
		
		WWWForm form = new WWWForm ();
		form.AddField ("Id", playerId);
		form.AddField ("Login", playerLogin);
		form.AddField ("Password", playerPassword);
		form.AddField ("Version", gameController.gameVersion.ToString ());
		form.AddField ("Platform", variables.GamePlatform ());
		form.AddField ("Product", product);
		form.AddField ("Price", price);
		form.AddField ("Title", title);
		var download = new WWW (urlOnlineShopId, form);
		
		yield return download;
		
		downloadStatusShop = 7; //Error
		
		if (string.IsNullOrEmpty (download.error)) {
			string textProduct;
			string textStatus;
			string textOrderId;
			
			if (XmlParser (download.text, "OnlineShopId", "product", out textProduct) &&
			    XmlParser (download.text, "OnlineShopId", "status", out textStatus) &&
			    XmlParser (download.text, "OnlineShopId", "orderId", out textOrderId)) {
				int status;
				int.TryParse(textStatus, out status);
				int product_return;
				int.TryParse(textProduct, out product_return);
    
				if (status == 1 && product == product_return) {
					downloadOrderId = textOrderId;
					downloadProduct = product;
					downloadStatusShop = 6; // everything is happy
				} 
				else {
					downloadOrderId = string.Empty;
					downloadProduct = -status;
					downloadStatusShop = 8;
				}
			} 
			else {
				Debug.Log ("XML Error: " + download.text);
			}
		} 
		else {
			Debug.Log ("Error downloading: " + download.error);
		}
	}
	
	/// <summary>
	/// Asks for a picture URL; status 1 starts the texture download, and every failure falls back
	/// to a local picture through MenuImage(false).
	/// </summary>
	IEnumerator OnlineImageData ()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("Id", playerId);
		form.AddField ("Login", playerLogin);
		form.AddField ("Password", playerPassword);
		form.AddField ("Version", gameController.gameVersion.ToString ());
		form.AddField ("Platform", variables.GamePlatform ());

		var download = new WWW (urlOnlineImage, form);
		
		yield return download;
		
		if (string.IsNullOrEmpty (download.error)) {
			string textUrl;
			string textStatus;
			
			if (XmlParser (download.text, "OnlineImage", "image", out textUrl) &&
			    XmlParser (download.text, "OnlineImage", "status", out textStatus)) {
				int status;
				int.TryParse(textStatus, out status);
				
				if (status == 1) {
					StartCoroutine (OnlineImageTexture (textUrl));
				} 
				else {
					MenuImage (false);
				}
			} 
			else {
				MenuImage (false);
				Debug.Log ("XML Error: " + download.text);
			}
		} 
		else {
			MenuImage (false);
			Debug.Log ("Error downloading: " + download.error);
		}
	}
	
	/// <summary>
	/// Downloads the picture, destroys the previously downloaded texture before replacing it, and
	/// sets imageId to -1 so the screens draw imageOnline.
	/// </summary>
	IEnumerator OnlineImageTexture (string url)
	{
		var download = new WWW (url);
		yield return download;

		if (string.IsNullOrEmpty (download.error)) {
			if (imageOnline) Destroy(imageOnline);
			imageOnline = download.texture;
			imageId = -1;
		} 
		else {
			MenuImage (false);
			Debug.Log ("Error downloading: " + download.error);
		}
	}
	
	/// <summary>
	/// Fetches the online picture probability into variables.imageOnlineRnd. It is set to -1 before
	/// parsing, so a failed request leaves -1 and Start, which fetches only on -2, does not request
	/// again. An unparseable value becomes 0, which makes MenuImage request the online picture
	/// every time.
	/// </summary>
	IEnumerator OnlineImageRnd ()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("Version", gameController.gameVersion.ToString ());
		form.AddField ("Platform", variables.GamePlatform ());

		var download = new WWW (urlOnlineImageRnd, form);
		
		yield return download;
		
		variables.imageOnlineRnd = -1;
		if (string.IsNullOrEmpty (download.error)) {
			string textRandom;
			
			if (XmlParser (download.text, "OnlineImageRnd", "random", out textRandom)) {
				int.TryParse (textRandom, out variables.imageOnlineRnd);
			} 
			else {
				Debug.Log ("XML Error: " + download.text);
			}
		} 
		else {
			Debug.Log ("Error downloading: " + download.error);
		}
	}
	
	/// <summary>
	/// Posts version and platform once, for a player's first scoring flight; the reply is not read.
	/// </summary>
	IEnumerator OnlineNewPlayer ()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("Version", gameController.gameVersion.ToString ());
		form.AddField ("Platform", variables.GamePlatform ());
		var download = new WWW (urlOnlineNewPlayer, form);
		yield return download;
	}
	
	/// <summary>
	/// Reads the click URL and the image URL and size from the reply, then downloads the image in
	/// the same coroutine. adFrame gets the reported size even if the image download fails, but
	/// adAvailable turns true only after it succeeded; an empty reply means no ad.
	/// </summary>
	IEnumerator OnlineAdRequest()
	{
		var download = new WWW (urlOnlineAdRequest);
		yield return download;
		
		if (string.IsNullOrEmpty (download.error)) {
			if (!string.IsNullOrEmpty(download.text)) {
				string imgUrl;
				string textWidth;
				string textHeight;
				
				if (XmlParser (download.text, "ad", "clickUrl", out adClickUrl) &&
				    XmlParser (download.text, "image", "url", out imgUrl) &&
				    XmlParser (download.text, "image", "width", out textWidth) &&
				    XmlParser (download.text, "image", "height", out textHeight)) 
				{
					int adWidth;
					int.TryParse (textWidth, out adWidth);
					int adHeight;
					int.TryParse (textHeight, out adHeight);
					adFrame.width = adWidth;
					adFrame.height = adHeight;
					Debug.Log ("Ad Request Response: " + download.text);
					Debug.Log ("Ad Request Image: " + imgUrl);
					download = new WWW (imgUrl);
					yield return download;
					
					if (string.IsNullOrEmpty (download.error)) {
						if (adImage) Destroy(adImage);
						adImage = download.texture;
						adAvailable = true;
					} else {
						Debug.Log ("Error downloading: " + download.error);
					}
				}
				else {
					Debug.Log ("XML Error: " + download.text);
				}
			}
			else {
				Debug.Log ("Ad Request - no Ad available");
			}
		} else {
			Debug.Log ("Error downloading: " + download.error);
		}
	}

	/// <summary>
	/// Waits for auto-login: each call posts the result if logged in, otherwise re-invokes itself
	/// after one second until onlineRepeater reaches 0. Started at 10 it checks ten times, from 1 s
	/// to 10 s after Start; if the login never succeeds the result is not posted.
	/// </summary>
	void OnlineGameRepeater() {
		if (variables.playerLoggedIn) {
			StartCoroutine(OnlineGame());
		}
		else {
			onlineRepeater--;
			if (onlineRepeater > 0) {
				Invoke("OnlineGameRepeater", 1);
			}
		}
	}
	
	/// <summary>
	/// Re-sends the order confirmation every two seconds while the buy screen (15) is shown,
	/// counting down onlineRepeater; it stops on leaving that screen or at zero.
	/// </summary>
	void OnlineShopConfirmRepeater() {
		if (menu == 15) {
			StartCoroutine(OnlineShopConfirm(shopOrderId));
			onlineRepeater--;
			if (onlineRepeater > 0) {
				Invoke("OnlineShopConfirmRepeater", 2);
			}
		}
	}
	
	/// <summary>
	/// Fills task with the first three ids from taskArray whose PlayerPrefs key "Task" plus id is
	/// still 0. taskArray fixes the offering order, so with nothing finished tasks 1, 11 and 21
	/// come first. Fewer than three open tasks leave the trailing slots at 0, which TaskGetText
	/// shows as no more tasks and TaskCheck never completes.
	/// </summary>
	void TaskGet3() 
	{
		int anzahlTask = 100;
		
		int[] taskArray = new int[] {1,11,21,28,35,91,58,79,83,36,12,2,22,29,92,38,59,73,63,13,93,39,3,23,30,60,50,37,14,80,94,64,24,4,31,40,61,15,54,74,95,49,25,68,5,32,16,41,51,87,65,96,26,47,33,6,17,84,55,46,75,69,62,97,34,18,7,42,52,66,88,76,81,48,19,98,56,8,85,44,70,77,27,89,82,43,53,99,20,9,67,45,86,57,71,90,78,72,100,10};
		int x = 0;
		
		task = new int[3];
		for (int i=0; i<anzahlTask; i++) {
			if (PlayerPrefs.GetInt ("Task" + taskArray [i].ToString (), 0) == 0) {
				task [x] = taskArray [i];
				x++;
				if (x == 3) {
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Marks a task finished; TaskGet3 then skips it.
	/// </summary>
	void TaskFinished(int index) 
	{
		PlayerPrefs.SetInt ("Task" + index, 1);
	}
	
	/// <summary>
	/// Schedules one task step after the current cursor, advances the cursor and marks the task
	/// finished. When this task brings the counter to exactly 10, the level-up and energy steps are
	/// queued right after it; the counter grows one task at a time, so this fires at most once per
	/// booking.
	/// </summary>
	void TaskAnimationInit(int id, int task)
	{
		animationStatus [id] = 1;
		animationTimer [id] = animationTimer [0] + animationSteptime;
		animationTimer [0] = animationTimer [id];
		animationValue [0]++;
		TaskFinished (task);
		if (animationValue [2] + animationValue [0] == 10) { // level finished
			animationStatus [1] = 1; // animation game level
			animationStatus [6] = 1; // animation store energy
			animationTimer [1] = animationTimer [0] + animationSteptime;
			animationTimer [6] = animationTimer [1] + animationSteptime;
			animationTimer [0] = animationTimer [6];
		}
	}

	/// <summary>
	/// Marks the task step done and advances the displayed counter, wrapping values above 10; the
	/// value 10 itself stays until the level-up step resets it.
	/// </summary>
	void TaskAnimationDo(int id)
	{
		animationStatus [id] = 2;
		animationValue [2]++;
		if (animationValue [2] > 10) {
			animationValue [2] -= 10;
		}
		audioEnergyPing.Play ();
	}

	/// <summary>
	/// Text for each task id; id 0 is the empty slot and unknown ids give an empty string.
	/// TaskCheck holds the conditions for the same ids, so the two are edited together.
	/// </summary>
	string TaskGetText(int index)
	{
		switch (index) {
			case 0:
				return "No more mission tasks available.";
			case 1:
				return "Get 1000 points in one flight.";
			case 2:
				return "Get 2000 points in one flight.";
			case 3:
				return "Get 5000 points in one flight.";
			case 4:
				return "Get 10 thousand points in one flight.";
			case 5:
				return "Get 20 thousand points in one flight.";
			case 6:
				return "Get 50 thousand points in one flight.";
			case 7:
				return "Get 100 thousand points in one flight.";
			case 8:
				return "Get 200 thousand points in one flight.";
			case 9:
				return "Get 500 thousand points in one flight.";
			case 10:
				return "Get 1 million points in one flight.";
			case 11:
				return "Collect 100 energy units in one flight.";
			case 12:
				return "Collect 200 energy units in one flight.";
			case 13:
				return "Collect 300 energy units in one flight.";
			case 14:
				return "Collect 500 energy units in one flight.";
			case 15:
				return "Collect 750 energy units in one flight.";
			case 16:
				return "Collect 1000 energy units in one flight.";
			case 17:
				return "Collect 1500 energy units in one flight.";
			case 18:
				return "Collect 2000 energy units in one flight.";
			case 19:
				return "Collect 3000 energy units in one flight.";
			case 20:
				return "Collect 5000 energy units in one flight.";
			case 21:
				return "Fly 20 space miles in one flight.";
			case 22:
				return "Fly 40 space miles in one flight.";
			case 23:
				return "Fly 70 space miles in one flight.";
			case 24:
				return "Fly 100 space miles in one flight.";
			case 25:
				return "Fly 150 space miles in one flight.";
			case 26:
				return "Fly 200 space miles in one flight.";
			case 27:
				return "Fly 300 space miles in one flight.";
			case 28:
				return "Survive radiation level 30.";
			case 29:
				return "Survive radiation level 40.";
			case 30:
				return "Survive radiation level 50.";
			case 31:
				return "Survive radiation level 60.";
			case 32:
				return "Survive radiation level 70.";
			case 33:
				return "Survive radiation level 80.";
			case 34:
				return "Survive radiation level 90.";
			case 35:
				return "Visit the space station and fly through it.";
			case 36:
				return "Visit the meteor fire storm and fly through it.";
			case 37:
				return "Destroy the alien UFO.";
			case 38:
				return "Visit the energy station and fly through it.";
			case 39:
				return "Visit the energy mine field and fly through it.";
			case 40:
				return "Visit the space station and meteor fire storm in one flight.";
			case 41:
				return "Visit the space station and destroy the UFO in one flight.";
			case 42:
				return "Visit the space station and energy station in one flight.";
			case 43:
				return "Visit the space station and energy mine field in one flight.";
			case 44:
				return "Visit the energy station and destroy the UFO in one flight.";
			case 45:
				return "Visit the meteor fire storm and destroy the UFO in one flight.";
			case 46:
				return "Visit the energy mine field and destroy the UFO in one flight.";
			case 47:
				return "Visit the meteor fire storm and the energy station in one flight.";
			case 48:
				return "Visit the meteor fire storm and the energy mine field in one flight.";
			case 49:
				return "Visit the energy station and the energy mine field in one flight.";
			case 50:
				return "Collect 2 shield protection spheres in one flight.";
			case 51:
				return "Collect 3 shield protection spheres in one flight.";
			case 52:
				return "Collect 4 shield protection spheres in one flight.";
			case 53:
				return "Collect 5 shield protection spheres in one flight.";
			case 54:
				return "Collect 2 radiation repair cylinder in one flight.";
			case 55:
				return "Collect 3 radiation repair cylinder in one flight.";
			case 56:
				return "Collect 4 radiation repair cylinder in one flight.";
			case 57:
				return "Collect 5 radiation repair cylinder in one flight.";
			case 58:
				return "Destroy 50 asteroids in one flight.";
			case 59:
				return "Destroy 100 asteroids in one flight.";
			case 60:
				return "Destroy 200 asteroids in one flight.";
			case 61:
				return "Destroy 300 asteroids in one flight.";
			case 62:
				return "Destroy 500 asteroids in one flight.";
			case 63:
				return "Destroy 20 enemy space ships in one flight.";
			case 64:
				return "Destroy 30 enemy space ships in one flight.";
			case 65:
				return "Destroy 50 enemy space ships in one flight.";
			case 66:
				return "Destroy 100 enemy space ships in one flight.";
			case 67:
				return "Destroy 200 enemy space ships in one flight.";
			case 68:
				return "Destroy 3 enemy missiles in one flight.";
			case 69:
				return "Destroy 10 enemy missiles in one flight.";
			case 70:
				return "Destroy 30 enemy missiles in one flight.";
			case 71:
				return "Destroy 50 enemy missiles in one flight.";
			case 72:
				return "Visit all space areas in one flight.";
			case 73:
				return "Collect 50 energy units without a skip.";
			case 74:
				return "Collect 100 energy units without a skip.";
			case 75:
				return "Collect 200 energy units without a skip.";
			case 76:
				return "Collect 300 energy units without a skip.";
			case 77:
				return "Collect 500 energy units without a skip.";
			case 78:
				return "Collect 750 energy units without a skip.";
			case 79:
				return "Fly 10 space miles without any shoot.";
			case 80:
				return "Fly 15 space miles without any shoot.";
			case 81:
				return "Fly 20 space miles without any shoot.";
			case 82:
				return "Fly 25 space miles without any shoot.";
			case 83:
				return "Get 100 thousand points in total of all games.";
			case 84:
				return "Get 5 million points in total of all games.";
			case 85:
				return "Get 10 million points in total of all games.";
			case 86:
				return "Get 20 million points in total of all games.";
			case 87:
				return "Collect 100 thousand energy units in total of all games.";
			case 88:
				return "Collect 200 thousand energy units in total of all games.";
			case 89:
				return "Collect 300 thousand energy units in total of all games.";
			case 90:
				return "Collect 400 thousand energy units in total of all games.";
			case 91:
				return "Find the lost diamond more than 10 space miles deep in space.";
			case 92:
				return "Find the lost diamond more than 20 space miles deep in space.";
			case 93:
				return "Find the lost diamond more than 30 space miles deep in space.";
			case 94:
				return "Find the lost diamond more than 50 space miles deep in space.";
			case 95:
				return "Find the lost diamond more than 70 space miles deep in space.";
			case 96:
				return "Find the lost diamond more than 100 space miles deep in space.";
			case 97:
				return "Find the lost diamond more than 130 space miles deep in space.";
			case 98:
				return "Find the lost diamond more than 160 space miles deep in space.";
			case 99:
				return "Find the lost diamond more than 200 space miles deep in space.";
			case 100:
				return "Find the lost diamond more than 250 space miles deep in space.";
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Tests one task id against the flight values booked in Start and the stored totals sumScore
	/// and sumEnergy; ids without a case, including 0, return false. Thresholds are inclusive, e.g.
	/// task 3 passes at exactly 5000 points.
	/// </summary>
	bool TaskCheck(int index) 
	{
		switch (index) {
			case 1:
				if (score >= 1000)
					return true;
				break;
			case 2:
				if (score >= 2000)
					return true;
				break;
			case 3:
				if (score >= 5000)
					return true;
				break;
			case 4:
				if (score >= 10000)
					return true;
				break;
			case 5:
				if (score >= 20000)
					return true;
				break;
			case 6:
				if (score >= 50000)
					return true;
				break;
			case 7:
				if (score >= 100000)
					return true;
				break;
			case 8:
				if (score >= 200000)
					return true;
				break;
			case 9:
				if (score >= 500000)
					return true;
				break;
			case 10:
				if (score >= 1000000)
					return true;
				break;
			case 11:
				if (energy >= 100)
					return true;
				break;
			case 12:
				if (energy >= 200)
					return true;
				break;
			case 13:
				if (energy >= 300)
					return true;
				break;
			case 14:
				if (energy >= 500)
					return true;
				break;
			case 15:
				if (energy >= 750)
					return true;
				break;
			case 16:
				if (energy >= 1000)
					return true;
				break;
			case 17:
				if (energy >= 1500)
					return true;
				break;
			case 18:
				if (energy >= 2000)
					return true;
				break;
			case 19:
				if (energy >= 3000)
					return true;
				break;
			case 20:
				if (energy >= 5000)
					return true;
				break;
			case 21:
				if (distance >= 20)
					return true;
				break;
			case 22:
				if (distance >= 40)
					return true;
				break;
			case 23:
				if (distance >= 70)
					return true;
				break;
			case 24:
				if (distance >= 100)
					return true;
				break;
			case 25:
				if (distance >= 150)
					return true;
				break;
			case 26:
				if (distance >= 200)
					return true;
				break;
			case 27:
				if (distance >= 300)
					return true;
				break;
			// Radiation is the rounded percentage computed in Start.
			case 28:
				if (radiation >= 30)
					return true;
				break;
			case 29:
				if (radiation >= 40)
					return true;
				break;
			case 30:
				if (radiation >= 50)
					return true;
				break;
			case 31:
				if (radiation >= 60)
					return true;
				break;
			case 32:
				if (radiation >= 70)
					return true;
				break;
			case 33:
				if (radiation >= 80)
					return true;
				break;
			case 34:
				if (radiation >= 90)
					return true;
				break;
			// visitRegion indices: 2 space station, 3 meteor storm, 4 UFO, 5 energy station, 6
			// mine field, matching the texts of tasks 35 to 39.
			case 35:
				if (visitRegion[2] > 0)
					return true;
				break;
			case 36:
				if (visitRegion[3] > 0)
					return true;
				break;
			case 37:
				if (visitRegion[4] > 0)
					return true;
				break;
			case 38:
				if (visitRegion[5] > 0)
					return true;
				break;
			case 39:
				if (visitRegion[6] > 0)
					return true;
				break;
			case 40:
				if (visitRegion[2] > 0 && visitRegion[3] > 0)
					return true;
				break;
			case 41:
				if (visitRegion[2] > 0 && visitRegion[4] > 0)
					return true;
				break;
			case 42:
				if (visitRegion[2] > 0 && visitRegion[5] > 0)
					return true;
				break;
			case 43:
				if (visitRegion[2] > 0 && visitRegion[6] > 0)
					return true;
				break;
			case 44:
				if (visitRegion[5] > 0 && visitRegion[4] > 0)
					return true;
				break;
			case 45:
				if (visitRegion[3] > 0 && visitRegion[4] > 0)
					return true;
				break;
			case 46:
				if (visitRegion[6] > 0 && visitRegion[4] > 0)
					return true;
				break;
			case 47:
				if (visitRegion[3] > 0 && visitRegion[5] > 0)
					return true;
				break;
			case 48:
				if (visitRegion[3] > 0 && visitRegion[6] > 0)
					return true;
				break;
			case 49:
				if (visitRegion[5] > 0 && visitRegion[6] > 0)
					return true;
				break;
			case 50:
				if (gimmickShield >= 2)
					return true;
				break;
			case 51:
				if (gimmickShield >= 3)
					return true;
				break;
			case 52:
				if (gimmickShield >= 4)
					return true;
				break;
			case 53:
				if (gimmickShield >= 5)
					return true;
				break;
			case 54:
				if (gimmickCylinder >= 2)
					return true;
				break;
			case 55:
				if (gimmickCylinder >= 3)
					return true;
				break;
			case 56:
				if (gimmickCylinder >= 4)
					return true;
				break;
			case 57:
				if (gimmickCylinder >= 5)
					return true;
				break;
			case 58:
				if (countAsteroid >= 50)
					return true;
				break;
			case 59:
				if (countAsteroid >= 100)
					return true;
				break;
			case 60:
				if (countAsteroid >= 200)
					return true;
				break;
			case 61:
				if (countAsteroid >= 300)
					return true;
				break;
			case 62:
				if (countAsteroid >= 500)
					return true;
				break;
			case 63:
				if (countEnemy >= 20)
					return true;
				break;
			case 64:
				if (countEnemy >= 30)
					return true;
				break;
			case 65:
				if (countEnemy >= 50)
					return true;
				break;
			case 66:
				if (countEnemy >= 100)
					return true;
				break;
			case 67:
				if (countEnemy >= 200)
					return true;
				break;
			case 68:
				if (countMissle >= 3)
					return true;
				break;
			case 69:
				if (countMissle >= 10)
					return true;
				break;
			case 70:
				if (countMissle >= 30)
					return true;
				break;
			case 71:
				if (countMissle >= 50)
					return true;
				break;
			case 72:
				if (visitRegion[2] > 0 && visitRegion[3] > 0 && visitRegion[4] > 0 && visitRegion[5] > 0 && visitRegion[6] > 0)
					return true;
				break;
			case 73:
				if (energyNoLost >= 50)
					return true;
				break;
			case 74:
				if (energyNoLost >= 100)
					return true;
				break;
			case 75:
				if (energyNoLost >= 200)
					return true;
				break;
			case 76:
				if (energyNoLost >= 300)
					return true;
				break;
			case 77:
				if (energyNoLost >= 500)
					return true;
				break;
			case 78:
				if (energyNoLost >= 750)
					return true;
				break;
			case 79:
				if (distanceNoShot >= 10)
					return true;
				break;
			case 80:
				if (distanceNoShot >= 15)
					return true;
				break;
			case 81:
				if (distanceNoShot >= 20)
					return true;
				break;
			case 82:
				if (distanceNoShot >= 25)
					return true;
				break;
			// The totals already include this flight, since Start added it before the check.
			case 83:
				if (sumScore >= 100000)
					return true;
				break;
			case 84:
				if (sumScore >= 5000000)
					return true;
				break;
			case 85:
				if (sumScore >= 10000000)
					return true;
				break;
			case 86:
				if (sumScore >= 20000000)
					return true;
				break;
			case 87:
				if (sumEnergy >= 100000)
					return true;
				break;
			case 88:
				if (sumEnergy >= 200000)
					return true;
				break;
			case 89:
				if (sumEnergy >= 300000)
					return true;
				break;
			case 90:
				if (sumEnergy >= 400000)
					return true;
				break;
			case 91:
				if (gimmickDiamond > 0)
					return true;
				break;
			case 92:
				if (gimmickDiamond > 0)
					return true;
				break;
			case 93:
				if (gimmickDiamond > 0)
					return true;
				break;
			case 94:
				if (gimmickDiamond > 0)
					return true;
				break;
			case 95:
				if (gimmickDiamond > 0)
					return true;
				break;
			case 96:
				if (gimmickDiamond > 0)
					return true;
				break;
			case 97:
				if (gimmickDiamond > 0)
					return true;
				break;
			case 98:
				if (gimmickDiamond > 0)
					return true;
				break;
			case 99:
				if (gimmickDiamond > 0)
					return true;
				break;
			case 100:
				if (gimmickDiamond > 0)
					return true;
				break;
		}
		return false;
	}

	/// <summary>
	/// Wraps GUI.BeginGroup and pushes the group's offset so registered controls get window-wide
	/// positions; it must be paired with GuiEndGroup, and at most two groups may be open because
	/// guiObjectGroup has two slots.
	/// </summary>
	void GuiBeginGroup(Rect frame) 
	{
		guiObjectGroupSum = guiObjectGroupSum + new Vector2 (frame.x, frame.y);
		guiObjectGroup [guiObjectGroupAnz] = new Vector2 (frame.x, frame.y);
		guiObjectGroupAnz++;
		GUI.BeginGroup (frame);
	}
	
	/// <summary>
	/// Pops the offset pushed by the matching GuiBeginGroup and closes the group.
	/// </summary>
	void GuiEndGroup()
	{
		guiObjectGroupAnz--;
		guiObjectGroupSum = guiObjectGroupSum - guiObjectGroup [guiObjectGroupAnz];
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Vertical scroll view in grid units; the content is one grid unit narrower than the view and
	/// anzahl rows tall. Returns the new vertical scroll offset in pixels.
	/// </summary>
	float GuiBeginScrollView(float x, float y, float w, float h, float position, float anzahl)
	{
		return GUI.BeginScrollView (new Rect (x * guiZ, y * guiZ, w * guiZ, h * guiZ), new Vector2 (0, position), new Rect (0, 0, w * guiZ - guiZ, anzahl*guiZ)).y;
	}
	
	void GuiEndScrollView()
	{
		GUI.EndScrollView ();
	}

	/// <summary>
	/// Label on the grid, one grid unit high, nudged vertically by a fixed number of pixels per
	/// style so the fonts line up on the row; unknown styles get -1.
	/// </summary>
	void GuiText(float x, float y, float w, string text, GUIStyle style) 
	{
		float h;

		if (style == textTransistor || style == textJupiterSmall || style == textArialBig) {
			h = -2;
		} 
		else if (style == textSmall || style == textArialBold) {
			h = 0;
		} 
		else if (style == textThin) {
			h = 1;
		} 
		else if (style == textJupiter) {
			h = -4;
		} 
		else {
			h = -1;
		}
		GUI.Label (new Rect (x * guiZ, y * guiZ + h, w * guiZ, guiZ), text, style);
	}

	/// <summary>
	/// Text or masked password field limited to len characters, 4 pixels taller than a row.
	/// </summary>
	string GuiTextField(float x, float y, float w, string text, int len, bool password) 
	{
		float h = -2;
		if (password) {
			return GUI.PasswordField (new Rect (x * guiZ, y * guiZ + h, w * guiZ, guiZ + 4), text, '*', len);
		} 
		else {
			return GUI.TextField (new Rect (x * guiZ, y * guiZ + h, w * guiZ, guiZ + 4), text, len);
		}
	}
	
	/// <summary>
	/// Active buttons register their centre, grid position plus open group offsets, for gamepad
	/// navigation and use their registration index as control name; they return true on a click or
	/// when a gamepad press targets their position. Inactive ones are drawn as a box with a label
	/// and are not registered, so navigation skips them. The rectangle starts half a row higher so
	/// the button sits centred on its text row.
	/// </summary>
	bool GuiButton(float x, float y, float w, float h, string text, bool active)
	{
		if (active) {
			GUI.SetNextControlName (guiObjectAnz.ToString ());
			guiObject [guiObjectAnz] = new Vector2 (x * guiZ + w / 2 * guiZ, y * guiZ + h / 2 * guiZ) + guiObjectGroupSum;
			guiObjectAnz++;
			if (GUI.Button (new Rect (x * guiZ, y * guiZ - 0.5f * guiZ + 1, w * guiZ, h * guiZ - 2), text)) {
				return true;
			}
			if (guiObjectButtonPressed && guiObjectActPosition == guiObject [guiObjectAnz - 1]) {
				return true;
			}
		} 
		else {
			textArialBold.alignment = TextAnchor.MiddleCenter;
			GUI.Box (new Rect (x * guiZ, y * guiZ - 0.5f * guiZ + 1, w * guiZ, h * guiZ - 2), string.Empty);
			GUI.Label (new Rect (x * guiZ, y * guiZ - 0.5f * guiZ + 1, w * guiZ, h * guiZ - 2), text, textArialBold);
		}

		return false;
	}
	
	/// <summary>
	/// Works like an active GuiButton, showing the info texture instead of text.
	/// </summary>
	bool GuiInfobutton(float x, float y, float w, float h)
	{
		GUI.SetNextControlName (guiObjectAnz.ToString ());
		guiObject [guiObjectAnz] = new Vector2 (x * guiZ + w / 2 * guiZ, y * guiZ + h / 2 * guiZ) + guiObjectGroupSum;
		guiObjectAnz++;
		if (GUI.Button (new Rect (x * guiZ, y * guiZ - 0.5f * guiZ + 1, w * guiZ, h * guiZ - 2), texInfo)) {
			return true;
		}
		if (guiObjectButtonPressed && guiObjectActPosition == guiObject [guiObjectAnz - 1]) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Button with right-aligned text and an icon at its right edge; the label width leaves room
	/// for the icon. Returns the click or gamepad press result, and false when inactive.
	/// </summary>
	bool GuiImagebutton(float x, float y, float w, float h, string text, Texture image, float image_w, float image_h, bool active)
	{
		textArialBold.alignment = TextAnchor.MiddleRight;
		if (active) {
			GUI.SetNextControlName (guiObjectAnz.ToString ());
			guiObject [guiObjectAnz] = new Vector2 (x * guiZ + w / 2 * guiZ, y * guiZ + h / 2 * guiZ) + guiObjectGroupSum;
			guiObjectAnz++;
			active = GUI.Button (new Rect (x * guiZ, y * guiZ - 0.5f * guiZ + 1, w * guiZ, h * guiZ - 2), string.Empty);
			if (guiObjectButtonPressed && guiObjectActPosition == guiObject [guiObjectAnz - 1]) {
				active = true;
			}
		} 
		else {
			GUI.Box (new Rect (x * guiZ, y * guiZ - 0.5f * guiZ + 1, w * guiZ, h * guiZ - 2), string.Empty);
		}
		GUI.Label (new Rect (x * guiZ, y * guiZ - 0.5f * guiZ + 1, w * guiZ - image_w + 4, h * guiZ - 2), text, textArialBold);
		GUI.DrawTexture(new Rect (x * guiZ + w * guiZ - image_w - 2,y * guiZ - (image_h - 16) / 2, image_w, image_h), image);

		return active;
	}
	
	/// <summary>
	/// Works like GuiButton but takes pixel coordinates; used by the navigation bar and column.
	/// </summary>
	bool GuiMenuButton (float x, float y, float w, float h, Texture image)
	{
		GUI.SetNextControlName (guiObjectAnz.ToString ());
		guiObject [guiObjectAnz] = new Vector2 (x + w / 2, y + h / 2) + guiObjectGroupSum;
		guiObjectAnz++;
		if (GUI.Button (new Rect (x, y, w, h), image)) {
			return true;
		}
		if (guiObjectButtonPressed && guiObjectActPosition == guiObject [guiObjectAnz - 1]) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Checkbox one grid unit square; returns the new state.
	/// </summary>
	bool GuiToggle(float x, float y, bool value)
	{
		return GUI.Toggle (new Rect (x * guiZ, y * guiZ - 2, guiZ, guiZ), value, string.Empty);
	}
	
	/// <summary>
	/// Segmented bar of level_max segments, each two grid units wide, with the first level segments
	/// green. Start, middle and end textures form the caps, and a single segment uses the solo
	/// textures. Example level 2 of 5: green start, green middle, gray middle, gray middle, gray
	/// end.
	/// </summary>
	void GuiDisplay(float x, float y, int level, int level_max)
	{
		Texture buttonTexture;
		
		for (int i=1; i<=level_max; i++) {
			// auf welche Textur kommt die Stufe?			
			if (i <= level) {
				if (level_max == 1) {
					buttonTexture = texDisplayGreenSolo;
				} 
				else if (i == 1) {
					buttonTexture = texDisplayGreenStart;
				} 
				else if (i == level_max) {
					buttonTexture = texDisplayGreenEnd;
				} 
				else {
					buttonTexture = texDisplayGreenMiddle;
				}
			} 
			else {
				if (level_max == 1) {
					buttonTexture = texDisplayGraySolo;
				} 
				else if (i == 1) {
					buttonTexture = texDisplayGrayStart;
				} 
				else if (i == level_max) {
					buttonTexture = texDisplayGrayEnd;
				} 
				else {
					buttonTexture = texDisplayGrayMiddle;
				}
			}
			
			GUI.DrawTexture (new Rect (x * guiZ, y * guiZ, 2 * guiZ, 1 * guiZ), buttonTexture);
			x += 2;
		}
	}
	
	/// <summary>
	/// Image at a grid x and y, sized in pixels and vertically centred on the 16-pixel row: a
	/// 32-pixel image moves up 7 pixels.
	/// </summary>
	void GuiImage(float x, float y, Texture image, float image_w, float image_h)
	{
		GUI.DrawTexture (new Rect (x * guiZ, y * guiZ - (image_h - 16) / 2 + 1, image_w, image_h), image);
	}
	
	/// <summary>
	/// Horizontal slider on the grid, 12 pixels high.
	/// </summary>
	float GuiSlider(float x, float y, float w, float level, float start, float end)
	{
		return GUI.HorizontalSlider (new Rect (x * guiZ, y * guiZ + 3, w * guiZ, 12), level, start, end);
	}

	/// <summary>
	/// Gamepad navigation over the controls registered in this pass. It first restores focus by
	/// position, because indices change with the screen; on the first pass of a stick push it moves
	/// focus to the nearest control on that side; a fire press without mouse or touch sets
	/// guiObjectButtonPressed for the buttons of the next pass. Keyboard focus goes to the control
	/// at the index held at the start of this pass.
	/// </summary>
	void GuiInputController() 
	{
		
		// Out-of-range focus, including the initial -1, falls back to the Play button.
		if (guiObjectAct < 0 || guiObjectAct >= guiObjectAnz) {
			guiObjectAct = guiObjectDefault;
		}
		// If the control at the remembered index is no longer at the remembered position, the
		// position is looked up among this pass's controls, falling back to the default when none
		// matches.
		if (guiObjectActPosition != guiObject [guiObjectAct]) {
			// reorganize controller object
			guiObjectAct = guiObjectDefault;
			for (int i=0; i<guiObjectAnz; i++) {
				if (guiObject [i] == guiObjectActPosition) {
					guiObjectAct = i;
				}
			}
			guiObjectActPosition = guiObject [guiObjectAct];
		}
		
		int guiObjectId = guiObjectAct;
		int next = -1;
		bool forward = false;
		float guiAxisH = Input.GetAxis ("Horizontal");
		float guiAxisV = Input.GetAxis ("Vertical");
		
		// Only the dominant axis counts: 0.8 right with 0.3 down moves right.
		if (guiAxisH > 0.0f) {
			if (guiAxisH > Mathf.Abs (guiAxisV)) {
				forward = true;
				if (!guiObjectChange) {
					for (int i=0; i<guiObjectAnz; i++) {
						// Candidates lie strictly to the right; the smallest vertical offset wins,
						// and on the same row the one nearest in x.
						if (guiObject [i].x > guiObject [guiObjectId].x) { // keine Diagonale
							if (next < 0) {
								next = i;
							} 
							else if (Mathf.Abs (guiObject [i].y - guiObject [guiObjectId].y) < Mathf.Abs (guiObject [next].y - guiObject [guiObjectId].y)) {
								next = i;
							} 
							else if (guiObject [i].y == guiObject [next].y && guiObject [i].x < guiObject [next].x) {
								next = i;
							}
						}
					}
				}
			}
		}
		
		if (guiAxisH < 0.0f) {
			if (-guiAxisH > Mathf.Abs (guiAxisV)) {
				forward = true;
				if (!guiObjectChange) {
					for (int i=0; i<guiObjectAnz; i++) {
						if (guiObject [i].x < guiObject [guiObjectId].x) { // keine Diagonale
							if (next < 0) {
								next = i;
							} 
							else if (Mathf.Abs (guiObject [i].y - guiObject [guiObjectId].y) < Mathf.Abs (guiObject [next].y - guiObject [guiObjectId].y)) {
								next = i;
							} 
							else if (guiObject [i].y == guiObject [next].y && guiObject [i].x > guiObject [next].x) {
								next = i;
							}
						}
					}
				}
			}
		}
		
		// A positive vertical axis moves up, toward smaller y.
		if (guiAxisV > 0.0f) {
			if (guiAxisV > Mathf.Abs (guiAxisH)) {
				forward = true;
				if (!guiObjectChange) {
					for (int i=0; i<guiObjectAnz; i++) {
						if (guiObject [i].y < guiObject [guiObjectId].y) { // keine Diagonale
							if (next < 0) {
								next = i;
							} 
							else if (Mathf.Abs (guiObject [i].x - guiObject [guiObjectId].x) < Mathf.Abs (guiObject [next].x - guiObject [guiObjectId].x)) {
								next = i;
							} 
							else if (guiObject [i].x == guiObject [next].x && guiObject [i].y > guiObject [next].y) {
								next = i;
							}
						}
					}
				}
			}
		}
		
		if (guiAxisV < 0.0f) {
			if (-guiAxisV > Mathf.Abs (guiAxisH)) {
				forward = true;
				if (!guiObjectChange) {
					for (int i=0; i<guiObjectAnz; i++) {
						if (guiObject [i].y > guiObject [guiObjectId].y) { // keine Diagonale
							if (next < 0) {
								next = i;
							} 
							else if (Mathf.Abs (guiObject [i].x - guiObject [guiObjectId].x) < Mathf.Abs (guiObject [next].x - guiObject [guiObjectId].x)) {
								next = i;
							} 
							else if (guiObject [i].x == guiObject [next].x && guiObject [i].y < guiObject [next].y) {
								next = i;
							}
						}
					}
				}
			}
		}
		
		// guiObjectChange latches until both axes and fire are released, giving one step per push.
		if (forward) {
			if (next >= 0) {
				guiObjectAct = next;
				guiObjectActPosition = guiObject [guiObjectAct];
			}
			guiObjectChange = true;
		} 
		else {
			if (Input.GetButton (fireButton) && !Input.GetMouseButton (0) && Input.touchCount == 0) {
				// Only the first pass of a fire press counts as a click; holding fire does not
				// repeat it.
				guiObjectButtonPressed = !guiObjectChange;
				guiObjectChange = true;
			} 
			else {
				guiObjectButtonPressed = false;
				guiObjectChange = false;
			}
		}
		GUI.FocusControl (guiObjectId.ToString ()); // Keyboard Focus auf aktuellen Controller setzen
	}

	/// <summary>
	/// Minimal tag lookup: finds the first &lt;gruppe&gt; and &lt;/gruppe&gt;, then the first
	/// &lt;element&gt; and &lt;/element&gt; inside that range, and returns the text between them;
	/// attributes, repeated names and entities are not handled. Example: for
	/// "&lt;OnlineLogin&gt;&lt;id&gt;7&lt;/id&gt;&lt;/OnlineLogin&gt;" the group body starts at 13,
	/// "&lt;id&gt;" is found there and the result is "7". On failure inhalt is empty and false is
	/// returned.
	/// </summary>
	bool XmlParser(string text, string gruppe, string element, out string inhalt) 
	{
		inhalt = string.Empty;
		int gruppeStart = text.IndexOf ("<" + gruppe + ">");
		int gruppeEnd = text.IndexOf ("</" + gruppe + ">");
		if (gruppeStart >= 0 && gruppeEnd > gruppeStart) {
			int elementStart = text.IndexOf ("<" + element + ">", gruppeStart + gruppe.Length + 2, gruppeEnd - gruppeStart - gruppe.Length - 2);
			int elementEnd = text.IndexOf ("</" + element + ">", gruppeStart + gruppe.Length + 2, gruppeEnd - gruppeStart - gruppe.Length - 2);
			if (elementStart >= 0 && elementEnd > elementStart) {
				inhalt = text.Substring (elementStart + element.Length + 2, elementEnd - elementStart - element.Length - 2);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Tracks one finger: the first touch beginning inside frame is claimed, its moves update
	/// touchPosition, and its end or cancel releases it and records touchEnd. Other fingers and
	/// touches beginning outside are ignored.
	/// </summary>
	void TouchDevice(Rect frame) 
	{
		foreach (Touch t in Input.touches) {
			if (t.phase == TouchPhase.Began) {
				if (fingerId < 0) {
					Vector2 positionTouch = GUIUtility.ScreenToGUIPoint (t.position);
					if (positionTouch.x > frame.x && positionTouch.x < (frame.x + frame.width) && positionTouch.y > frame.y && positionTouch.y < (frame.y + frame.height)) {
						fingerId = t.fingerId;
						touchStart = positionTouch;
						touchPosition = positionTouch;
						touchEnd = new Vector2 (0, 0);
					}
				}
			} 
			else if (t.phase == TouchPhase.Moved) {
				if (fingerId == t.fingerId) {
					// Move
					touchPosition = GUIUtility.ScreenToGUIPoint (t.position);
				}
			} 
			else if (t.phase == TouchPhase.Canceled || t.phase == TouchPhase.Ended) {
				if (fingerId == t.fingerId) {
					fingerId = -1;
					touchEnd = GUIUtility.ScreenToGUIPoint (t.position);
				}
			}
		  }
	}

	/// <summary>
	/// Returns a finished drag distance once and 0 otherwise, while setting touchMove to the live
	/// distance as long as a finger is down. touchEnd is cleared after use; a release reported at y
	/// = 0 is treated as no release.
	/// </summary>
	float TouchArea (Rect frame)
	{
		float touchMoveRet = 0;
		
		TouchDevice (frame);
		touchMove = 0;
		if (fingerId >= 0) {
			touchMove = touchPosition.y -touchStart.y;
		} 
		else {
			if (touchEnd.y != 0) {
				touchMoveRet = touchEnd.y - touchStart.y;
				touchEnd = new Vector2 (0, 0);
			}
		}
		return touchMoveRet;
	}
}
