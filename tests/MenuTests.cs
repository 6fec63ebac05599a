/*
 * Exercises the menu and the PlayerPrefs it keeps between flights. Tests open the menu, run or
 * escape a flight, click GUI controls by text or texture name, and read prefs back through
 * Play.Pref. EngineHost.Drawn lists the drawn GUI elements in draw order, so sliders, buttons and
 * labels are picked by kind and index and clicked at rect coordinates. Prefs a test writes go
 * through SetPrefs so that Variables re-creates its prefs key.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static void SetPrefs(params (string key, int value)[] prefs)
	{
		foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
		// This call must follow every write. ManipulatedPrefsResetTheProgress writes EnergyStore
		// without it and expects level and energy to be reset.
		Play.Find<Variables>().CreatePrefsKey();
	}

	[Fact]
	public void FlightResultsFinishTasksAndStoreTheScore()
	{
		Play.Menu();
		GameController game = Flight.Start();
		game.AddScore(1200);
		game.AddEnergy(150);
		Flight.Escape();
		// One flight with score 1200 and energy 150 should record the highscore and store the
		// energy. It should also finish Task1 and Task11 but not Task21, and set GameLevelCounter
		// to 2.
		Assert.Equal(1200, Play.Pref("Highscore"));
		Assert.Equal(150, Play.Pref("EnergyStore"));
		Assert.Equal(1, Play.Pref("Task1"));
		Assert.Equal(1, Play.Pref("Task11"));
		Assert.Equal(0, Play.Pref("Task21"));
		Assert.Equal(2, Play.Pref("GameLevelCounter"));
		Play.Wait(2);
		Play.Click("New Tasks");
		Assert.True(Play.Shows("Fly 20 space miles in one flight."));
		Play.Click("Game Score");
		Assert.True(Play.Shows("1200"));
	}

	[Fact]
	public void TenthTaskRaisesTheLevel()
	{
		Play.Menu();
		// With a counter of 9, this flight's finished task is the tenth. The level should rise to
		// 2, the counter restart at 0, and Multiplier become 2.
		SetPrefs(("GameLevelCounter", 9));
		Flight.Start().AddScore(1000);
		Flight.Escape();
		Assert.Equal(2, Play.Pref("GameLevel"));
		Assert.Equal(0, Play.Pref("GameLevelCounter"));
		Assert.Equal(1000, Play.Pref("EnergyStore"));
		Assert.Equal(2, Play.Pref("Multiplier"));
		Play.Click("texStatistik");
		Assert.True(Play.Shows("Number of Games:"));
		Assert.True(Play.Shows("2"));
	}

	[Fact]
	public void UpgradesAreBoughtWithStoredEnergyAndUsedByTheNextFlight()
	{
		Play.Menu();
		// LevelShieldDuration 5 is expected to make the inventory show "fully upgraded".
		SetPrefs(("EnergyStore", 1500), ("LevelShieldDuration", 5));
		Flight.Start();
		Flight.Escape();
		Play.Click("texInventory");
		Assert.True(Play.Shows("fully upgraded"));
		// The third "1000" button buys a shooting-frequency level, and 1500 - 1000 leaves 500. No
		// button may be drawn with empty text, and the next flight's fireRate should be 0.235.
		Play.Click("1000", 2);
		Assert.Equal(1, Play.Pref("LevelShootingFrequency"));
		Assert.Equal(500, Play.Pref("EnergyStore"));
		Assert.DoesNotContain(EngineHost.Drawn, d => d.kind == "Button" && d.text == "");
		GameController game = Flight.Start();
		Assert.Equal(0.235f, GameObject.FindWithTag("Player").GetComponent<PlayerController>().fireRate, 3);
	}

	[Fact]
	public void ManipulatedPrefsResetTheProgress()
	{
		Play.Menu();
		SetPrefs(("EnergyStore", 1500), ("GameLevel", 3));
		PlayerPrefs.SetInt("EnergyStore", 99999);
		Flight.Start();
		Flight.Escape();
		Assert.Equal(0, Play.Pref("EnergyStore"));
		Assert.Equal(1, Play.Pref("GameLevel"));
	}

	[Fact]
	public void SettingsAreStoredAndUsedByTheNextFlight()
	{
		Play.Menu();
		Play.Click("texSettings");
		// Sliders are taken in draw order: 0 is volume, 1 touch sensitivity, 3 detail level and 5
		// fire button. Together, 2 and 4 are expected to select 1920x1080. A click at the left
		// edge sets the minimum, at the right edge the maximum, and in the middle half the range.
		GuiRecord[] sliders = EngineHost.Drawn.Where(d => d.kind == "Slider").ToArray();
		EngineHost.Click(sliders[0].rect.x + sliders[0].rect.width / 2, sliders[0].rect.y + 2);
		Play.Wait(0.1f);
		Assert.Equal(0.5f, AudioListener.volume, 1);
		EngineHost.Click(sliders[1].rect.x + 1, sliders[1].rect.y + 2);
		Play.Wait(0.1f);
		Assert.Equal(0, Play.Pref("TouchSensitivity"));
		Assert.True(Play.Shows("Left Low"));
		EngineHost.Click(sliders[3].rect.x + 1, sliders[3].rect.y + 2);
		Play.Wait(0.1f);
		Assert.Equal(0, Play.Pref("DetailsLevel"));
		EngineHost.Click(sliders[5].rect.x + sliders[5].rect.width - 1, sliders[5].rect.y + 2);
		Play.Wait(0.1f);
		Assert.Equal(8, Play.Pref("FireButton"));
		EngineHost.Click(sliders[2].rect.x + 1, sliders[2].rect.y + 2);
		Play.Wait(0.1f);
		EngineHost.Click(sliders[4].rect.x + sliders[4].rect.width - 1, sliders[4].rect.y + 2);
		Play.Wait(0.1f);
		Assert.True(Play.Shows("1920x1080"));
		// The next flight should pick up the stored settings: quality level 0, a screen width of
		// 1920, and firing on Fire8.
		Flight.Start();
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.Equal(1920, Screen.width);
		EngineHost.Hold("Fire8", 0.5f);
		Play.Wait(0.5f);
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Bolt"));
	}

	[Fact]
	public void ManualScrollsByScrollbarAndTouch()
	{
		Play.Menu();
		Play.Click("Manual");
		// The manual label's y measures the scroll. A click on the middle of the scrollbar should
		// move it up by more than 500, and a touch from y 360 to 260 should move it further still.
		float top = EngineHost.Drawn.Single(d => d.kind == "Label" && d.text.StartsWith("Game Manual\n")).rect.y;
		GuiRecord bar = EngineHost.Drawn.Single(d => d.kind == "ScrollBar");
		EngineHost.Click(bar.rect.x + 4, bar.rect.y + bar.rect.height / 2);
		Play.Wait(0.1f);
		float scrolled = EngineHost.Drawn.Single(d => d.kind == "Label" && d.text.StartsWith("Game Manual\n")).rect.y;
		Assert.True(scrolled < top - 500);
		EngineHost.Touch(1, TouchPhase.Began, 600, 360);
		Play.Wait(0.1f);
		EngineHost.Touch(1, TouchPhase.Ended, 600, 260);
		Play.Wait(0.1f);
		Assert.True(EngineHost.Drawn.Single(d => d.kind == "Label" && d.text.StartsWith("Game Manual\n")).rect.y < scrolled);
		Play.Click("texInfo");
		Play.Click("Credits");
		// The credits shown must match Texts/Credits1.txt beside the test binaries exactly.
		Assert.True(Play.Shows(System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Texts", "Credits1.txt"))));
	}

	[Fact]
	public void ShipManagerKeepsTheFx2000LockedUntilBought()
	{
		Play.Menu();
		Play.Click("texShip");
		// While the FX 2000 is locked, only one Select button exists. After ShipStatus 1, the
		// second Select sets ShipType 2 and the first sets it back to 1.
		Assert.Single(EngineHost.Drawn, d => d.kind == "Button" && d.text == "Select");
		Play.Click("texInfo", 0);
		Assert.True(Play.Shows("texShipEquipment"));
		SetPrefs(("ShipStatus", 1));
		Play.Click("texShip");
		Play.Click("Select", 1);
		Assert.Equal(2, Play.Pref("ShipType"));
		Play.Click("Select", 0);
		Assert.Equal(1, Play.Pref("ShipType"));
	}

	[Fact]
	public void ExitQuitsAfterTheSwitchAnimationAndEscapeToo()
	{
		Play.Menu();
		// Quit is requested only after the switch animation, so it is still false right after the
		// click and true within a second.
		Play.Click("texExit", 0, 0.3f);
		Assert.False(EngineHost.quitRequested);
		Play.Wait(1);
		Assert.True(EngineHost.quitRequested);
		Play.Menu();
		EngineHost.Hold("escape", 0.1f);
		Play.Wait(1);
		Assert.True(EngineHost.quitRequested);
	}

	[Fact]
	public void GoldEditionNavigatesTheMenuWithAxesAndFire_UpToExit()
	{
		Play.Menu(inApp: true);
		Play.Click("texShop");
		// Payment acceptance is a static switch that outlives the test, so it is turned off again
		// right after the purchase.
		OpenIAB.AcceptPaymentsForTest(true);
		Play.Click("2 €", 0);
		OpenIAB.AcceptPaymentsForTest(false);
		Assert.True(Play.Find<Variables>().goldEdition);
		// One step on the Vertical axis, then release, moves the focus once. Fire2 then activates
		// the focused item, and the test expects that to be Exit.
		EngineHost.SetAxis("Vertical", 1);
		Play.Wait(0.1f);
		EngineHost.SetAxis("Vertical", 0);
		Play.Wait(0.1f);
		EngineHost.Hold("Fire2", 0.1f);
		Play.Wait(1);
		Assert.True(EngineHost.quitRequested);
	}

	[Fact]
	public void TooltipOpensAndClosesItsPopup()
	{
		Play.Menu();
		GameObject go = new GameObject("tooltip");
		go.AddComponent<AudioSource>();
		Tooltip tooltip = go.AddComponent<Tooltip>();
		tooltip.displayTime = 2;
		// Entry 3 is filled before MenuInit(3) shows it. The popup is expected to show the "Red
		// Energy" title with this text and to close once displayTime of 2 s has passed.
		tooltip.tooltip[3] = new TextAsset("tip", "Red energy raises the radiation.");
		Play.Wait(0.1f);
		tooltip.MenuInit(3);
		Play.Wait(1);
		Assert.True(Play.Shows("Red Energy"));
		Assert.True(Play.Shows("Red energy raises the radiation."));
		Play.Wait(2);
		Assert.False(Play.Shows("Red Energy"));
	}

	[Theory]
	[InlineData(640, 360, 626)]
	[InlineData(800, 450, 775)]
	[InlineData(1920, 1080, 1797)]
	public void MenuScalesToTheScreen(int width, int height, int windowWidth)
	{
		Play.Launch(width: width, height: height);
		Play.Wait(7);
		// Window width per screen size, to whole pixels, after the 7 s launch: 626 at 640x360, 775
		// at 800x450 and 1797 at 1920x1080.
		Assert.Equal(windowWidth, EngineHost.Drawn.Single(d => d.kind == "Window").rect.width, 0);
	}
}
