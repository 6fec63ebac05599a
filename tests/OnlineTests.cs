using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	static void TypeInto(string fieldText, int index, string text)
	{
		Rect r = EngineHost.Drawn.Where(d => d.kind == "TextField").ElementAt(index).rect;
		EngineHost.Click(r.x + 2, r.y + 2);
		Play.Wait(0.1f);
		EngineHost.Type(text);
		Play.Wait(0.1f);
	}

	static void CreateAccount(string login, string password, string name)
	{
		Play.Click("texLogin");
		Play.Click("Create", 0);
		TypeInto("", 0, login);
		TypeInto("", 1, password);
		TypeInto("", 2, name);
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
			Assert.Equal("pilot", PlayerPrefs.GetString("PlayerLogin", ""));

			CreateAccount("pilot", "other", "Copy");
			Assert.True(Play.Shows("Account rejected, login and password is allready used."));

			Play.Click("texLogin");
			TypeInto("", 0, "pilot");
			TypeInto("", 1, "wrong");
			Play.Click("Login");
			Assert.True(Play.Shows("Login rejected, please check your login information."));

			Play.Menu(server.baseUrl);
			Play.Click("texLogin");
			TypeInto("", 0, "pilot");
			TypeInto("", 1, "secret");
			Play.Click("Login");
			Assert.True(Play.Shows("Login succeeded."));
		}
	}
}
