// Stands in for the game's server: answers NetClient's POSTs on 127.0.0.1 (port from the first argument, else PETOGOTCHI_SERVER_PORT, else 8888), players kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Web;

class Player
{
	public string Name;
	public string DeviceId;
	/// <summary>The last save uploaded: a JSON array of entities.</summary>
	public string Save;
	/// <summary>The players who voted for this one; their count is this player's likes.</summary>
	public HashSet<string> Voters = new HashSet<string>();
	public HashSet<string> Claimed = new HashSet<string>();
}

static class GameServer
{
	const string SUCCESS = "{\"result\":\"SUCCESS\"}";
	const string ERROR = "{\"result\":\"ERROR\"}";

	static Dictionary<string, Player> players = new Dictionary<string, Player>();
	/// <summary>Facebook id to the name of the player it is linked to.</summary>
	static Dictionary<string, string> facebook = new Dictionary<string, string>();
	static Dictionary<string, JsonElement> codes;
	static Random random = new Random();

	static void Main(string[] args)
	{
		string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PETOGOTCHI_SERVER_PORT") ?? "8888";
		codes = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "codes.json")),
			new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip });
		HttpListener listener = new HttpListener();
		// Both bind 127.0.0.1; the second takes the Host NetClient's default URL sends.
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Prefixes.Add("http://localhost:" + port + "/");
		listener.Start();
		Console.WriteLine("GameServer listening on http://127.0.0.1:" + port);
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			Dictionary<string, string> form = ReadForm(context.Request);
			string answer = Answer(context.Request.Url.AbsolutePath, form);
			if (answer == null)
			{
				context.Response.StatusCode = 404;
				answer = ERROR;
			}
			Console.WriteLine(context.Request.Url.AbsolutePath + " " + string.Join(" ", form.Select(f => f.Key + "=" + (f.Key == "data" ? f.Value.Length + " chars" : f.Value)))
				+ " -> " + (answer.Length > 100 ? answer.Substring(0, 100) + "..." : answer));
			byte[] body = Encoding.UTF8.GetBytes(answer);
			context.Response.ContentType = "application/json";
			// A game that quits before reading its answer leaves a broken pipe: the server goes on.
			try
			{
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
			catch (HttpListenerException)
			{
			}
		}
	}

	/// <summary>The fields of a url-encoded or multipart form.</summary>
	static Dictionary<string, string> ReadForm(HttpListenerRequest request)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
		Match boundary = Regex.Match(request.ContentType ?? "", "boundary=\"?([^\";]+)");
		if (!boundary.Success)
		{
			var fields = HttpUtility.ParseQueryString(body);
			foreach (string key in fields.AllKeys)
				if (key != null)
					form[key] = fields[key];
			return form;
		}
		foreach (string part in body.Split("--" + boundary.Groups[1].Value))
		{
			int split = part.IndexOf("\r\n\r\n");
			Match name = Regex.Match(part, "[; ]name=\"?([^\";\r\n]+)");
			if (split >= 0 && name.Success && name.Index < split)
				form[name.Groups[1].Value] = part.Substring(split + 4).TrimEnd('\r', '\n');
		}
		return form;
	}

	static string Field(Dictionary<string, string> form, string key)
	{
		string value;
		return form.TryGetValue(key, out value) ? value : "";
	}

	static string Answer(string path, Dictionary<string, string> form)
	{
		string userId = Field(form, "userId").ToLower();
		Player player;
		players.TryGetValue(userId, out player);
		switch (path)
		{
		case "/register":
			if (form.ContainsKey("fbId"))
				return FacebookRegister(player, form["fbId"]);
			// A name registered from another device is taken.
			if (userId == "" || (player != null && player.DeviceId != Field(form, "deviceId")))
				return ERROR;
			if (player == null)
				players[userId] = new Player { Name = userId, DeviceId = Field(form, "deviceId") };
			return SUCCESS;
		case "/s":
			// The player's likes as a stat; NetClient loads it over its own.
			return player == null ? ERROR : "[{\"name\":\"Stats\",\"children\":[{\"name\":\"Attributes\",\"children\":[{\"name\":\"Likes\",\"components\":{\"IStat\":{\"Value\":"
				+ player.Voters.Count + "}}}]}]}]";
		case "/save":
			if (player == null || !form.ContainsKey("data"))
				return ERROR;
			player.Save = form["data"];
			return SUCCESS;
		case "/view":
			return player == null || player.Save == null ? ERROR : player.Save;
		case "/random":
			Player[] others = players.Values.Where(p => p.Name != userId && p.Save != null).ToArray();
			return others.Length == 0 ? ERROR : others[random.Next(others.Length)].Save;
		case "/top":
			return Ranks(players.Values);
		case "/likers":
			return Ranks(player == null ? new Player[0] : player.Voters.Select(name => players[name]));
		case "/vote":
			Player votee;
			if (player == null || !players.TryGetValue(Field(form, "votee").ToLower(), out votee))
				return ERROR;
			// A second vote for the same player counts once.
			votee.Voters.Add(userId);
			return SUCCESS;
		case "/claim":
			// Each code pays a player once.
			JsonElement rewards;
			string code = Field(form, "code");
			if (player == null || !codes.TryGetValue(code, out rewards) || !player.Claimed.Add(code))
				return ERROR;
			return rewards.GetRawText();
		}
		return null;
	}

	/// <summary>Links fbId to the player; when fbId is linked to another player who has a save, answers that save.</summary>
	static string FacebookRegister(Player player, string fbId)
	{
		string linked;
		if (facebook.TryGetValue(fbId, out linked) && linked != (player == null ? null : player.Name) && players[linked].Save != null)
			return players[linked].Save;
		if (player != null)
			facebook[fbId] = player.Name;
		return SUCCESS;
	}

	/// <summary>Rank rows {"rank","uid","votes"}, most liked first.</summary>
	static string Ranks(IEnumerable<Player> list)
	{
		return JsonSerializer.Serialize(list.OrderByDescending(p => p.Voters.Count).ThenBy(p => p.Name)
			.Select((p, i) => new { rank = i + 1, uid = p.Name, votes = p.Voters.Count }));
	}
}
