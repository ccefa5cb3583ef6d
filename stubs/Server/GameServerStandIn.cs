// Stand-in for the game's own server (the game.php behind ServerCommunication.URL_game): answers the
// form POSTs of ServerCommunication (cmd 1002-1013) with Base64 of gzipped JSON, the way
// ServerCommunication.WaitForRequest decodes them, from users, saves, scores, challenge counts and device
// tokens that clients sent before and that it keeps in memory for the run. A league day ends at each
// midnight UTC (or each GAME_SERVER_LEAGUE_SECONDS seconds since the epoch): each level's group is ranked,
// and each player in it gets its position at the next login or rewards request, with the scores reset.
// Start: `dotnet run --project stubs/Server [port]` (default 8787), or new GameServerStandIn().Start(port)
// from a test or the start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

public class GameServerStandIn
{
	class Player { public string Name = "", Token; public int Avatar; public Dictionary<int, Dictionary<int, int>> Challenges = new(); }
	class Save { public string Data; public int Version; public int UserID; }

	readonly Dictionary<int, Player> users = new();
	readonly Dictionary<string, Save> saves = new();                       // by Facebook id
	readonly Dictionary<int, Dictionary<int, double>> scores = new();      // level -> user -> best score
	readonly Dictionary<int, List<Dictionary<string, object>>> rewards = new();   // user -> positions of the ended league day
	readonly long leagueSeconds = long.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_LEAGUE_SECONDS"), out long s) && s > 0 ? s : 86400;
	long leagueDay;
	int nextID = 1;
	HttpListener listener;
	Thread thread;

	public string Url { get; private set; }

	public static void Main(string[] args)
	{
		GameServerStandIn server = new GameServerStandIn();
		server.Start(args.Length > 0 ? int.Parse(args[0]) : 8787);
		Console.WriteLine("Game server stand-in listening on " + server.Url + " (Ctrl+C stops it)");
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start(int port)
	{
		Url = "http://127.0.0.1:" + port + "/";
		listener = new HttpListener();
		listener.Prefixes.Add(Url);
		listener.Start();
		leagueDay = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / leagueSeconds;
		thread = new Thread(Serve) { IsBackground = true };
		thread.Start();
	}

	public string DeviceToken(int userID) => users.TryGetValue(userID, out Player p) ? p.Token : null;

	/// <summary>Ends the league day: each level's group is ranked by score (those with none get no position), and its scores start again.</summary>
	public void EndLeagueDay()
	{
		foreach (var (level, board) in scores)
		{
			int position = 0;
			foreach (var (user, _) in board.OrderByDescending(e => e.Value))
			{
				if (!rewards.TryGetValue(user, out var list))
					rewards[user] = list = new();
				if (board[user] > 0)
					list.Add(new Dictionary<string, object> { ["levelID"] = level, ["leagueID"] = 1, ["position"] = position++ });
			}
		}
		scores.Clear();
	}

	public void Stop()
	{
		listener.Close();
		thread.Join();
	}

	void Serve()
	{
		while (true)
		{
			HttpListenerContext ctx;
			try { ctx = listener.GetContext(); }
			catch (Exception) { return; }   // closed by Stop
			string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
			Dictionary<string, string> form = new();
			foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] kv = pair.Split('=', 2);
				form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
			}
			byte[] reply = Encoding.ASCII.GetBytes(Encode(Answer(form)));
			ctx.Response.ContentType = "text/plain";
			ctx.Response.OutputStream.Write(reply);
			ctx.Response.Close();
		}
	}

	Dictionary<string, object> Answer(Dictionary<string, string> f)
	{
		string Get(string key) => f.TryGetValue(key, out string v) ? v : "";
		int Int(string key) => int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : -1;

		if (DateTimeOffset.UtcNow.ToUnixTimeSeconds() / leagueSeconds != leagueDay)
		{
			EndLeagueDay();
			leagueDay = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / leagueSeconds;
		}
		int cmd = Int("cmd");
		int id = Int("userID");
		if (id < 1 && cmd == 1004)
			id = nextID;
		if (id < 1)
			return Reply(-1, 1, null);   // only login may come without a user id
		if (!users.TryGetValue(id, out Player p))
			users[id] = p = new Player();
		nextID = Math.Max(nextID, id + 1);

		Dictionary<string, object> data = new();
		switch (cmd)
		{
			case 1004: // login
				if (p.Name != "")
					data["n"] = p.Name;
				if (p.Challenges.Count > 0)
					data["cc"] = p.Challenges.Select(c => new Dictionary<string, object> { ["i"] = c.Key,
						["sl"] = c.Value.ToDictionary(s => (s.Key + 1).ToString(CultureInfo.InvariantCulture), s => (object)s.Value) }).ToList();
				data["bal"] = new Dictionary<string, object>();   // no balance update: the client keeps its own
				LeagueRewards(id, data);
				break;
			case 1005: // update user
				if (f.ContainsKey("un")) p.Name = Get("un");
				if (f.ContainsKey("ua")) p.Avatar = Int("ua");
				break;
			case 1006: // user rewards: the positions of the ended league day, once
				LeagueRewards(id, data);
				break;
			case 1007: // challenge count
				if (!p.Challenges.TryGetValue(Int("l"), out Dictionary<int, int> stages))
					p.Challenges[Int("l")] = stages = new();
				stages[Int("sl")] = stages.GetValueOrDefault(Int("sl")) + 1;
				break;
			case 1008: // save data: md=1 keeps the upload, md=0 asks for the kept copy
				string fb = Get("fbID");
				if (!saves.TryGetValue(fb, out Save s))
					saves[fb] = s = new Save { UserID = id };
				p = users[id = s.UserID];   // one account per Facebook id
				if (Int("aID") > 0) p.Avatar = Int("aID");
				if (Get("md") == "0" && s.Data != null)
				{
					data["sd"] = s.Data;
					data["sdv"] = s.Version;
				}
				else
				{
					s.Data = Get("usd");
					s.Version = Int("sdv");
				}
				break;
			case 1009: // device token: kept, though no push is sent
				p.Token = Get("token");
				Console.WriteLine("Game server stand-in: user " + id + " device token " + p.Token);
				break;
			case 1010: // Facebook user
				if (saves.TryGetValue(Get("fbID"), out Save kept) && kept.Data != null)
					data["sd"] = kept.Data;
				break;
			case 1013: // check connection
				break;
			case 1002: // league score: the best one is kept
				if (!scores.TryGetValue(Int("level"), out Dictionary<int, double> board))
					scores[Int("level")] = board = new();
				double score = double.TryParse(Get("score"), NumberStyles.Float, CultureInfo.InvariantCulture, out double sc) ? sc : 0;
				board[id] = Math.Max(board.GetValueOrDefault(id, score), score);
				break;
			case 1003: // league scores, one bronze group per level, best first
				data["l"] = Int("level");
				data["lg"] = 1;
				data["sc"] = scores.GetValueOrDefault(Int("level"), new()).OrderByDescending(e => e.Value).Select(e => new Dictionary<string, object> {
					["i"] = e.Key, ["s"] = e.Value, ["n"] = users[e.Key].Name, ["a"] = users[e.Key].Avatar }).ToList();
				break;
			case 1012: // receipt validation: a store's receipt cannot be checked here, so none passes
				data["res"] = "false";
				break;
			default:
				return Reply(id, 1, null);
		}
		return Reply(id, 0, data);
	}

	/// <summary>The player's positions in the ended league day ("r"), with the reset of its best scores ("rs"), sent once.</summary>
	void LeagueRewards(int id, Dictionary<string, object> data)
	{
		if (!rewards.Remove(id, out var list))
			return;
		data["r"] = list;
		data["rs"] = "1";
	}

	static Dictionary<string, object> Reply(int id, int errorCode, object data) => new()
	{
		["errorCode"] = errorCode, ["userID"] = id, ["stime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), ["data"] = data
	};

	static string Encode(object reply)
	{
		byte[] json = JsonSerializer.SerializeToUtf8Bytes(reply, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
		MemoryStream ms = new MemoryStream();
		using (GZipStream gz = new GZipStream(ms, CompressionLevel.Optimal))
			gz.Write(json);
		return Convert.ToBase64String(ms.ToArray());
	}
}
