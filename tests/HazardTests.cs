/*
 * Drives flights through the harness to check hazards, enemies, weapons and shields. Each test
 * starts a flight and spawns prefabs at chosen x and z. It then advances simulated time with
 * Play.Wait and asserts on positions, velocities, tags and GameController state. Object.Destroy is
 * deferred in Unity, so tests wait before checking that an object is gone. A destroyed GameObject
 * converts to false, which is why Assert.False works on one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HazardTests
{
	/// <summary>
	/// The menu must be opened before Flight.Start. Tests tune the GameController returned here,
	/// such as gameLevel or gameMode, before spawning anything.
	/// </summary>
	static GameController Fly()
	{
		Play.Menu();
		return Flight.Start();
	}

	static GameObject Spawn(string prefab, float x, float z) { return (GameObject)Object.Instantiate(Scene.prefabs[prefab], new Vector3(x, 0, z), Quaternion.identity); }
	static void ClearField()
	{
		// Removes every physics object except the ship, so hazards the flight produced on its own
		// cannot disturb later spawns or shield checks. The short wait lets the deferred Destroy
		// calls take effect.
		foreach (GameObject o in EngineHost.Objects.Where(o => o.rigidbody && o.tag != "Player")) Object.Destroy(o);
		Play.Wait(0.02f);
	}

	static GameObject Ship() { return GameObject.FindWithTag("Player"); }

	[Fact]
	public void RedEnemyRollsAwayFromBoltsBelowIt()
	{
		GameController game = Fly();
		// This is set before the spawn so the enemy is created under level 20. The expected z
		// speed below scales with gameSpeed and is compared to one decimal place.
		game.gameLevel = 20;
		GameObject enemy = Spawn("enemyRed", 0, 20);
		// The 1.2 s pause comes before the bolt appears on the same x, 15 units below the enemy in
		// z.
		Play.Wait(1.2f);
		Spawn("bolt", 0, 5);
		Play.Wait(1);
		Assert.True(enemy.transform.position.x < -0.5f);
		Assert.Equal(-5 * game.gameSpeed, enemy.rigidbody.velocity.z, 1);
	}

	[Fact]
	public void BlueEnemyDodgesTowardTheCentre()
	{
		Fly();
		GameObject enemy = Spawn("enemyBlue", 4, 30);
		Play.Wait(3);
		Assert.True(enemy.transform.position.x < 4);
		Assert.Equal(-5, enemy.rigidbody.velocity.z, 3);
	}

	[Fact]
	public void EnemyWeaponHoldsFireWhileAnotherEnemyIsInFront()
	{
		Fly();
		Spawn("enemyBodyBlue", 0, 40);
		GameObject blocker = Spawn("enemyBlue", 0, 30);
		Play.Wait(2);
		Assert.Empty(GameObject.FindGameObjectsWithTag("EnemyBolt"));
		Object.Destroy(blocker);
		Play.Wait(3);
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("EnemyBolt"));
	}

	[Fact]
	public void UfoTakesHitsThenAMissileDetonatesItAndEndsTheStage()
	{
		GameController game = Fly();
		game.gameMode = 4;
		GameObject ufo = Spawn("ufo", 0, 15);
		game.ufo = ufo.rigidbody;
		// Zeroing the sideways speed keeps the ufo in the path of the held Fire2 shots, which
		// should bring the score to 30..50. The missile should then lift it to at least 1030, mark
		// gameModeFinished[4] for the mode set above, and throw bodyTop upward before the ufo is
		// destroyed.
		ufo.GetComponent<UfoController>().speedX = 0;
		EngineHost.Hold("Fire2", 1);
		Play.Wait(1.5f);
		Assert.InRange(game.score, 30, 50);
		Spawn("missle", ufo.transform.position.x, ufo.transform.position.z);
		Play.Wait(0.5f);
		Assert.True(game.score >= 1030);
		Assert.Equal(1, game.gameModeFinished[4]);
		Assert.True(ufo.GetComponent<UfoController>().bodyTop.rigidbody.velocity.y > 0);
		Play.Wait(1);
		Assert.False(ufo);
	}

	[Fact]
	public void FreighterDestroysWhatItTouches()
	{
		Fly();
		GameObject asteroid = Spawn("hazard1", 20, 5);
		// The asteroid is stopped so it stays where the freighter, spawned 7 units further along
		// z, runs into it.
		asteroid.rigidbody.velocity = Vector3.zero;
		Spawn("freighterRight", 20, 12);
		Play.Wait(2);
		Assert.False(asteroid);
		Assert.Contains(EngineHost.Objects, o => o.name == "treffer(Clone)");
	}

	[Fact]
	public void ProbesAndAsteroidsMoveAndSpinAsSpawned()
	{
		GameController game = Fly();
		GameObject probe = Spawn("probe", 0, 40);
		GameObject asteroid = Spawn("hazard1", 0, 40);
		Play.Wait(0.1f);
		Assert.Equal(-3 * game.gameSpeed, probe.rigidbody.velocity.z, 2);
		Assert.Equal(2, probe.rigidbody.angularVelocity.y);
		Assert.InRange(asteroid.transform.localScale.x, 0.6f, 1.4f);
		Assert.Equal(asteroid.transform.localScale.x, asteroid.transform.localScale.z);
		Assert.InRange(asteroid.rigidbody.angularVelocity.magnitude, 0.001f, 1);
	}

	[Theory]
	[InlineData(1, false)]
	[InlineData(2, true)]
	public void ProbeSmokeNeedsTheDetailLevel(int detail, bool smokeSeen)
	{
		Fly();
		PlayerPrefs.SetInt("DetailsLevelAuto", detail);
		// Ten probes on x 0..9 keep the check from resting on a single spawn. Any child transform
		// on a probe counts as smoke.
		GameObject[] probes = Enumerable.Range(0, 10).Select(i => Spawn("probe", i, 40)).ToArray();
		Play.Wait(0.1f);
		Assert.Equal(smokeSeen, probes.Any(p => p.transform.Cast<Transform>().Any()));
	}

	[Fact]
	public void VerticalFlashTurnsAtTheEdgesOfItsRange()
	{
		Fly();
		GameObject go = new GameObject("flashVertical");
		go.AddComponent<Rigidbody>();
		FlashVertical flash = go.AddComponent<FlashVertical>();
		flash.speed = 4;
		flash.height = 1;
		flash.range_xMin = -1;
		flash.range_xMax = 1;
		flash.direction = 1;
		// 100 steps of 0.02 s give 2 s of movement. x is checked after every step, with 0.2 of
		// slack past each edge of the range.
		for (int i = 0; i < 100; i++)
		{
			Play.Wait(0.02f);
			Assert.InRange(go.transform.position.x, -1.2f, 1.2f);
		}
		// The bolt line is expected to have 12 points and to start at the configured height of 1.
		Assert.Equal(12, go.GetComponent<LineRenderer>().positions.Length);
		Assert.Equal(1, go.GetComponent<LineRenderer>().positions[0].y);
	}

	[Fact]
	public void ShipFlashesShowWithTripleFire()
	{
		Fly();
		PlayerController player = Ship().GetComponent<PlayerController>();
		Assert.False(player.flash1.activeSelf);
		player.TripleFireStart();
		Assert.True(player.flash1.activeSelf);
		Assert.True(player.flash1.audio.isPlaying);
		Vector3[] bolt = player.flash1.GetComponent<LineRenderer>().positions;
		// The first point should sit 0.75 left of the ship at y 0.2, and the last point (index 11)
		// at the same height. After 10.5 s, triple fire has ended and flash1 is hidden again.
		Assert.Equal(-0.75f, bolt[0].x - Ship().transform.position.x, 2);
		Assert.Equal(0.2f, bolt[0].y, 3);
		Assert.Equal(0.2f, bolt[11].y, 3);
		Play.Wait(10.5f);
		Assert.False(player.flash1.activeSelf);
		Assert.False(player.tripleFire);
	}

	[Fact]
	public void ShieldBreaksOnContactOrWhenItsTimeRunsOut()
	{
		GameController game = Fly();
		ClearField();
		// Timeout half: the shield still holds at 9 s and is gone by 10.5 s.
		game.SetPlayerShield(true);
		Play.Wait(9);
		Assert.True(game.GetPlayerShield());
		Play.Wait(1.5f);
		Assert.False(game.GetPlayerShield());

		ClearField();
		game.SetPlayerShield(true);
		// Contact half: a cylinder at the ship's x leaves the shield up, while a hazard1 at the
		// same place breaks it.
		Spawn("cylinder", Ship().transform.position.x, 3);
		Play.Wait(1);
		Assert.True(game.GetPlayerShield());
		Spawn("hazard1", Ship().transform.position.x, 3);
		Play.Wait(1);
		Assert.False(game.GetPlayerShield());
	}
}
