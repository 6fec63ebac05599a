/*
 * Runs the menu against a local GameServer that each test starts and its using block disposes.
 * Covers the version notice, account creation, login, auto-login, flight reporting, the hall of
 * fame, images and web orders. Text fields are filled by clicking one in draw order and typing.
 * Results are read both from what the menu shows and from the server's records.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	static void TypeInto(int index, string text)
	{
		// The index counts TextFields in draw order. The click 2 px inside the field's corner
		// focuses it before typing.
		Rect r = EngineHost.Drawn.Where(d => d.kind == "TextField").ElementAt(index).rect;
		EngineHost.Click(r.x + 2, r.y + 2);
		Play.Wait(0.1f);
		EngineHost.Type(text);
		Play.Wait(0.1f);
	}

	static void Login(string login, string password)
	{
		Play.Click("texLogin");
		TypeInto(0, login);
		TypeInto(1, password);
		Play.Click("Login");
	}

	/// <summary>Shop, scrolled down to "Confirm", the order id typed in two halves, confirmed.</summary>
	static void ConfirmOrder(string orderId)
	{
		Play.Click("texShop");
		GuiRecord bar = EngineHost.Drawn.Single(d => d.kind == "ScrollBar");
		// A click near the bottom of the scrollbar brings Confirm into view. The id is then typed
		// as its first four characters in one field and the rest in the other.
		EngineHost.Click(bar.rect.x + 4, bar.rect.y + bar.rect.height - 2);
		Play.Wait(0.1f);
		Play.Click("Confirm");
		TypeInto(0, orderId.Substring(0, 4));
		TypeInto(1, orderId.Substring(4));
		Play.Click("Confirm");
	}

	static void CreateAccount(string login, string password, string name)
	{
		Play.Click("texLogin");
		// Create is clicked once to open the form and again to submit it.
		Play.Click("Create", 0);
		TypeInto(0, login);
		TypeInto(1, password);
		TypeInto(2, name);
		Play.Click("Create", 0);
	}

	[Fact]
	public void VersionCheckTellsOfANewVersion()
	{
		using (GameServer server = Server.Start())
		{
			Play.Menu(server.baseUrl);
			Assert.True(Play.Shows("Version: 2.1 - new version available!"));
		}
	}

	[Fact]
	public void AccountIsCreatedOnceAndLoginChecksThePassword()
	{
		using (GameServer server = Server.Start())
		{
			Play.Menu(server.baseUrl);
			CreateAccount("pilot", "secret", "Ace");
			Assert.True(Play.Shows("Account created and login succeeded."));
			// The login is stored after success. A second account with the same login is then
			// refused, a wrong password is rejected, and the right password is accepted from a
			// fresh menu.
			Assert.Equal("pilot", PlayerPrefs.GetString("PlayerLogin", ""));

			CreateAccount("pilot", "other", "Copy");
			Assert.True(Play.Shows("Account rejected, login and password is allready used."));

			Login("pilot", "wrong");
			Assert.True(Play.Shows("Login rejected, please check your login information."));

			Play.Menu(server.baseUrl);
			Login("pilot", "secret");
			Assert.True(Play.Shows("Login succeeded."));
		}
	}

	[Fact]
	public void AutoLoginAtStartLogsInWithTheStoredAccount()
	{
		using (GameServer server = Server.Start())
		{
			Play.Menu(server.baseUrl);
			CreateAccount("pilot", "secret", "Ace");
			string prefs = System.IO.Path.GetTempFileName();
			// The prefs file is set before the writes, so Play.Launch with the same file starts
			// with auto-login, login and password in place.
			EngineHost.prefsFile = prefs;
			PlayerPrefs.SetInt("PlayerAutoLogin", 1);
			PlayerPrefs.SetString("PlayerLogin", "pilot");
			PlayerPrefs.SetString("PlayerPassword", "secret");
			Play.Launch(server.baseUrl, prefs: prefs);
			Play.Wait(7);
			Assert.True(Play.Find<Variables>().playerLoggedIn);
			Assert.True(Play.Shows("texNetwork"));
		}
	}

	[Fact]
	public void FlightIsReportedAndListedInTheHallOfFame()
	{
		using (GameServer server = Server.Start())
		{
			Play.Menu(server.baseUrl);
			CreateAccount("pilot", "secret", "Ace");
			Flight.Start().AddScore(700);
			Flight.Escape();
			// The server should have recorded this game with Score=700 and Login=pilot, and
			// counted one new player. The hall of fame lists the display name Ace rather than the
			// login.
			Assert.Contains(server.games, g => g.Contains("Score=700") && g.Contains("Login=pilot"));
			Assert.Equal(1, server.newPlayers);

			Play.Click("texHeros");
			Assert.True(Play.Shows("Ace"));
			Assert.True(Play.Shows("700"));
		}
	}

	[Fact]
	public void OnlineGameOverImageIsShownWhenTheRatePicksIt()
	{
		using (GameServer server = Server.Start())
		{
			// A rate of 0 is expected to make the statistics screen show the server's /imagefile
			// image.
			server.imageRate = 0;
			Play.Menu(server.baseUrl);
			Play.Click("texStatistik");
			Assert.True(Play.Shows(server.baseUrl + "/imagefile"));
		}
	}

	[Fact]
	public void NetworkErrorIsShownWhenTheServerIsDown()
	{
		// Nothing answers at this address, so opening the hall of fame should show the network
		// error.
		Play.Menu("http://127.0.0.1:9");
		Play.Click("texHeros");
		Assert.True(Play.Shows("Network Error, please check your network connection."));
	}

	/// <summary>
	/// Joins every four-character alphanumeric label in draw order. An order shows its id as two
	/// such labels, hence the length of 8 checked below.
	/// </summary>
	static string OrderId() { return string.Concat(EngineHost.Drawn.Where(d => d.kind == "Label" && d.text.Length == 4 && d.text.All(char.IsLetterOrDigit)).Select(d => d.text)); }

	[Theory]
	[InlineData("2 €", 1, "Energy package small")]
	[InlineData("5 €", 1, "FX 2000")]
	[InlineData("2 €", 0, "Gold Edition")]
	public void WebOrderIsDeliveredOnceThePaymentArrived(string price, int index, string product)
	{
		using (GameServer server = Server.Start())
		{
			Play.Menu(server.baseUrl);
			Play.Click("texShop");
			Play.Click(price, index);
			string orderId = OrderId();
			Assert.Equal(8, orderId.Length);
			Play.Click("Pay");
			Assert.Contains(server.baseUrl + "/pay?OrderId=" + orderId, EngineHost.openedUrls);
			// Confirming fails before the server marks the order paid. After MarkPaidForTest, the
			// same id delivers the product: 20000 energy, ShipType 2, or the gold edition.
			Play.Click("Confirm");
			Assert.True(Play.Shows("The payment process for this order ID has not been finished!"));

			server.MarkPaidForTest(orderId);
			Play.Click("Confirm");
			Assert.True(Play.Shows("Your purchase has completed successfully."));
			Assert.True(Play.Shows(product));
			if (product == "Energy package small") Assert.Equal(20000, Play.Pref("EnergyStore"));
			if (product == "FX 2000") Assert.Equal(2, Play.Pref("ShipType"));
			if (product == "Gold Edition") Assert.True(Play.Find<Variables>().goldEdition);
		}
	}

	[Fact]
	public void ExistingOrderIdIsConfirmedOnAnotherLaunch()
	{
		using (GameServer server = Server.Start())
		{
			Play.Menu(server.baseUrl);
			Play.Click("texShop");
			Play.Click("5 €", 0);
			string orderId = OrderId();
			server.MarkPaidForTest(orderId);

			// A new menu session confirms the hand-typed id and delivers 100000 energy. A second
			// confirmation finds no payment left and changes nothing.
			Play.Menu(server.baseUrl);
			ConfirmOrder(orderId);
			Assert.True(Play.Shows("Your purchase has completed successfully."));
			Assert.Equal(100000, Play.Pref("EnergyStore"));

			ConfirmOrder(orderId);
			Assert.True(Play.Shows("There is no processed payment available for this order ID!"));
			Assert.Equal(100000, Play.Pref("EnergyStore"));
		}
	}
}
