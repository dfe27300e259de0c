// Stand-in of the game's HTTP app server (the API that AppServer.BBNBase calls under BBCommon.URLBase), on loopback.
// A plain replacement, not the real server: users, balances, save data, ad-free dates, transfer codes, login days,
// the pre-registration ids already rewarded and the receipts a test accepted are kept in memory, and every answer is
// computed from the request. Its clock is UTC now, moved by the days in APPSERVER_CLOCK_DAYS (a setting of its own,
// read on each request, for tests). Every answer is
// HTTP 200 with a JSON object whose "result" carries the outcome (200, or a 9xx code), as the client reads it;
// each request and its result are written to the console.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace AppServerStandIn
{
	public partial class StandInAppServer
	{
		// result codes (AppServer.BBCommon.eErrCode, and 903/910 as the game's callers read them)
		private const int OK = 200;
		private const int AlreadyRegist = 901;
		private const int InvalidRegist = 902;
		private const int OtherDevice = 903;
		private const int Expired = 908;
		private const int Invalid = 909;
		private const int Short = 910;

		private const string DateFormat = "yyyy-MM-dd HH:mm:ss";
		// as MySetting.AdFreeTimeSpanSec, counted from now
		private const int AdFreeDays = 30;
		private const int TransferCodeDays = 7;
		// the login bonus, as the game's calendar shows it (UILoginBonusController): 50 gold a day, days 1 to 5
		private const int LoginBonusGold = 50;
		private const int LoginBonusDays = 5;
		private const string DayFormat = "yyyy-MM-dd";

		private class User
		{
			public string userId;
			public string uuid;
			public string token;
			public HashSet<string> replacedTokens = new HashSet<string>();
			public int gold;
			public int rubyPaid;
			public int rubyFree;
			public string savedata = "";
			public string adunlockDate = "0001-01-01 00:00:00";
			public string transferCode;
			public DateTime transferLimit;
			// the server's day of the last login (registration counts as one) and the login-bonus day counted on it
			public DateTime lastLoginDay;
			public int loginBonusDay;
		}

		private readonly object gate = new object();
		private readonly Dictionary<string, User> users = new Dictionary<string, User>();
		private readonly Dictionary<string, int> acceptedReceipts = new Dictionary<string, int>();
		private readonly HashSet<string> rewardedPreregistIds = new HashSet<string>();
		private readonly Dictionary<string, Func<JsonObject, User, JsonObject>> routes;
		// routes answered without the user-id and token headers
		private readonly HashSet<string> openRoutes = new HashSet<string>
		{
			"POST /api/user/regist.php", "POST /api/user/inheritance.php", "GET /api/store/storelist.php", "GET /api/common/infomation.php",
		};
		private int nextUserId = 100001;
		private HttpListener listener;

		public const string ClockSetting = "APPSERVER_CLOCK_DAYS";

		public string BaseUrl { get; private set; }

		public StandInAppServer()
		{
			routes = new Dictionary<string, Func<JsonObject, User, JsonObject>>
			{
				["POST /api/user/regist.php"] = Regist,
				["PATCH /api/user/login.php"] = Login,
				["GET /api/user/userget.php"] = UserGet,
				["PATCH /api/user/userpatch.php"] = UserSet,
				["POST /api/user/inheritanceget.php"] = InheritanceGenerate,
				["POST /api/user/inheritance.php"] = Inheritance,
				["POST /api/store/receiptcheck.php"] = ReceiptCheck,
				["GET /api/user/moneyget.php"] = (body, user) => Balances(user),
				["PATCH /api/user/moneypatch.php"] = MoneySet,
				["POST /api/user/moneygold.php"] = MoneyGold,
				["PATCH /api/user/adunlock.php"] = AdUnlock,
				["GET /api/user/adunlockget.php"] = (body, user) => new JsonObject { ["result"] = OK, ["adunlock_date"] = user.adunlockDate },
				["GET /api/store/storelist.php"] = StoreList,
				["GET /api/common/infomation.php"] = (body, user) => new JsonObject { ["result"] = OK, ["infomation"] = new JsonArray() },
			};
		}

		/// <summary>Listens on http://127.0.0.1:port; port 0 takes a free one.</summary>
		public void Start(int port = 0)
		{
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			BaseUrl = "http://127.0.0.1:" + port;
			listener = new HttpListener();
			listener.Prefixes.Add(BaseUrl + "/");
			listener.Start();
			HttpListener own = listener;
			Task.Run(() => Serve(own));
		}

		public void Stop()
		{
			listener?.Close();
			listener = null;
		}

		/// <summary>Test hook, in-process only: the next receipt check of exactly this receipt passes and credits
		/// the paid rubies to the caller. Any other receipt is refused.</summary>
		public void AcceptReceipt(string receipt, int rubyPaidNum)
		{
			lock (gate)
			{
				acceptedReceipts[receipt] = rubyPaidNum;
			}
		}

		private async Task Serve(HttpListener own)
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = await own.GetContextAsync();
				}
				catch (Exception) // closed by Stop
				{
					return;
				}
				try
				{
					Answer(context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
					context.Response.Abort();
				}
			}
		}

		private void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			HttpListenerResponse response = context.Response;
			string route = request.HttpMethod + " " + request.Url.AbsolutePath;
			if (!routes.TryGetValue(route, out Func<JsonObject, User, JsonObject> handler))
			{
				response.StatusCode = 404;
				response.Close();
				return;
			}

			string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
			JsonObject answer;
			lock (gate)
			{
				User user = null;
				int check = openRoutes.Contains(route) ? OK : Identify(request, out user);
				try
				{
					JsonObject body = string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text).AsObject();
					answer = check == OK ? handler(body, user) : Result(check);
				}
				catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
				{
					answer = Result(InvalidRegist);
				}
			}

			Console.WriteLine("App server stand-in: " + route + " -> " + answer["result"]);
			byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
			response.ContentType = "application/json; charset=utf-8";
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}

		// X-SPAPI-User-ID and X-SPAPI-Access-Token must name a user and its current token; a token replaced by a
		// transfer to another device answers 903.
		private int Identify(HttpListenerRequest request, out User user)
		{
			user = null;
			string token = request.Headers["X-SPAPI-Access-Token"];
			if (string.IsNullOrEmpty(token) || !users.TryGetValue(request.Headers["X-SPAPI-User-ID"] ?? "", out User found))
			{
				return Invalid;
			}
			if (token == found.token)
			{
				user = found;
				return OK;
			}
			return found.replacedTokens.Contains(token) ? OtherDevice : Invalid;
		}

		private JsonObject Regist(JsonObject body, User caller)
		{
			string uuid = Text(body, "uuid");
			if (string.IsNullOrEmpty(uuid))
			{
				return Result(InvalidRegist);
			}
			if (FindByUuid(uuid) != null)
			{
				return Result(AlreadyRegist);
			}
			var user = new User { userId = (nextUserId++).ToString(CultureInfo.InvariantCulture), uuid = uuid, token = NewToken() };
			user.lastLoginDay = Now().Date;
			users[user.userId] = user;
			return new JsonObject { ["result"] = OK, ["access_token"] = user.token, ["user_id"] = user.userId, ["preregist_bonus"] = PreregistBonus(body) };
		}

		// The first login of a new day (the server's) earns the login bonus: it counts the day, 1 to 5 and then from 1
		// again, and adds the gold to the balance that the answer carries. The period's dates are its first and fifth day.
		private JsonObject Login(JsonObject body, User user)
		{
			DateTime today = Now().Date;
			int bonus = 0;
			if (today > user.lastLoginDay)
			{
				user.loginBonusDay = user.loginBonusDay % LoginBonusDays + 1;
				user.lastLoginDay = today;
				bonus = LoginBonusGold;
				user.gold += bonus;
			}
			JsonObject answer = UserGet(body, user);
			DateTime first = today.AddDays(1 - Math.Max(user.loginBonusDay, 1));
			answer["preregist_bonus"] = PreregistBonus(body);
			answer["login_bonus_gold_num"] = bonus;
			answer["login_bonus_day_count"] = user.loginBonusDay;
			answer["login_bonus_base_date"] = user.loginBonusDay > 0 ? first.ToString(DayFormat, CultureInfo.InvariantCulture) : "";
			answer["login_bonus_end_date"] = user.loginBonusDay > 0 ? first.AddDays(LoginBonusDays - 1).ToString(DayFormat, CultureInfo.InvariantCulture) : "";
			return answer;
		}

		private static DateTime Now()
		{
			string days = Environment.GetEnvironmentVariable(ClockSetting);
			return DateTime.UtcNow.AddDays(string.IsNullOrEmpty(days) ? 0 : double.Parse(days, CultureInfo.InvariantCulture));
		}

		// The gift of a pre-registration id (the id itself), once for each id; empty for none or one already rewarded.
		private string PreregistBonus(JsonObject body)
		{
			string id = Text(body, "preregist_id");
			return !string.IsNullOrEmpty(id) && rewardedPreregistIds.Add(id) ? id : "";
		}

		private JsonObject UserGet(JsonObject body, User user)
		{
			JsonObject answer = Balances(user);
			answer["savedata"] = user.savedata;
			answer["adunlock_date"] = user.adunlockDate;
			return answer;
		}

		private JsonObject UserSet(JsonObject body, User user)
		{
			user.savedata = Text(body, "savedata") ?? "";
			return new JsonObject { ["result"] = OK, ["savedata"] = user.savedata };
		}

		// gold_num is a delta; rubies change only by the exchange, the ad unlock and an accepted receipt
		// (the game sends 0 for both ruby fields).
		private JsonObject MoneySet(JsonObject body, User user)
		{
			int gold = user.gold + Number(body, "gold_num");
			if (gold < 0)
			{
				return Result(Short);
			}
			user.gold = gold;
			return Balances(user);
		}

		private JsonObject MoneyGold(JsonObject body, User user)
		{
			if (!SpendRuby(user, Number(body, "ruby_num")))
			{
				return Result(Short);
			}
			user.gold += Number(body, "gold_num");
			return Balances(user);
		}

		private JsonObject AdUnlock(JsonObject body, User user)
		{
			if (!SpendRuby(user, Number(body, "use_ruby_num")))
			{
				return Result(Short);
			}
			user.adunlockDate = Now().AddDays(AdFreeDays).ToString(DateFormat, CultureInfo.InvariantCulture);
			return new JsonObject { ["result"] = OK, ["adunlock_date"] = user.adunlockDate, ["ruby_paid_num"] = user.rubyPaid, ["ruby_free_num"] = user.rubyFree };
		}

		private JsonObject InheritanceGenerate(JsonObject body, User user)
		{
			if (Text(body, "user_id") != user.userId)
			{
				return Result(Invalid);
			}
			user.savedata = Text(body, "savedata") ?? user.savedata;
			user.transferCode = Convert.ToHexString(RandomNumberGenerator.GetBytes(4));
			user.transferLimit = Now().AddDays(TransferCodeDays);
			return new JsonObject { ["result"] = OK, ["password"] = user.transferCode, ["limit_date"] = user.transferLimit.ToString(DateFormat, CultureInfo.InvariantCulture) };
		}

		// The account moves to the device of this uuid under a new token; the code is used up, and the old
		// device's token now answers 903.
		private JsonObject Inheritance(JsonObject body, User caller)
		{
			string uuid = Text(body, "uuid");
			if (!users.TryGetValue(Text(body, "user_id") ?? "", out User user) || user.transferCode == null
				|| user.transferCode != Text(body, "password") || string.IsNullOrEmpty(uuid))
			{
				return Result(InvalidRegist);
			}
			if (Now() > user.transferLimit)
			{
				return Result(Expired);
			}
			User holder = FindByUuid(uuid);
			if (holder != null && holder != user)
			{
				return Result(AlreadyRegist);
			}
			user.uuid = uuid;
			user.replacedTokens.Add(user.token);
			user.token = NewToken();
			user.transferCode = null;
			return new JsonObject { ["result"] = OK, ["user_id"] = user.userId, ["access_token"] = user.token, ["savedata"] = user.savedata };
		}

		// Refused unless a test accepted this exact receipt (AcceptReceipt); an accepted one is used once.
		private JsonObject ReceiptCheck(JsonObject body, User user)
		{
			string receipt = Text(body, "receipt");
			if (receipt == null || !acceptedReceipts.Remove(receipt, out int rubyPaidNum))
			{
				return Result(Invalid);
			}
			user.rubyPaid += rubyPaidNum;
			return Result(OK);
		}

		// the three ruby packs the shop sells
		private JsonObject StoreList(JsonObject body, User caller)
		{
			var list = new JsonArray();
			int[] rubies = { 1, 4, 9 };
			for (int i = 0; i < rubies.Length; i++)
			{
				list.Add(new JsonObject
				{
					["id"] = i + 1, ["store_id"] = "", ["store_item_id"] = "ruby.00" + rubies[i],
					["ruby_paid_num"] = rubies[i], ["ruby_free_num"] = 0, ["disable"] = 0,
				});
			}
			return new JsonObject { ["result"] = OK, ["store_list"] = list };
		}

		// paid rubies first, then free ones, as GlobalData.UseRuby
		private static bool SpendRuby(User user, int rubies)
		{
			if (rubies < 1 || rubies > user.rubyPaid + user.rubyFree)
			{
				return false;
			}
			int paid = Math.Min(user.rubyPaid, rubies);
			user.rubyPaid -= paid;
			user.rubyFree -= rubies - paid;
			return true;
		}

		private User FindByUuid(string uuid)
		{
			foreach (User user in users.Values)
			{
				if (user.uuid == uuid)
				{
					return user;
				}
			}
			return null;
		}

		private static JsonObject Balances(User user)
		{
			return new JsonObject { ["result"] = OK, ["gold_num"] = user.gold, ["ruby_paid_num"] = user.rubyPaid, ["ruby_free_num"] = user.rubyFree };
		}

		private static JsonObject Result(int result)
		{
			return new JsonObject { ["result"] = result };
		}

		private static string NewToken()
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
		}

		private static string Text(JsonObject body, string name)
		{
			return body[name]?.GetValue<string>();
		}

		private static int Number(JsonObject body, string name)
		{
			return body[name]?.GetValue<int>() ?? 0;
		}
	}
}
