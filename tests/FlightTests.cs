using System.Linq;
using UnityEngine;
using Xunit;

public class FlightTests
{
	static GameController Fly()
	{
		Play.Menu();
		return Flight.Start();
	}

	static GameObject Ship() { return GameObject.FindWithTag("Player"); }
	static int Count(string tag) { return GameObject.FindGameObjectsWithTag(tag).Length; }
	static GameObject Spawn(string prefab, float x, float z) { return (GameObject)Object.Instantiate(Scene.prefabs[prefab], new Vector3(x, 0, z), Quaternion.identity); }

	[Fact]
	public void LaunchFliesTheIntroThenShowsTheInfoPage()
	{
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
		Play.Find<Variables>().CreatePrefsKey();
		GameController game = Flight.Start();
		Assert.Equal("ship2(Clone)", Ship().name);
		Assert.Equal(1, Play.Pref("AnzGames"));
		Play.Wait(30);
		Assert.True(game.waveNumber >= 3);
		Assert.True(game.gameModeFinished[1] >= 1);
		Assert.True(game.gameMode > 0);
	}

	[Fact]
	public void ShipSteersInsideTheBoundaryAndFiresWithItsCooldown()
	{
		Fly();
		EngineHost.SetAxis("Horizontal", 1);
		Play.Wait(3);
		Assert.Equal(7, Ship().transform.position.x, 0);
		EngineHost.SetAxis("Horizontal", 0);

		EngineHost.Hold("Fire2", 1);
		Play.Wait(1);
		Assert.InRange(Count("Bolt"), 4, 5);
		Assert.True(Ship().GetComponent<PlayerController>().engineSound.audio.isPlaying);
	}

	[Fact]
	public void TouchDragSteersAndTouchOnTheFireThirdFires()
	{
		Fly();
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
		flash.point1 = point1;
		flash.point2 = point2;
		Play.Wait(0.1f);
		Object.Destroy(point1);
		Play.Wait(0.2f);
		Assert.True(Ship().GetComponent<PlayerController>().tripleFire);
		EngineHost.Hold("Fire2", 0.1f);
		Play.Wait(0.1f);
		Assert.Equal(3, Count("Bolt"));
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

		EngineHost.Touch(3, TouchPhase.Began, 1270, 10);
		Play.Wait(0.1f);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("", game.gameOverText.text);
	}
}
