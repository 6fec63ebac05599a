// Stand-in for the game's online server: plain HTTP on 127.0.0.1, one path per url field of the game,
// state in memory, replies in the tag format that MainMenu.XmlParser and Variables.XmlParser read.
// Orders stay unpaid (confirm answers status 0) unless a test's own call marks one paid; the payment
// page and ads are not served.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public class GameServer : IDisposable
{
	class Player { public int id; public string login, password, name; public int score, level, ship; }
	class Order { public string id; public int product; public bool paid, delivered; }

	public readonly string baseUrl;
	public float latestVersion = 2.2f;
	public int imageRate = 3;
	public int newPlayers;
	public readonly List<string> games = new List<string>();
	readonly List<Player> players = new List<Player>();
	readonly List<Order> orders = new List<Order>();
	readonly HttpListener listener = new HttpListener();
	readonly object gate = new object();

	public GameServer(int port)
	{
		baseUrl = "http://127.0.0.1:" + port;
		listener.Prefixes.Add(baseUrl + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	/// <summary>Only for tests: the payment of this order has arrived.</summary>
	public void MarkPaidForTest(string orderId)
	{
		lock (gate) orders.Single(o => o.id == orderId).paid = true;
	}

	public void Dispose() { listener.Close(); }

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			string body = new StreamReader(context.Request.InputStream).ReadToEnd();
			var form = body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('='))
				.ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : string.Empty);
			string reply;
			lock (gate) reply = Answer(context.Request.Url.AbsolutePath.Trim('/'), form);
			byte[] bytes = Encoding.UTF8.GetBytes(reply ?? string.Empty);
			context.Response.StatusCode = reply == null ? 404 : 200;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	static string Tags(string group, params object[] pairs)
	{
		var s = new StringBuilder("<" + group + ">");
		for (int i = 0; i < pairs.Length; i += 2) s.Append("<" + pairs[i] + ">" + Convert.ToString(pairs[i + 1], CultureInfo.InvariantCulture) + "</" + pairs[i] + ">");
		return s.Append("</" + group + ">").ToString();
	}

	static string Field(Dictionary<string, string> form, string name) { return form.TryGetValue(name, out string v) ? v : string.Empty; }
	static int Number(Dictionary<string, string> form, string name) { int.TryParse(Field(form, name), out int v); return v; }

	Player Known(Dictionary<string, string> form)
	{
		return players.FirstOrDefault(p => p.login == Field(form, "Login") && p.password == Field(form, "Password"));
	}

	int Rank(Player player)
	{
		return Ranking().IndexOf(player) + 1;
	}

	List<Player> Ranking() { return players.Where(p => p.score > 0).OrderByDescending(p => p.score).ToList(); }

	string Answer(string path, Dictionary<string, string> form)
	{
		Player player = Known(form);
		switch (path)
		{
			case "version":
				float.TryParse(Field(form, "Version"), NumberStyles.Float, CultureInfo.InvariantCulture, out float version);
				return Tags("VersionController", "update", version < latestVersion ? 1 : 0);
			case "login":
				return Tags("OnlineLogin", "id", player?.id ?? 0, "status", player != null ? 1 : 0);
			case "account":
				if (Field(form, "Login") == string.Empty || players.Any(p => p.login == Field(form, "Login")))
					return Tags("OnlineAccount", "id", 0, "status", 0);
				player = new Player { id = players.Count + 1, login = Field(form, "Login"), password = Field(form, "Password"), name = Field(form, "Name") };
				players.Add(player);
				return Tags("OnlineAccount", "id", player.id, "status", 1);
			case "game":
				games.Add(string.Join("&", form.Select(f => f.Key + "=" + f.Value)));
				if (player == null) return Tags("OnlineGame", "ranking", 0, "status", 0);
				if (Number(form, "Score") > player.score)
				{
					player.score = Number(form, "Score");
					player.level = Number(form, "GameLevel");
					player.ship = Number(form, "ShipType");
				}
				return Tags("OnlineGame", "ranking", Rank(player), "status", 1);
			case "highscores":
				List<Player> ranking = Ranking().Take(Math.Max(Number(form, "Anzahl"), 0)).ToList();
				var own = player ?? new Player { name = string.Empty };
				string rows = string.Concat(ranking.Select((p, i) => Tags((i + 1).ToString(), "name", p.name, "score", p.score, "level", p.level, "ship", p.ship)));
				return Tags("OnlineHighscores", "ranking", player != null ? Rank(player) : 0, "status", player != null ? 1 : 0, "anzahl", ranking.Count,
					"name", own.name, "score", own.score, "level", own.level, "ship", own.ship) + rows;
			case "newplayer":
				newPlayers++;
				return Tags("OnlineNewPlayer", "status", 1);
			case "imagernd":
				return Tags("OnlineImageRnd", "random", imageRate);
			case "image":
				return Tags("OnlineImage", "status", 1, "image", baseUrl + "/imagefile");
			case "imagefile":
				return "blank image";
			case "shopid":
				Order order = new Order { product = Number(form, "Product") };
				string basis = string.Join("|", form.Select(f => f.Key + "=" + f.Value)) + "|" + orders.Count;
				order.id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(basis))).Substring(0, 8);
				orders.Add(order);
				return Tags("OnlineShopId", "product", order.product, "status", 1, "orderId", order.id);
			case "shopconfirm":
				order = orders.FirstOrDefault(o => o.id == Field(form, "OrderId"));
				int status = order == null || !order.paid ? 0 : order.delivered ? 2 : 1;
				if (status == 1) order.delivered = true;
				return Tags("OnlineShopConfirm", "product", order?.product ?? 0, "status", status, "orderId", Field(form, "OrderId"));
		}
		return null;
	}
}
