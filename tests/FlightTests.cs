/*
 * Integration tests that play the whole game through the Play, Flight and EngineHost helpers: each
 * test launches the scene, feeds frames, axes, keys and touches, then checks tagged objects, GUI
 * records, prefs and GameController fields. Most tests call Fly, or Play.Menu then Flight.Start,
 * so the GameController they check belongs to a freshly loaded flight. Engine state is static, so
 * the assembly attribute in Play.cs turns off parallel tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlightTests
{
	/// <summary>
	/// Reaches the main menu, then presses Play; the returned controller is looked up after the
	/// level has reloaded.
	/// </summary>
	static GameController Fly()
	{
		Play.Menu();
		return Flight.Start();
	}

	/// <summary>
	/// Returns null once the ship is destroyed, which later tests use to detect its loss.
	/// </summary>
	static GameObject Ship() { return GameObject.FindWithTag("Player"); }
	static int Count(string tag) { return GameObject.FindGameObjectsWithTag(tag).Length; }
	/// <summary>
	/// The prefab is placed at height 0 with no rotation; the cast is needed because Instantiate
	/// returns an Object.
	/// </summary>
	static GameObject Spawn(string prefab, float x, float z) { return (GameObject)Object.Instantiate(Scene.prefabs[prefab], new Vector3(x, 0, z), Quaternion.identity); }

	[Fact]
	public void LaunchFliesTheIntroThenShowsTheInfoPage()
	{
		// Launch alone only runs the intro, so AnzGames still reads 0 once the info page replaces
		// it.
		Play.Launch();
		Play.Wait(3);
		Assert.NotNull(Ship());
		Assert.True(Count("Asteroid") > 0);
		Play.Wait(4);
		Assert.True(Play.Shows("Game Info"));
		Assert.Null(Ship());
		Assert.Equal(0, Play.Pref("AnzGames"));
	}

	[Fact]
	public void PlayFliesTheShipFromThePrefsThroughWavesAndStages()
	{
		Play.Menu();
		PlayerPrefs.SetInt("ShipType", 2);
		// The pref is written before Play, so the flight spawns ship type 2.
		Play.Find<Variables>().CreatePrefsKey();
		GameController game = Flight.Start();
		Assert.Equal("ship2(Clone)", Ship().name);
		Assert.Equal(1, Play.Pref("AnzGames"));
		Play.Wait(30);
		Assert.True(game.waveNumber >= 3);
		Assert.True(game.gameModeFinished[1] >= 1);
		Assert.True(game.gameMode > 0);
		Assert.True(game.gameSpeed > 1.07f);
	}

	[Fact]
	public void PickupsKeepComingPastLevelEleven()
	{
		Play.Menu();
		PlayerPrefs.SetInt("GameLevel", 12);
		PlayerPrefs.SetInt("GimmickSub", 5);
		Play.Find<Variables>().CreatePrefsKey();
		Flight.Start();
		// Two minutes at level 12 must log no engine error and leave at least one pickup of the
		// three tags.
		Play.Wait(120);
		Assert.Empty(EngineHost.errors);
		Assert.True(Count("Cylinder") + Count("Bubble") + Count("Diamond") > 0);
	}

	[Fact]
	public void ShipSteersInsideTheBoundaryAndFiresWithItsCooldown()
	{
		Fly();
		// Full right input for three seconds leaves the ship at x 7, compared to whole units.
		EngineHost.SetAxis("Horizontal", 1);
		Play.Wait(3);
		Assert.Equal(7, Ship().transform.position.x, 0);
		EngineHost.SetAxis("Horizontal", 0);

		EngineHost.Hold("Fire2", 1);
		Play.Wait(1);
		// One second of held fire at 0.02 s frames is 50 frames but yields only four or five
		// bolts.
		Assert.InRange(Count("Bolt"), 4, 5);
		AudioSource engine = Ship().GetComponent<PlayerController>().engineSound.audio;
		Assert.True(engine.isPlaying);

		// Steering again while the engine sound fades out starts it anew for good.
		EngineHost.SetAxis("Horizontal", -1);
		Play.Wait(4);
		Assert.True(engine.isPlaying);
	}

	[Fact]
	public void TouchDragSteersAndTouchOnTheFireThirdFires()
	{
		Fly();
		// The first touch starts mid-screen and drags 200 pixels left; the second, at x 100, lies
		// in the left third of the 1280-wide screen.
		EngineHost.Touch(1, TouchPhase.Began, 640, 400);
		Play.Wait(0.1f);
		EngineHost.Touch(1, TouchPhase.Moved, 440, 400);
		Play.Wait(2);
		Assert.True(Ship().transform.position.x < -3);
		EngineHost.Touch(2, TouchPhase.Began, 100, 400);
		Play.Wait(1);
		Assert.True(Count("Bolt") >= 4);
	}

	[Fact]
	public void HyperFlashNearTheShipGivesTripleFire()
	{
		Fly();
		GameObject point1 = Spawn("energyGreen", 0, 3), point2 = Spawn("energyRed", 1, 3);
		FlashHorizontal flash = Spawn("hyperFlash", 0.5f, 30).GetComponent<FlashHorizontal>();
		// Both points are set just after spawning, before the flash's first frame runs.
		flash.point1 = point1;
		flash.point2 = point2;
		Play.Wait(0.1f);
		Object.Destroy(point1);
		Play.Wait(0.2f);
		Assert.True(Ship().GetComponent<PlayerController>().tripleFire);
		EngineHost.Hold("Fire2", 0.1f);
		Play.Wait(0.1f);
		// One press during triple fire yields exactly three bolts.
		Assert.Equal(3, Count("Bolt"));

		// With neither point set, a flash far ahead waits until it comes within range of the ship.
		Play.Wait(10);
		PlayerController player = Ship().GetComponent<PlayerController>();
		Assert.False(player.tripleFire);
		GameObject lone = Spawn("hyperFlash", Ship().transform.position.x, Ship().transform.position.z + 10);
		Play.Wait(0.5f);
		// Unity's bool conversion of an Object is false once destroyed, so this checks the flash
		// still waits ten units ahead.
		Assert.True(lone);
		Play.Wait(2);
		Assert.True(player.tripleFire);

		// A flash still waiting out of range when the ship is lost is gone soon after.
		GameObject waiting = Spawn("hyperFlash", Ship().transform.position.x, Ship().transform.position.z + 30);
		// The freighter six units ahead reaches the ship within three seconds.
		Spawn("freighterLeft", Ship().transform.position.x, Ship().transform.position.z + 6);
		Play.Wait(3);
		Assert.Null(Ship());
		Assert.False(waiting);
	}

	[Fact]
	public void PauseByKeyAndByACornerTouch()
	{
		GameController game = Fly();
		EngineHost.Hold("p", 0.1f);
		Play.Wait(1);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("Game Paused", game.gameOverText.text);
		float z = GameObject.FindWithTag("Asteroid").transform.position.z;
		Play.Wait(1);
		Assert.Equal(z, GameObject.FindWithTag("Asteroid").transform.position.z);

		// A touch at x 1270, y 10 sits in a corner of the 1280 by 720 screen and resumes the game.
		EngineHost.Touch(3, TouchPhase.Began, 1270, 10);
		Play.Wait(0.1f);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("", game.gameOverText.text);
	}

	[Fact]
	public void FreighterEndsTheFlightAndTheRestartIsPaidWithDoublingCost()
	{
		GameController game = Fly();
		// The 350 energy shows in EnergyStore only at game over: after restarts of 100 and 200 it
		// reads -300, and at the end -300 + 350 = 50.
		game.AddEnergy(350);
		Spawn("freighterLeft", 0, 6);
		Play.Wait(3);
		Assert.Equal(2, game.gameOver);
		Assert.Equal("Restart for 100", game.restartText.text);
		EngineHost.Hold("r", 0.1f);
		Play.Wait(3);
		Assert.Equal(0, game.gameOver);
		Assert.True(Ship().activeSelf);
		Assert.Equal(-100, Play.Pref("EnergyStore"));

		// The second restart is a touch on the counter box the GUI drew.
		Spawn("freighterLeft", 0, 6);
		Play.Wait(3);
		Assert.Equal("Restart for 200", game.restartText.text);
		// Exactly one Box record is drawn on the restart screen, so Single finds the counter box.
		Rect box = EngineHost.Drawn.Single(r => r.kind == "Box").rect;
		EngineHost.Touch(1, TouchPhase.Began, box.x + box.width / 2, box.y + box.height / 2);
		Play.Wait(3);
		Assert.Equal(0, game.gameOver);
		Assert.Equal(-300, Play.Pref("EnergyStore"));

		Spawn("freighterLeft", 0, 6);
		Play.Wait(3);
		// The third loss offers no restart, and ten seconds later the Game Over screen shows.
		Assert.Equal(3, game.gameOver);
		Assert.True(string.IsNullOrEmpty(game.restartText.text));
		Play.Wait(10);
		Assert.True(Play.Shows("Game Over"));
		Assert.Equal(50, Play.Pref("EnergyStore"));
	}

	[Fact]
	public void EscapeLeavesTheFlightForTheMenu()
	{
		Fly();
		Flight.Escape();
		Assert.NotNull(Play.Find<MainMenu>());
		Assert.True(Play.Shows("Game Over"));
	}

	[Fact]
	public void TutorialRepeatsAFailedStepAndAdvancesOnItsTask()
	{
		Play.Menu();
		Play.Click("Tutorial", 0, 2);
		GameController game = Play.Find<GameController>();
		Assert.Equal("Tutorial", game.gameOverText.text);
		Play.Wait(4);
		// The expected text is read from Texts next to the test binaries.
		Assert.True(Play.Shows(System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Texts", "TutorialTouch.txt"))));
		Play.Wait(10);
		Assert.True(Play.Shows("Task: destroy 4 asteroids.\n"));
		Play.Wait(11);
		// Eleven seconds without the task done still show the same task, so the step repeated.
		Assert.True(Play.Shows("Task: destroy 4 asteroids.\n"));
		for (int i = 0; i < 4; i++) game.TargetDestroyed(10, "Asteroid");
		Play.Wait(11);
		Assert.True(Play.Shows("Task: collect 3 blue energies.\n"));
	}

	[Fact]
	public void DamageColoursTheHudAndSwaysTheCamera()
	{
		GameController game = Fly();
		// Damage 0.2 shows as "20"; at 0.4 the text turns yellow and its sound starts, and at 0.7
		// the symbol turns red.
		game.AddSchaden(0.2f);
		Assert.Equal("20", game.damageText.text);
		Assert.Equal(1, game.damageText.color.g);
		Assert.False(game.damageText.audio.isPlaying);
		game.AddSchaden(0.2f);
		Assert.Equal(new Color(1, 1, 0.25f, 1), game.damageText.color);
		Assert.True(game.damageText.audio.isPlaying);
		game.AddSchaden(0.3f);
		Assert.Equal(new Color(1, 0.25f, 0.25f, 1), game.damageSymbol.color);
		Play.Wait(5);
		Assert.NotEqual(0, game.cameraRotation);
		// eulerAngles.z lies in 0 to 360, so a negative sway reads 360 higher and is shifted back
		// before the one-degree comparison.
		Assert.Equal(game.cameraRotation, game.gameCamera.transform.rotation.eulerAngles.z - (game.cameraRotation < 0 ? 360 : 0), 1);
	}

	[Fact]
	public void SlowFramesLowerTheAutomaticDetailLevelOnce()
	{
		Play.Menu();
		PlayerPrefs.SetInt("DetailsLevel", 3);
		PlayerPrefs.SetInt("DetailsLevelAuto", 2);
		Flight.Start();
		// A 0.1 s frame is 10 frames per second; the auto level falls from 2 to 1 and holds there
		// another 30 s.
		EngineHost.frameTime = 0.1f;
		Play.Wait(30);
		Assert.Equal(1, Play.Pref("DetailsLevelAuto"));
		Play.Wait(30);
		Assert.Equal(1, Play.Pref("DetailsLevelAuto"));
	}

	[Fact]
	public void PublicCallsOfTheGameShowOnTheHud()
	{
		Play.Menu();
		PlayerPrefs.SetInt("Multiplier", 2);
		PlayerPrefs.SetInt("Highscore", 15);
		PlayerPrefs.SetFloat("SchadenMulti", 0.5f);
		Play.Find<Variables>().CreatePrefsKey();
		GameController game = Flight.Start();
		// With Multiplier 2, five points score 10; the highscore of 15 is passed by the next five,
		// and a second pass spawns no second marker.
		game.TargetDestroyed(5, "Asteroid");
		Assert.Equal("10", game.scoreText.text);
		Assert.Equal(1, game.countAsteroid);
		game.AddScore(5);
		Play.Wait(0.1f);
		Assert.Single(EngineHost.Objects, o => o.name == "highscore(Clone)");
		game.AddScore(5);
		Play.Wait(0.1f);
		Assert.Single(EngineHost.Objects, o => o.name == "highscore(Clone)");
		game.AddEnergy(7);
		Assert.Equal("7", game.energyText.text);
		// With SchadenMulti 0.5, 0.4 damage shows as 20; the Cylinder then lowers it to 10, and
		// the Diamond lifts the score from 20 to 2030.
		game.AddSchaden(0.4f);
		Assert.Equal("20", game.damageText.text);
		game.AddGimmick("Cylinder");
		Assert.Equal("10", game.damageText.text);
		game.AddGimmick("Diamond");
		Assert.Equal("2030", game.scoreText.text);
	}
}
