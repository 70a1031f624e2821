// Stand-in for the game's HTTP server: the state it keeps and one short handler a path, answering the JSON fields the game reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;

namespace GameServer
{
    public sealed partial class Server
    {
        sealed class User
        {
            public string Nick = "";
            public string HeroInfo = "";          // the PvP line-up as the client sent it (URL-escaped JSON text)
            public int Point = 1000;              // PvP points
            public readonly HashSet<string> ConnectDays = new HashSet<string>();
            public readonly List<Mail> Mail = new List<Mail>();
            public readonly Queue<Coupon> Restores = new Queue<Coupon>();
            public readonly Dictionary<string, DateTime> PetUntil = new Dictionary<string, DateTime>();
            public readonly Dictionary<string, string> EventData = new Dictionary<string, string>();
            public int Crystals, GemUsed, ChargePoint, ChargeNextTh = 1;
        }

        sealed class Mail { public int No; public string Title, Message, Item, Desc, Count; }
        sealed class Coupon { public string Number, Type, RewardType, Desc, Value; public bool Used; }
        sealed class Score { public string UserId; public int Floor, Time; }

        readonly Dictionary<string, User> mUsers = new Dictionary<string, User>();
        readonly Dictionary<string, Coupon> mCoupons = new Dictionary<string, Coupon>();
        readonly Dictionary<string, Score> mScores = new Dictionary<string, Score>();          // "<day>|<M|C>|<userId>"
        readonly Dictionary<string, string[]> mPvpRooms = new Dictionary<string, string[]>();  // pvpKey -> userId, target
        readonly List<string[]> mGameEvents = new List<string[]>();                            // key, end date
        readonly Random mRandom = new Random();
        string[] mHeroEvent;                                                                   // hero key, start, end
        int mNextMailNo = 1, mNextPvpKey = 1;

        // Cumulative purchase points at which each charge-reward tier (1..12) is reached.
        static readonly int[] ChargeTiers = { 40, 120, 305, 625, 1105, 1775, 2665, 3845, 5345, 7195, 9395, 11995 };

        DateTime Now { get { return DateTime.UtcNow + ClockOffset; } }
        static string Day(DateTime t) { return t.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
        int Week { get { return (int)((Now.Date - new DateTime(2016, 1, 4)).TotalDays / 7) + 1; } }   // weeks start on Monday

        User UserOf(string userId)
        {
            if (!mUsers.TryGetValue(userId, out User user)) mUsers[userId] = user = new User();
            return user;
        }

        static int Int(string s) { return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0; }
        static int Grade(int point) { return Math.Clamp(1 + (point - 1000) / 100, 1, 8); }
        static object Status(string status) { return new { status }; }

        object Handle(string path, Request r)
        {
            switch (path)
            {
                // ---- intro chain ----
                case "/check/checkVersion":
                    return DataVersionGate ? new { status = "-3", LAST_UPDATE = Day(Now) } : Status("1");
                case "/check/heroEvent":  // the hero set by SetHeroEvent, else a new SS hero every week
                    {
                        DateTime monday = new DateTime(2016, 1, 4).AddDays(7 * (Week - 1));
                        string[] e = mHeroEvent ?? new[] { "Hero_" + (59 + Week % 27), Day(monday), Day(monday.AddDays(6)) };
                        return new { status = "1", result = new { HERO_KEY = e[0], EVENT_START = e[1], EVENT_END = e[2] } };
                    }
                case "/check/gameEvent":
                    return new { status = mGameEvents.Count > 0 ? "1" : "0", result = mGameEvents.Select(e => new { EVENT_KEY = e[0], EVENT_END = e[1] }) };
                case "/user/nickGet":
                    {
                        string nick = mUsers.TryGetValue(r["userId"], out User u) ? u.Nick : "";
                        return nick == "" ? Status("-1") : new { status = "1", userNick = new { USER_NICK = nick } };
                    }
                case "/rank/rankInfo":   // a ranking season is one UTC day
                    return new { RANK_END = Day(Now), RANK_REWARD_APPLICATION_YN = "Y", NEXT_RANK_REMAINING_TIME = (int)(Now.Date.AddDays(1) - Now).TotalSeconds };
                case "/wanted/load":     // a new wanted hero and dragon every week
                    return new { status = "1", data = new { WANTED_NO = Week.ToString(), HERO_KEY = "Hero_" + (77 + Week % 5), DRAGON_NO = Week.ToString(), DRAGON_KEY = "RBWG"[Week % 4].ToString() } };
                case "/quest/week":      // seven of the thirteen week quests, drawn anew every week
                    {
                        Random draw = new Random(Week);
                        return new { status = "1", data = new { QUEST_NO = Week.ToString(), QUEST = Enumerable.Range(0, 13).OrderBy(i => draw.Next()).Take(7).Select(i => i.ToString()).ToArray() } };
                    }
                case "/check/gameVersion":
                    return ForcedUpdate || !Version.TryParse(r["version"], out Version sent) || sent < Version.Parse(MinGameVersion) ? new { status = "-2", message = "A new version is out. Please update the game." } : new { status = "1", message = "" };
                case "/util/time":
                    return new { DATE = Day(Now) };
                case "/pet/getPets":
                    {
                        User u = UserOf(r["userId"]);
                        return new { status = "1", pets = u.PetUntil.Where(p => p.Value > Now).Select(p => new { KEY = p.Key }) };
                    }

                // ---- users, time, login reward ----
                case "/util/timestamp":
                    return new { TIMESTAMP = new DateTimeOffset(Now).ToUnixTimeSeconds() };
                case "/check/connectReward":
                    {
                        User u = UserOf(r["userId"]);
                        u.ConnectDays.Add(Day(Now));
                        return new { data = new { CNT = u.ConnectDays.Count.ToString(), COMBACK_USER_AT = "N" } };
                    }
                case "/user/nickCheck":
                    return NickTaken(r["userNick"], null) ? new { status = "-1", message = "This nickname is already taken." }
                                                          : new { status = "1", message = "This nickname is available." };
                case "/user/nick":
                    if (r["userId"] == "" || r["userNick"] == "" || NickTaken(r["userNick"], r["userId"])) return Status("-1");
                    UserOf(r["userId"]).Nick = r["userNick"];
                    return Status("1");
                case "/mail/load":
                    return new { status = "1", result = UserOf(r["userId"]).Mail.Select(m => new { MAIL_UNIQ_NO = m.No.ToString(), TITLE = m.Title, MESSAGE = m.Message, ITEM = m.Item, DESC = m.Desc, COUNT = m.Count }) };

                // ---- ranking (dungeon floors: rankGb M or C) ----
                case "/rank/userResult":
                    {
                        string key = Day(Now) + "|" + r["rankGb"] + "|" + r["userId"];
                        Score s = new Score { UserId = r["userId"], Floor = Int(r["rankFloor"]), Time = Int(r["rankTime"]) };
                        if (!mScores.TryGetValue(key, out Score old) || Better(s, old)) mScores[key] = s;
                        return Status("1");
                    }
                case "/rank/checkRank":
                    {
                        List<Score> board = Board(Day(Now), r["rankGb"]);
                        int i = board.FindIndex(s => s.UserId == r["userId"]);
                        if (i < 0) return Status(mUsers.TryGetValue(r["userId"], out User u) && u.Nick != "" ? "2" : "-1");
                        return new { status = "1", RANK = (i + 1).ToString(), RANK_FLOOR = board[i].Floor.ToString(), RANK_TIME = board[i].Time.ToString(), PERSENTAGE = Percent(i, board.Count) };
                    }
                case "/rank/totalCheck":
                    return Board(Day(Now), r["rankGb"]).Take(5).Select((s, i) => new { RANK = (i + 1).ToString(), USER_NICK = NickOf(s.UserId), RANK_FLOOR = s.Floor.ToString(), RANK_TIME = s.Time.ToString() });
                case "/rank/pastRank":
                    {
                        string yesterday = Day(Now.AddDays(-1));
                        object m = PastRank(yesterday, "M", r["userId"]), c = PastRank(yesterday, "C", r["userId"]);
                        if (m == null && c == null) return Status("-1");
                        return new { status = "1", M = m ?? new { }, C = c ?? new { } };
                    }

                // ---- PvP ----
                case "/pvp/initHero":
                    if (r["userId"] == "" || r["heroInfo"] == "") return Status("-1");
                    UserOf(r["userId"]).HeroInfo = r["heroInfo"];
                    return Status("1");
                case "/pvp/getPvp":
                    return GetPvp(r["userId"]);
                case "/pvp/setPvpStart":
                    {
                        if (!mUsers.TryGetValue(r["targetUserId"], out User target) || target.HeroInfo == "" || r["targetUserId"] == r["userId"]) return Status("-2");
                        string pvpKey = (mNextPvpKey++).ToString();
                        mPvpRooms[pvpKey] = new[] { r["userId"], r["targetUserId"] };
                        return new { status = "1", result = new { pvpKey } };
                    }
                case "/pvp/setPvpResult":
                    {
                        User u = UserOf(r["userId"]);
                        int before = Grade(u.Point);
                        if (mPvpRooms.TryGetValue(r["pvpKey"], out string[] room) && room[0] == r["userId"])
                        {
                            mPvpRooms.Remove(r["pvpKey"]);   // a match counts once
                            int change = r["type"] == "W" ? 20 : r["type"] == "D" ? 0 : -20;   // L and P (forfeit) lose
                            u.Point = Math.Max(0, u.Point + change);
                        }
                        return new { status = "1", result = new { maxGradeInfo = new { rankInfo = new { GRADE_KEY = Grade(u.Point).ToString(), POINT = u.Point.ToString() }, type = Grade(u.Point) > before ? "2" : "1" } } };
                    }
                case "/pvp/getPvpRank":
                    {
                        List<KeyValuePair<string, User>> board = mUsers.Where(p => p.Value.HeroInfo != "").OrderByDescending(p => p.Value.Point).ThenBy(p => p.Key, StringComparer.Ordinal).ToList();
                        if (!r.Has("userId"))
                            return new { status = "1", result = board.Take(5).Select((p, i) => new { RANK = (i + 1).ToString(), USER_NICK = p.Value.Nick, POINT = p.Value.Point.ToString() }) };
                        int at = board.FindIndex(p => p.Key == r["userId"]);
                        if (at < 0) return new { status = "2", result = new object[0] };
                        return new { status = "1", result = new[] { new { POINT = board[at].Value.Point.ToString(), PERSENTAGE = Percent(at, board.Count), GRADE_KEY = Grade(board[at].Value.Point).ToString(), RANK = (at + 1).ToString() } } };
                    }

                // ---- events ----
                case "/event/target":
                    UserOf(r["userId"]).EventData[r["eventKey"]] = r["eventData"];
                    return Status("1");
                case "/event/gem":
                    UserOf(r["userId"]).GemUsed += Int(r["eventData"]);
                    return Status("1");
                case "/event/gemCrystalGet":   // type get (a quartz boss kill) or buy (for gems): one crystal each, up to 60
                    {
                        User u = UserOf(r["userId"]);
                        u.Crystals = Math.Min(60, u.Crystals + 1);
                        return new { status = "1", result = new { TOTAL = u.Crystals.ToString() } };
                    }
                case "/event/gemCrystalList":
                    return new { status = "1", result = new { TOTAL = UserOf(r["userId"]).Crystals.ToString() } };

                // ---- purchases: pets and the charge reward ----
                case "/pet/initPet":
                    {
                        User u = UserOf(r["userId"]);
                        DateTime from = u.PetUntil.TryGetValue(r["key"], out DateTime until) && until > Now ? until : Now;
                        u.PetUntil[r["key"]] = from.AddDays(Int(r["dayPlus"]));
                        return Status("1");
                    }
                case "/event_accumulate/setData":
                    UserOf(r["userId"]).ChargePoint += Int(r["data"]);
                    return Status("1");
                case "/event_accumulate/info":
                    {
                        User u = UserOf(r["userId"]);
                        int th = Math.Min(u.ChargeNextTh, ChargeTiers.Length);
                        int floor = th > 1 ? ChargeTiers[th - 2] : 0, size = ChargeTiers[th - 1] - floor;
                        int remaining = Math.Clamp(u.ChargePoint - floor, 0, size);
                        return new { status = "1", data = new { TOTAL_POINT = u.ChargePoint.ToString(), NEXT_TH = th.ToString(), REMAINING_POINT = remaining.ToString() } };
                    }
                case "/event_accumulate/getReword":
                    {
                        User u = UserOf(r["userId"]);
                        int th = Int(r["th"]);
                        if (th != u.ChargeNextTh || th > ChargeTiers.Length || u.ChargePoint < ChargeTiers[th - 1])
                            return new { status = "-1", message = "The reward cannot be received yet." };
                        u.ChargeNextTh++;
                        return new { status = "1", message = "The reward has been received." };
                    }

                // ---- coupons and restore ----
                case "/coupon/check":
                    {
                        if (!mCoupons.TryGetValue(r["couponNumber"], out Coupon c)) return Status("-2");
                        if (c.Used) return Status("-4");
                        return new { status = "1", result = new { COUPON_NO = c.Number, COUPON_TYPE = c.Type, REWARD_TYPE = c.RewardType, REWARD_DESC = c.Desc, REWARD_VALUE = c.Value } };
                    }
                case "/coupon/completed":
                    if (mCoupons.TryGetValue(r["coupon_number"], out Coupon used)) used.Used = true;
                    return Status("1");
                case "/project/salaryhero/CheckTargetMail.php":
                    {
                        if (!UserOf(r["target_user"]).Restores.TryDequeue(out Coupon c))
                            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><result><error>1</error><error_text>no restore target</error_text></result>";
                        return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><result><error>0</error><error_text></error_text>"
                            + Xml("coupon_number", c.Number) + Xml("coupon_type", c.Type) + Xml("reward_type", c.RewardType)
                            + Xml("reward_desc", c.Desc) + Xml("reward_value", c.Value) + "</result>";
                    }
            }
            return null;   // unknown path: 404, an empty text for the game
        }

        bool NickTaken(string nick, string exceptUserId)
        {
            return mUsers.Any(p => p.Value.Nick == nick && p.Key != exceptUserId);
        }

        string NickOf(string userId) { return mUsers.TryGetValue(userId, out User u) ? u.Nick : ""; }

        static bool Better(Score a, Score b) { return a.Floor > b.Floor || (a.Floor == b.Floor && a.Time < b.Time); }

        List<Score> Board(string day, string gb)
        {
            string prefix = day + "|" + gb + "|";
            return mScores.Where(p => p.Key.StartsWith(prefix, StringComparison.Ordinal)).Select(p => p.Value)
                .OrderByDescending(s => s.Floor).ThenBy(s => s.Time).ThenBy(s => s.UserId, StringComparer.Ordinal).ToList();
        }

        static double Percent(int index, int count) { return Math.Round(100.0 * (index + 1) / count, 2); }

        object PastRank(string day, string gb, string userId)
        {
            List<Score> board = Board(day, gb);
            int i = board.FindIndex(s => s.UserId == userId);
            return i < 0 ? null : new { RANK = (i + 1).ToString(), PERSENTAGE = Percent(i, board.Count) };
        }

        // The player's line-up, points and grade, and an opponent drawn from the other players with a line-up.
        object GetPvp(string userId)
        {
            if (userId == "") return Status("-1");
            User me = UserOf(userId);
            if (me.HeroInfo == "") return Status("-3");
            List<KeyValuePair<string, User>> others = mUsers.Where(p => p.Key != userId && p.Value.HeroInfo != "").OrderBy(p => p.Key, StringComparer.Ordinal).ToList();
            object targetUser = new { }, targetRank = new { };
            if (others.Count > 0)
            {
                KeyValuePair<string, User> t = others[mRandom.Next(others.Count)];
                targetUser = new { USER_ID = t.Key, USER_NICK = t.Value.Nick, POINT = t.Value.Point.ToString(), HERO_INFO = t.Value.HeroInfo };
                targetRank = new { GRADE_KEY = Grade(t.Value.Point).ToString() };
            }
            return new
            {
                status = "1",
                result = new
                {
                    USER_INFORM = new { HERO_INFO = me.HeroInfo, POINT = me.Point.ToString() },
                    USER_RANK = new[] { new { GRADE_KEY = Grade(me.Point).ToString() } },
                    TARGET_USER_INFORM = new { TARGET_USER = targetUser },
                    TARGET_USER_RANK = targetRank,
                },
            };
        }

        static string Xml(string name, string value) { return "<" + name + ">" + SecurityElement.Escape(value ?? "") + "</" + name + ">"; }
    }
}
