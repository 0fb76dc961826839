// Stand-in for the Onyx backend the SDK posts to (services.example/{central,achievement,market,
// voucher} and platform.example/{market,quest}): login, tokens, profiles, leaderboards,
// achievements, currencies, the regular shop, inventory, quests and vouchers. It answers each JSON
// message from what it carries and what it keeps in memory. ErrorCode 0 is success; arrays are
// never null. A request whose SessionId no login opened is refused.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Servers
{
    public static class OnyxRoutes
    {
        const int BadRequest = 1, EmailTaken = 101, WrongLogin = 102, UnknownSession = 103, UnknownUser = 104,
            UnknownItem = 201, NotEnoughCurrency = 202, LimitReached = 203, UnknownVoucher = 301, VoucherUsed = 302;
        const int PageSize = 10;

        class User
        {
            public long Id;
            public string Email = "", Password = "", GoogleId = "", FbId = "";
            public Dictionary<string, long> Currencies = new Dictionary<string, long>();
            public Dictionary<string, int> Items = new Dictionary<string, int>(), Events = new Dictionary<string, int>(), Bought = new Dictionary<string, int>();
            public HashSet<string> Vouchers = new HashSet<string>();
        }

        class Pack
        {
            public string Id, Name, Desc, Item; public int Qty, QtyLimit; public long Gems, Bonus, Cost, Discount; public bool Limited;
        }

        // What the game sells, rewards and asks for. Pack ids are the ones the SDK gives the packs it
        // lists (dummy-N, by position).
        static readonly Dictionary<string, long> StartCurrency = new Dictionary<string, long> { { "1", 1000 }, { "2", 50 } };
        static readonly string[][] AchievementList = {
            new[] { "Sopir Pemula", "Antar 100 penumpang" },
            new[] { "Juragan Angkot", "Punya 10 angkot" },
            new[] { "Raja Jalanan", "Buka 5 kota" } };
        static readonly Pack[] Packs = {
            new Pack { Id = "dummy-0", Name = "Paket Hemat", Desc = "1 booster dan 5 permata", Item = "booster-2x", Qty = 1, Gems = 5, Bonus = 1, Cost = 300 },
            new Pack { Id = "dummy-1", Name = "Paket Juragan", Desc = "3 booster dan 20 permata", Item = "booster-2x", Qty = 3, Gems = 20, Bonus = 5, Cost = 900, Discount = 100, Limited = true, QtyLimit = 1 } };
        static readonly string[][] QuestList = {
            new[] { "q-1", "Antar 5 penumpang", "antar_penumpang", "5", "100 Koin" },
            new[] { "q-2", "Beli 2 angkot baru", "beli_angkot", "2", "5 Permata" } };
        static readonly string[] VoucherList = { "ANGKOT100", "JURAGAN" };

        public static void Register(StandInServer server)
        {
            var gate = new object();
            var users = new Dictionary<long, User>();
            var sessions = new Dictionary<string, User>();
            var scores = new Dictionary<string, Dictionary<long, long>>();
            long nextId = 1000;

            Func<User> newUser = () => { var u = new User { Id = ++nextId }; users[u.Id] = u; return u; };
            Func<User, string> session = u => { var sid = Guid.NewGuid().ToString("N"); sessions[sid] = u; return sid; };
            Func<User, object> open = u => new { ErrorCode = 0, SingleData = new { UserId = u.Id, u.Email, u.GoogleId, SessionId = session(u) } };
            Func<JObject, User> auth = m => { User u; sessions.TryGetValue(Str(m, "SessionId") ?? "", out u); return u; };
            Action<string, Func<JObject, object>> post = (path, answer) => server.Route(path, req =>
            {
                JObject m;
                try { m = JObject.Parse(req.Body); } catch (Exception) { return Response.Json(Fail(BadRequest)); }
                lock (gate) return Response.Json(answer(m));
            });
            Action<string, Func<JObject, User, object>> authed = (path, answer) => post(path, m =>
            {
                var u = auth(m);
                if (u == null) return Fail(UnknownSession);
                foreach (var c in StartCurrency) if (!u.Currencies.ContainsKey(c.Key)) u.Currencies[c.Key] = c.Value;
                return answer(m, u);
            });

            // Login
            post("/central/v1/api/login/Register", m =>
            {
                string email = Str(m, "Email") ?? "", password = Str(m, "Password") ?? "";
                if (!email.Contains("@") || password.Length == 0) return Fail(BadRequest);
                if (users.Values.Any(x => x.Email == email)) return Fail(EmailTaken);
                var u = newUser();
                u.Email = email; u.Password = password;
                return new { ErrorCode = 0 };
            });
            post("/central/v1/api/login/Login", m =>
            {
                var u = users.Values.FirstOrDefault(x => x.Email.Length > 0 && x.Email == Str(m, "Email"));
                return u == null || u.Password != Str(m, "Password") ? Fail(WrongLogin) : open(u);
            });
            post("/central/v1/api/login/GoogleLogin", m =>
            {
                var token = Str(m, "GoogleToken");
                if (string.IsNullOrEmpty(token)) return Fail(BadRequest);
                var u = users.Values.FirstOrDefault(x => x.GoogleId == token);
                if (u == null) { u = newUser(); u.GoogleId = token; }
                return open(u);
            });
            post("/central/v1/api/login/FbLogin", m =>
            {
                string fbId = Str(m, "FbId");
                if (string.IsNullOrEmpty(fbId) || string.IsNullOrEmpty(Str(m, "FbToken"))) return Fail(BadRequest);
                var u = users.Values.FirstOrDefault(x => x.FbId == fbId);
                if (u == null) { u = newUser(); u.FbId = fbId; }
                return new { ErrorCode = 0, UserId = u.Id, u.Email, u.FbId, SessionId = session(u), ExpiredDt = DateTime.Now.AddDays(30) };
            });
            post("/central/v1/api/login/GetToken", m =>
            {
                var u = auth(m);
                if (u == null) return Fail(UnknownSession);
                var data = new { EncryptedDeviceId = "", ExpiredDt = DateTime.Now.AddHours(1), GameId = Num(m, "GameId"), UserId = u.Id };
                return new { ErrorCode = 0, SingleData = new { Data = data, Signature = Sha(JObject.FromObject(data) + Str(m, "SessionId")) } };
            });
            post("/central/v1/api/login/CheckSession", m => Fail(auth(m) == null ? UnknownSession : 0));
            Func<User, object> profile = u => u == null ? Fail(UnknownUser)
                : new { ErrorCode = 0, FirstName = u.Email.Length > 0 ? u.Email.Split('@')[0] : "Pemain", LastName = "" };
            authed("/central/v1/api/login/GetUserProfile", (m, self) => { User u; users.TryGetValue(Num(m, "UserId"), out u); return profile(u); });
            authed("/central/v1/api/login/GetSelfProfile", (m, self) => profile(self));

            // Leaderboards: one weekly period, best score per player, ranked high to low.
            Func<DateTime> periodStart = () => DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
            Func<JObject, Dictionary<long, long>> board = m =>
            {
                var key = Num(m, "LeaderboardId") + "/" + periodStart().ToString("yyyyMMdd");
                if (!scores.ContainsKey(key)) scores[key] = new Dictionary<long, long>();
                return scores[key];
            };
            Func<JObject, List<KeyValuePair<long, long>>> ranked = m => board(m).OrderByDescending(p => p.Value).ThenBy(p => p.Key).ToList();
            Func<List<KeyValuePair<long, long>>, long, long> rankOf = (list, id) => list.FindIndex(p => p.Key == id) + 1;
            authed("/central/v1/api/leaderboard/GetData", (m, u) => new
            {
                ErrorCode = 0, LeaderboardName = "Papan Skor " + Num(m, "LeaderboardId"), IconUrl = "",
                PeriodId = periodStart().ToString("yyyyMMdd"), EndDate = periodStart().AddDays(7), NextStartDate = periodStart().AddDays(7)
            });
            authed("/central/v1/api/leaderboard/GetPage", (m, u) =>
            {
                long page = Num(m, "Page");
                if (page < 1) return Fail(BadRequest);
                var list = ranked(m);
                long rank = rankOf(list, u.Id);
                return new
                {
                    ErrorCode = 0, YourRank = rank, YourScore = rank > 0 ? list[(int)rank - 1].Value : 0, PeriodId = periodStart().ToString("yyyyMMdd"),
                    LeaderboardPageData = list.Skip((int)(page - 1) * PageSize).Take(PageSize).Select((p, i) => new { UserId = p.Key, No = (page - 1) * PageSize + i + 1, Score = p.Value }).ToList()
                };
            });
            authed("/central/v1/api/leaderboard/GetUserHighestScore", (m, u) => new { ErrorCode = 0 });
            authed("/central/v1/api/leaderboard/SubmitScore", (m, u) =>
            {
                var b = board(m);
                long best;
                b[u.Id] = Math.Max(b.TryGetValue(u.Id, out best) ? best : long.MinValue, Num(m, "Score"));
                return new { ErrorCode = 0, HighScore = b[u.Id], Rank = rankOf(ranked(m), u.Id), PeriodId = periodStart().ToString("yyyyMMdd") };
            });

            // Achievements: ids are 1-based positions in the list.
            authed("/achievement/v1/api/achievement/GetAchievement", (m, u) => new
            {
                ErrorCode = 0,
                MultiData = AchievementList.Select((a, i) => new { Name = a[0], Description = a[1], ImageUrl = "https://cdn.example/achievement/achievement-" + (i + 1) + ".png" }).ToList()
            });
            authed("/achievement/v1/api/achievement/SubmitProgress", (m, u) =>
            {
                int id = (int)Num(m, "AchievementId");
                if (id < 1 || id > AchievementList.Length) return Fail(UnknownItem);
                return Fail(Num(m, "Progress") < 0 ? BadRequest : 0);
            });

            // Market: every player starts with the currencies of StartCurrency.
            authed("/market/v1/api/currencyuser/RegisterNewUserCurrencyAsync", (m, u) => new { ErrorCode = 0 });
            authed("/market/v1/api/currencyuser/GetCurrencyValue", (m, u) =>
            {
                var alias = Str(m, "CurrencyAliasId") ?? "";
                return u.Currencies.ContainsKey(alias) ? (object)new { ErrorCode = 0, CurrencyId = alias, NewCurrencyValue = u.Currencies[alias] } : Fail(UnknownItem);
            });
            authed("/market/v1/api/currencyuser/SpenUserCurrencyValue", (m, u) =>
            {
                string alias = Str(m, "CurrencyAliasId") ?? "";
                long value = Num(m, "CurrencyValue");
                if (!u.Currencies.ContainsKey(alias)) return Fail(UnknownItem);
                if (value <= 0) return Fail(BadRequest);
                if (value > u.Currencies[alias]) return Fail(NotEnoughCurrency);
                u.Currencies[alias] -= value;
                return new { ErrorCode = 0, CurrencyId = alias, NewCurrencyValue = u.Currencies[alias] };
            });
            authed("/market/v1/api/RegularShop/GetRegularPack", (m, u) => new
            {
                ErrorCode = 0,
                ItemPacks = Packs.Select(p => new
                {
                    p.Name, p.Desc, ContainedItem = new[] { new { p.Qty } },
                    ContainedCurrency = new[] { new { Value = p.Gems, p.Bonus } },
                    CurrencyPaid = new[] { new { p.Cost, p.Discount } },
                    IsTimeLimited = p.Limited, StartTime = DateTime.Today, EndTime = DateTime.Today.AddDays(7), p.QtyLimit
                }).ToList()
            });
            authed("/market/v1/api/shop/BuyRegularPack", (m, u) =>
            {
                var p = Packs.FirstOrDefault(x => x.Id == Str(m, "ItemPackId"));
                int bought;
                if (p == null) return Fail(UnknownItem);
                u.Bought.TryGetValue(p.Id, out bought);
                if (p.QtyLimit > 0 && bought >= p.QtyLimit) return Fail(LimitReached);
                if (p.Cost - p.Discount > u.Currencies["1"]) return Fail(NotEnoughCurrency);
                int have;
                u.Currencies["1"] -= p.Cost - p.Discount;
                u.Currencies["2"] += p.Gems + p.Bonus;
                u.Items[p.Item] = (u.Items.TryGetValue(p.Item, out have) ? have : 0) + p.Qty;
                u.Bought[p.Id] = bought + 1;
                return new { ErrorCode = 0 };
            });
            authed("/market/v1/api/shop/GetUserInventory", (m, u) => new { ErrorCode = 0, UserInventories = u.Items.Select(i => new { ItemId = i.Key, Qty = i.Value }).ToList() });

            // Quests: a quest stays active until the player has sent its event often enough.
            authed("/quest/v1/api/event/GetNewQuest", (m, u) => new
            {
                ErrorCode = 0,
                ActiveQuests = QuestList.Where(q => { int n; u.Events.TryGetValue(q[2], out n); return n < int.Parse(q[3]); })
                    .Select(q => new { QuestId = q[0], Desc = q[1], IconUrl = "", RequiredEvents = new[] { new { EventId = q[2], EventCount = int.Parse(q[3]) } }, Reward = q[4], IsHidden = false, EndDate = periodStart().AddDays(7) }).ToList()
            });
            authed("/quest/v1/api/event/SendEvent", (m, u) =>
            {
                var batch = m.GetValue("EventBatch", StringComparison.OrdinalIgnoreCase) as JArray;
                if (batch == null || batch.Count == 0) return Fail(BadRequest);
                foreach (JObject e in batch)
                {
                    int n;
                    string id = Str(e, "EventId") ?? "";
                    u.Events[id] = (u.Events.TryGetValue(id, out n) ? n : 0) + (int)Math.Max(0, Num(e, "Count"));
                }
                return new { ErrorCode = 0 };
            });

            // Vouchers: each code once per player.
            authed("/voucher/v1/api/voucher/Claim", (m, u) =>
            {
                string code = (Str(m, "VoucherCode") ?? "").Trim().ToUpperInvariant();
                if (!VoucherList.Contains(code)) return Fail(UnknownVoucher);
                return Fail(u.Vouchers.Add(code) ? 0 : VoucherUsed);
            });
            authed("/voucher/v1/api/voucher/GetVoucherClaimHistory", (m, u) => new
            {
                ErrorCode = 0, MultiData = u.Vouchers.Select(v => new { VoucherCode = v }).ToList()
            });
        }

        static object Fail(int code) { return new { ErrorCode = code }; }

        static string Str(JObject m, string key)
        {
            var t = m.GetValue(key, StringComparison.OrdinalIgnoreCase);
            return t == null || t.Type == JTokenType.Null ? null : t.ToString();
        }

        static long Num(JObject m, string key)
        {
            long v;
            return long.TryParse(Str(m, key), out v) ? v : 0;
        }

        static string Sha(string text)
        {
            using (var sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
        }
    }
}
