// Stand-in for the game server's database: players, tracks, scores and track images in memory, and the replies io.php builds from them.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

class Player { public string fbid, vorname, nachname, playerName, email, market; public int tandc, newsletter; }
class Track { public int id; public string name, fbid, creator, atti, kinect, gyro, acce, grav; }
class Best { public string fbid; public int trackID, timems, score; }
record Challenge(int trackID, string trackName, string challengerName, string fbid, int timems, int mytimems);

class Store {
	readonly Dictionary<string, Player> players = new();
	readonly List<Track> tracks = new();
	readonly List<Best> best = new();							// best time per player per track
	readonly List<(string fbid, int trackID)> races = new();	// every saved score
	public readonly Dictionary<int, byte[]> images = new();
	static readonly JsonSerializerOptions options = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

	// Holds the real server's demo track from the start: its loadTrack reply (src/Resources/demo/track152-json.txt).
	public Store(string demo) {
		JsonNode d = JsonNode.Parse(demo)["trackData"];
		tracks.Add(new Track { id = (int)d["trackID"], name = Str(d["name"]), fbid = Str(d["fbid"]), creator = Str(d["creatorName"]), atti = Str(d["atti"]),
			kinect = Str(d["kinect_raw"]), gyro = Str(d["gyro"]), acce = Str(d["acce"]), grav = Str(d["grav"]) });
	}

	public static string Str(JsonNode n) => n is JsonValue v ? v.ToString() : n?.ToJsonString() ?? "";

	public string Answer(JsonObject q, byte[] file) {
		string S(string key) => Str(q[key]);
		int I(string key, int fallback) => int.TryParse(S(key), out int n) ? n : fallback;
		int start = I("start", 0), count = I("count", int.MaxValue);
		Player p = players.GetValueOrDefault(S("fbid"));
		switch (S("cmd")) {
		case "savePlayerByToken":
		case "savePlayer":
			p = FromToken(S("accesstoken"), S("market"));
			return p == null ? "{}" : Json(new { player = PlayerJson(p) });
		case "saveTCandN":
			if (p == null)
				return "{}";
			if (S("market") != "")
				p.market = S("market");
			p.vorname = Pick(S("user_first_name"), S("fbfirstname"), p.vorname);
			p.nachname = Pick(S("user_last_name"), S("fblastname"), p.nachname);
			p.email = Pick(S("user_email"), S("fbemail"), p.email);
			p.tandc = I("tandc", p.tandc);
			p.newsletter = I("newsletter", p.newsletter);
			return Json(new { player = PlayerJson(p) });
		case "delTCandN":	// "1" means: delete that consent
			if (p == null)
				return "{}";
			if (S("tandc") == "1")
				p.tandc = 0;
			if (S("newsletter") == "1")
				p.newsletter = 0;
			return Json(new { player = PlayerJson(p) });
		case "saveTrack":	// ids 1, 2, ... past the demo track's id (the track held first)
			var t = new Track { id = tracks.Count < tracks[0].id ? tracks.Count : tracks.Count + 1, name = S("name"), fbid = S("fbid"), atti = S("attiSList"), kinect = S("kinectRawSList"), gyro = S("gyro"), acce = S("acce"), grav = S("grav") };
			tracks.Add(t);
			return t.id.ToString();
		case "loadTrack":
			t = tracks.FirstOrDefault(x => x.id == I("trackID", 0));
			if (t == null)
				return "{}";
			var times = Times(t.id);
			var mine = times.FirstOrDefault(b => b.fbid == S("fbid"));
			return Json(new { trackData = new {
				yourRank = mine == null ? (int?)null : Rank(times, mine), yourBestTime = mine?.timems, bestTime = times.FirstOrDefault()?.timems,
				trackID = t.id, t.name, creatorName = Name(t.fbid) ?? t.creator, numRaces = races.Count(r => r.trackID == t.id), t.fbid,
				bestScore = times.Select(b => b.score).DefaultIfEmpty().Max(), t.gyro, t.acce, t.grav, t.atti, kinect_raw = t.kinect } });
		case "loadTrackList":
			var list = tracks.OrderByDescending(x => races.Count(r => r.trackID == x.id)).ThenByDescending(tracks.IndexOf);	// newest first: the demo track 152 is the oldest
			return Json(new { trackList = list.Skip(start).Take(count).Select(x => new { trackID = x.id, x.name }) });
		case "loadTrackListByUser":
			list = tracks.Where(x => x.fbid == S("fbid")).OrderByDescending(tracks.IndexOf);
			return Json(new { trackList = list.Skip(start).Take(count).Select(x => new { trackID = x.id, x.name }) });
		case "saveScore":
			p ??= FromToken(S("accesstoken"), null);
			if (p == null)
				return "{}";
			int id = I("trackID", 0), ms = I("timems", 0);
			races.Add((p.fbid, id));
			var b = best.FirstOrDefault(x => x.fbid == p.fbid && x.trackID == id);
			if (b == null)
				best.Add(new Best { fbid = p.fbid, trackID = id, timems = ms, score = I("score", 0) });
			else if (ms < b.timems)
				(b.timems, b.score) = (ms, I("score", 0));
			times = Times(id);
			mine = times.First(x => x.fbid == p.fbid);
			return Json(new { player = PlayerJson(p), trackScoreForPlayer = new { yourRank = Rank(times, mine), yourBestTime = mine.timems, bestTime = times[0].timems, racesOnTrack = races.Count(r => r.trackID == id) } });
		case "loadScore":
			var ranked = players.Values.Where(x => S("type") == "international" || x.market == S("type")).Select(x => (x, total: Total(x))).OrderByDescending(x => x.total).ToList();
			return Json(ranked.Skip(start).Take(count).Select(r => new { r.x.playerName, r.x.fbid, rank = 1 + ranked.Count(o => o.total > r.total), score = r.total }));
		case "loadTrackScore":
			times = Times(I("track", 0));
			return Json(times.Skip(start).Take(count).Select(x => new { playerName = Name(x.fbid), x.fbid, rank = Rank(times, x), x.timems }));
		case "loadChallenges":
			var cs = p == null ? new List<Challenge>() : Challenges(p.fbid);
			return Json((S("type") == "open" ? cs.Where(c => c.mytimems == 0 || c.mytimems >= c.timems) : cs.Where(c => c.mytimems > 0)).Skip(start).Take(count));
		case "saveTrackImage":
			if (file != null)
				images[I("trackID", 0)] = file;
			return "OK";
		default:	// saveError and anything unknown: logged only
			return "OK";
		}
	}

	// The Facebook stand-in's token: standin;id;First;Last;email
	Player FromToken(string token, string market) {
		string[] f = token.Split(';');
		if (f.Length < 5 || f[0] != "standin")
			return null;
		if (!players.TryGetValue(f[1], out Player p))
			players[f[1]] = p = new Player { fbid = f[1], vorname = f[2], nachname = f[3], playerName = f[2] + " " + f[3], email = f[4] };
		if (!string.IsNullOrEmpty(market))
			p.market = market;
		return p;
	}

	static string Pick(params string[] values) => values.First(v => !string.IsNullOrEmpty(v));
	string Name(string fbid) => players.GetValueOrDefault(fbid ?? "")?.playerName;
	List<Best> Times(int trackID) => best.Where(b => b.trackID == trackID).OrderBy(b => b.timems).ToList();
	static int Rank(List<Best> times, Best b) => 1 + times.Count(o => o.timems < b.timems);
	static string Json(object o) => JsonSerializer.Serialize(o, options);

	// One row per track and other player with a time on it; mytimems is mine there, 0 if none.
	List<Challenge> Challenges(string me) =>
		best.Where(o => o.fbid != me).OrderByDescending(o => o.trackID).ThenBy(o => o.timems)
			.Select(o => new Challenge(o.trackID, tracks.FirstOrDefault(t => t.id == o.trackID)?.name, Name(o.fbid), o.fbid, o.timems,
				best.FirstOrDefault(b => b.fbid == me && b.trackID == o.trackID)?.timems ?? 0)).ToList();

	// tr/trp published tracks (1000 points for the first down to 100 for the tenth), rt/rtp races by others on my tracks (50 each),
	// dr races I drove, drp those on others' tracks (30 each), wc/wcp challenges won (100 each), as the game's help texts count them.
	int[] Counts(Player p) {
		var mine = tracks.Where(t => t.fbid == p.fbid).Select(t => t.id).ToList();
		int tr = mine.Count, rt = races.Count(r => r.fbid != p.fbid && mine.Contains(r.trackID)), dr = races.Count(r => r.fbid == p.fbid);
		int wc = Challenges(p.fbid).Count(c => c.mytimems > 0 && c.mytimems < c.timems);
		int trp = Enumerable.Range(1, Math.Min(tr, 10)).Sum(k => 1100 - 100 * k), drp = 30 * races.Count(r => r.fbid == p.fbid && !mine.Contains(r.trackID));
		return new[] { tr, rt, dr, wc, trp, 50 * rt, drp, 100 * wc };
	}

	int Total(Player p) => Counts(p).Skip(4).Sum();

	object PlayerJson(Player p) {
		int[] n = Counts(p);
		int total = Total(p);
		return new { p.vorname, p.nachname, p.playerName, p.fbid, p.market, p.email, p.tandc, p.newsletter, tr = n[0], rt = n[1], dr = n[2], wc = n[3], trp = n[4], rtp = n[5], drp = n[6], wcp = n[7],
			intrank = 1 + players.Values.Count(o => Total(o) > total), rank = 1 + players.Values.Count(o => o.market == p.market && Total(o) > total) };
	}
}
