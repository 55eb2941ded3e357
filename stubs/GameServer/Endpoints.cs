// Stand-in for the game's server: the api.php endpoints. Each request is a form with "json" (the
// request's fields) and "hash" (Hasher.HashWWW of the json); each answer is {"json": inner, "hash":
// Hasher.HashWWW(inner)} with inner = {"status", "message", "data"} and, on an error, "error_code".
using System;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;

public partial class GameServer
{
	private class Player
	{
		public string id, nick, fbID = "";
		// The install the account is logged in on; -1 when logged out
		public int install = -1;
		public int diamonds, goldCaps, platinumCaps, level = 1;
		public bool surveySent, surveyAwarded;
		public readonly Dictionary<string, Dictionary<string, object>> runs = new Dictionary<string, Dictionary<string, object>>();
		public readonly Dictionary<string, int> bought = new Dictionary<string, int>();
		public readonly Dictionary<string, int> pending = new Dictionary<string, int>();
		public readonly HashSet<string> usedCodes = new HashSet<string>();
		public readonly SortedSet<long> achievements = new SortedSet<long>();
	}

	private readonly Dictionary<string, Player> users = new Dictionary<string, Player>();
	// Every install id handed out → the account it was handed out for
	private readonly Dictionary<int, string> installs = new Dictionary<int, string>();

	// The scripts read failures two ways: ResponseParser takes status 0 for a failure, while Message,
	// the registration and the callers that want status 1 take 0 for a valid reply. So an error has
	// status 0 on the endpoints read through ResponseParser, and -1 on the others.
	private static readonly HashSet<string> parsedEndpoints = new HashSet<string> {
		"sendRuns", "shop", "getUserRank", "getPopup", "getBanners", "checkInstall", "setInstallationId", "fbUpdateAccessToken"
	};

	private sealed class Refusal : Exception
	{
		public readonly string code;
		public readonly Dictionary<string, object> data;

		public Refusal(string code, string message, Dictionary<string, object> data = null) : base(message)
		{
			this.code = code;
			this.data = data;
		}
	}

	// The signed answer of an endpoint, or null for an endpoint that is not there
	private string Call(string name, Dictionary<string, string> form)
	{
		var reply = new Dictionary<string, object> { { "status", 1 }, { "message", "" } };
		try {
			string json, hash;
			form.TryGetValue("json", out json);
			form.TryGetValue("hash", out hash);
			if(!Hasher.IsHashOf(json, hash)) {
				throw new Refusal("wrong_hash", "BŁĘDNY PODPIS ZAPYTANIA");
			}
			var request = Json.Deserialize(json) as Dictionary<string, object>;
			if(request == null) {
				throw new Refusal("bad_request", "BŁĘDNE ZAPYTANIE");
			}
			Dictionary<string, object> data = Endpoint(name, request, reply);
			if(data == null) {
				return null;
			}
			reply["data"] = data;
		} catch(Exception e) {
			Refusal refusal = e as Refusal ?? new Refusal("bad_request", "BŁĘDNE ZAPYTANIE");
			reply["status"] = parsedEndpoints.Contains(name) ? 0 : -1;
			reply["message"] = refusal.Message;
			reply["error_code"] = refusal.code;
			reply["data"] = refusal.data ?? new Dictionary<string, object>();
		}
		string inner = Json.Serialize(reply);
		return Json.Serialize(new Dictionary<string, object> { { "json", inner }, { "hash", Hasher.HashWWW(inner) } });
	}

	// The answer's data; the registration also sets "user_id" and "installation_id" beside it in reply
	private Dictionary<string, object> Endpoint(string name, Dictionary<string, object> request, Dictionary<string, object> reply)
	{
		var data = new Dictionary<string, object>();
		Dictionary<string, object> sent = request.ContainsKey("data") ? request["data"] as Dictionary<string, object> : null;
		Player player;
		switch(name) {
			case "registerUser": {
				// A Facebook login that has an account already finds it, anything else makes one
				string fbID = Text(request, "facebook_id");
				player = fbID == "" ? null : users.Values.FirstOrDefault(u => u.fbID == fbID);
				bool found = player != null;
				if(!found) {
					player = new Player { id = (users.Count + 1).ToString(), nick = Text(request, "nick"), fbID = fbID };
					player.nick = player.nick != "" ? player.nick : "Gracz " + player.id;
					users[player.id] = player;
				}
				return Join(player, found, reply);
			}
			case "fbAddAccount": {
				player = Find(request);
				string fbID = Text(sent, "facebook_id");
				Player owner = fbID == "" ? null : users.Values.FirstOrDefault(u => u.fbID == fbID && u != player);
				if(owner != null) {
					return Join(owner, true, reply);
				}
				player.fbID = fbID;
				return data;
			}
			case "setInstallationId": {
				player = Find(request);
				int install = Convert.ToInt32(sent["installation_id"]);
				string owner;
				if(!installs.TryGetValue(install, out owner) || owner != player.id) {
					throw new Refusal("wrong_install", "BŁĘDNY IDENTYFIKATOR INSTALACJI");
				}
				player.install = install;
				return data;
			}
			case "checkInstall":
				CheckInstall(Find(request), request);
				return data;
			case "logout":
				player = Find(request);
				if(player.install == Convert.ToInt32(request["installation_id"])) {
					player.install = -1;
				}
				return data;
			case "getUserData":
				return Account(Find(request));
			case "getUserDiamonds":
				data["diamonds_actual"] = Find(request).diamonds;
				return data;
			case "sendRuns":
				player = Find(request);
				CheckInstall(player, request);
				var ids = new List<object>();
				foreach(KeyValuePair<string, object> entry in sent) {
					string id = entry.Key.Substring("run_".Length);
					var run = (Dictionary<string, object>)entry.Value;
					// A run sent again (its answer was lost) counts once
					if(!player.runs.ContainsKey(id)) {
						player.runs[id] = run;
						player.diamonds += Number(run, "diamondsCollectedRun");
						player.goldCaps += Number(run, "goldCapsRun");
						player.platinumCaps += Number(run, "platinumCapsRun");
						player.level = Math.Max(player.level, Number(run, "level"));
						foreach(object achievement in run["achievements"] as List<object> ?? new List<object>()) {
							player.achievements.Add(Convert.ToInt64(achievement));
						}
					}
					ids.Add(id);
				}
				data["run_ids"] = ids;
				data["diamonds_actual"] = player.diamonds;
				return data;
			case "getUserRank":
				return Ranking(Find(request));
			case "getTotalDistance":
				data["totalDistance"] = users.Values.SelectMany(u => u.runs.Values).Sum(r => (long)Number(r, "distance")).ToString();
				return data;
			case "shop":
				// The whole state of what the player has (levels, outfits) as the device counts it
				player = Find(request);
				CheckInstall(player, request);
				foreach(KeyValuePair<string, object> item in (Dictionary<string, object>)sent["shop_items"]) {
					player.bought[item.Key] = Convert.ToInt32(item.Value);
				}
				return data;
			case "Buy": {
				player = Find(request);
				int[] item;
				string id = Text(request, "item_id");
				if(!shopItems.TryGetValue(id, out item)) {
					throw new Refusal("not_found", "NIE MA TAKIEGO PRZEDMIOTU");
				}
				if(player.diamonds < item[0]) {
					throw new Refusal("not_enough_diamonds", "NIE MASZ WYSTARCZAJĄCEJ ILOŚCI DIAMENTÓW");
				}
				player.diamonds -= item[0];
				player.pending[id] = player.pending.GetValueOrDefault(id) + item[1];
				// Counts as text: the game unlocks an outfit only for "1"
				data["shop_items_for_delivery"] = new Dictionary<string, object> { { id, item[1].ToString() } };
				data["diamonds_actual"] = player.diamonds;
				return data;
			}
			case "ReceiveBuy":
				// Only what was bought and not yet confirmed is delivered
				player = Find(request);
				foreach(KeyValuePair<string, object> item in (Dictionary<string, object>)request["items"]) {
					int count = Math.Min(Convert.ToInt32(item.Value), player.pending.GetValueOrDefault(item.Key));
					player.pending[item.Key] = player.pending.GetValueOrDefault(item.Key) - count;
					player.bought[item.Key] = int.Parse(item.Key) > 100 ? 1 : player.bought.GetValueOrDefault(item.Key) + count;
				}
				data["shop_items_bought"] = new Dictionary<string, int>(player.bought);
				return data;
			case "addCode": {
				player = Find(request);
				int diamonds;
				string code = Text(request, "code");
				if(!codes.TryGetValue(code, out diamonds)) {
					throw new Refusal("not_found", "NIE ZNALEZIONO POPRAWNEGO KODU");
				}
				if(!player.usedCodes.Add(code)) {
					throw new Refusal("code_used", "KOD ZOSTAŁ JUŻ WYKORZYSTANY");
				}
				player.diamonds += diamonds;
				data["diamonds_actual"] = player.diamonds;
				return data;
			}
			case "updateCaps": {
				// The caps spent, taken from those collected in runs
				player = Find(request);
				int gold = Number(request, "gold_caps"), platinum = Number(request, "platinum_caps");
				if(gold > player.goldCaps || platinum > player.platinumCaps) {
					throw new Refusal("not_enough_caps", "NIE MASZ WYSTARCZAJĄCEJ ILOŚCI KAPSLI");
				}
				player.goldCaps -= gold;
				player.platinumCaps -= platinum;
				data["gold_caps_current"] = player.goldCaps;
				data["platinum_caps_current"] = player.platinumCaps;
				return data;
			}
			case "recFormAward":
				player = Find(request);
				if(!player.surveySent) {
					throw new Refusal("form_not_sent", "ANKIETA NIE ZOSTAŁA WYSŁANA");
				}
				player.surveyAwarded = true;
				return data;
			case "getPopup": {
				Find(request);
				long location = Convert.ToInt64(sent["popup_location"]);
				Dictionary<string, object> popup = popups.LastOrDefault(p => Convert.ToInt64(p["popup_location"]) == location);
				return popup != null ? new Dictionary<string, object>(popup) : data;
			}
			case "getBanners":
				Find(request);
				for(int i = 0; i < banners.Count; i++) {
					data["bilboard_" + (i + 1)] = banners[i];
				}
				return data;
			case "getCompetition":
				if(competition != null) {
					data["id"] = competition["id"].ToString();
				}
				return data;
			case "getCompetitionAward":
				if(competition != null) {
					data["image"] = competition["image"];
				}
				return data;
			case "fbShare":
				Find(request);
				return data;
			case "fbUpdateAccessToken":
				// The game sends the token beside the account's join, so it may come first.
				Find(request);
				return data;
			case "getGameData":
				data["version"] = Version;
				data["enter_code_form_link"] = CodeFormLink;
				data["enter_code_form_text"] = CodeFormText;
				return data;
		}
		return null;
	}

	private Player Find(Dictionary<string, object> request)
	{
		Player player;
		if(!users.TryGetValue(Text(request, "user_id"), out player)) {
			throw new Refusal("user_not_found", "NIE ZNALEZIONO GRACZA");
		}
		return player;
	}

	// The install the request names must be the one the account is logged in on
	private static void CheckInstall(Player player, Dictionary<string, object> request)
	{
		if(player.install != Convert.ToInt32(request["installation_id"])) {
			throw new Refusal("wrong_install", "ZALOGOWANO NA INNYM URZĄDZENIU", new Dictionary<string, object> { { "install_id_correct", 0 } });
		}
	}

	// A new install of the account: it logs in at once unless the account is logged in elsewhere, in
	// which case the device asks the player and then moves it with setInstallationId. An account that a
	// Facebook login found is named with its data.
	private Dictionary<string, object> Join(Player player, bool found, Dictionary<string, object> reply)
	{
		int install = installs.Count + 1;
		installs[install] = player.id;
		var data = new Dictionary<string, object>();
		if(found) {
			data = Account(player);
			data["existing_id"] = player.id;
			data["is_logged"] = player.install != -1 ? 1 : 0;
		}
		if(player.install == -1) {
			player.install = install;
		}
		reply["user_id"] = player.id;
		reply["installation_id"] = install;
		return data;
	}

	// The boosts of a run (as Powerups.UsedPowerup counts them) that the shop delivers; the lives are
	// not among them, as the shop reports already give the device's count of lives left
	private static readonly Dictionary<Powerups.UsedPowerup, ShopItemID> boosts = new Dictionary<Powerups.UsedPowerup, ShopItemID> {
		{ Powerups.UsedPowerup.DoublePoints, ShopItemID.DoublePoints }, { Powerups.UsedPowerup.LevelBoost, ShopItemID.LevelBoost },
		{ Powerups.UsedPowerup.UltraMagnet, ShopItemID.UltraMagnet }, { Powerups.UsedPowerup.MorePowerups, ShopItemID.MorePowerups },
		{ Powerups.UsedPowerup.HeadStart, ShopItemID.MegaStart }
	};

	// What the device loads of the account
	private static Dictionary<string, object> Account(Player player)
	{
		var stats = new Dictionary<string, object>();
		IEnumerable<Dictionary<string, object>> runs = player.runs.Values;
		stats[((int)Stats.Stat.RecordDistance).ToString()] = runs.Select(r => (long)Number(r, "distance")).DefaultIfEmpty().Max();
		stats[((int)Stats.Stat.RecordRunTime).ToString()] = runs.Select(r => (long)Number(r, "time")).DefaultIfEmpty().Max();
		var totals = new Dictionary<Stats.Stat, string> {
			{ Stats.Stat.OverallDistance, "distance" }, { Stats.Stat.OverallPoints, "points" }, { Stats.Stat.OverallCoins, "coins" },
			{ Stats.Stat.OverallJumps, "jumps" }, { Stats.Stat.OverallSlides, "slides" }, { Stats.Stat.OverallRunTime, "time" },
			{ Stats.Stat.FingerDistanceTravelled, "finger_distance" }, { Stats.Stat.OverallMinigamesWon, "won_minigames" }
		};
		foreach(KeyValuePair<Stats.Stat, string> total in totals) {
			stats[((int)total.Key).ToString()] = runs.Sum(r => (long)Number(r, total.Value));
		}
		// The boosts the runs used, by shop item; one never used is left out
		var used = new Dictionary<string, int>();
		foreach(KeyValuePair<Powerups.UsedPowerup, ShopItemID> boost in boosts) {
			int count = runs.Sum(r => Number((Dictionary<string, object>)r["power_ups"], ((int)boost.Key).ToString()));
			if(count > 0) {
				used[((int)boost.Value).ToString()] = count;
			}
		}
		return new Dictionary<string, object> {
			{ "level", player.level }, { "diamonds_actual", player.diamonds },
			{ "gold_caps_current", player.goldCaps }, { "platinum_caps_current", player.platinumCaps },
			{ "shop_items_bought", new Dictionary<string, int>(player.bought) }, { "shop_items_used", used }, { "stats", stats },
			{ "achievement", player.achievements.ToDictionary(a => a.ToString(), a => (object)1) },
			// The survey's flags go as numeric text
			{ "recform_sent", player.surveySent ? "1" : "0" }, { "recform_awarded", player.surveyAwarded ? "1" : "0" }
		};
	}

	// The players by the points of their best run (for every rank type): the first ten, then the
	// asking player if lower (after an empty line), with the contest's notice.
	private Dictionary<string, object> Ranking(Player asking)
	{
		List<Player> ranked = users.Values.Where(u => u.runs.Count > 0).OrderByDescending(Best).ThenBy(u => int.Parse(u.id)).ToList();
		var rows = new List<object>();
		for(int i = 0; i < ranked.Count; i++) {
			if(i >= 10 && ranked[i] != asking) {
				continue;
			}
			if(i > 10) {
				((Dictionary<string, object>)rows[rows.Count - 1])["empty_line_after"] = 1;
			}
			rows.Add(new Dictionary<string, object> {
				{ "user_id", ranked[i].id }, { "user_name", ranked[i].nick }, { "points", Best(ranked[i]).ToString() },
				{ "position", i + 1 }, { "empty_line_after", 0 }, { "is_special_color", ranked[i] == asking ? 1 : 0 },
				{ "is_fb", ranked[i].fbID != "" ? 1 : 0 }
			});
		}
		var data = new Dictionary<string, object> { { "rank", rows }, { "rank_competition", competition != null ? 1 : 0 } };
		foreach(string key in new[] { "rank_title", "rank_message", "rank_url" }) {
			data[key] = competition != null ? competition[key] : "";
		}
		if(competition != null) {
			data["competition_id"] = competition["id"];
		}
		return data;
	}

	private static long Best(Player player)
	{
		return player.runs.Values.Max(r => (long)Number(r, "points"));
	}

	private static string Text(Dictionary<string, object> fields, string key)
	{
		object value;
		return fields != null && fields.TryGetValue(key, out value) && value != null ? value.ToString() : "";
	}

	private static int Number(Dictionary<string, object> fields, string key)
	{
		object value;
		return fields.TryGetValue(key, out value) ? Convert.ToInt32(value) : 0;
	}
}
