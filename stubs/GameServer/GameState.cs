// Stand-in for the game's server: what the server knows (players, friends and their messages, saved user data,
// scores, orders), kept in memory, and the answer to each command, computed from what players sent.
// A request is the flat JSON object the game's ArchiveO writes ({"id": cmdId, ...the keys the Cmd sends});
// an answer is {"code": 3 (done) or 4 (refused), ...the keys the Cmd reads}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Garvibex.Server
{
    public class GameState
    {
        public const int Success = 3;
        public const int Refused = 4;

        private const int RankSize = 50;
        private const int RecommendSize = 10;
        private const int MaxFriends = 99;
        private const long FirstUdid = 10000001;

        // The user data parts a sync uploads, by the UserDataType name an uploaduserdata gives, and their keys.
        private static readonly string[] DataTypes = { "CharacterData", "CurrencyData", "InfoData", "LevelData", "NoticeBoxData", "PackageData" };

        private readonly Dictionary<string, Func<JsonObject, JsonObject>> m_Commands = new Dictionary<string, Func<JsonObject, JsonObject>>();
        private readonly Dictionary<string, Player> m_Players = new Dictionary<string, Player>();
        private readonly Dictionary<string, SavedData> m_Saves = new Dictionary<string, SavedData>();
        private readonly Dictionary<string, Dictionary<string, long>> m_LevelScores = new Dictionary<string, Dictionary<string, long>>();
        private readonly Dictionary<string, Dictionary<string, long>> m_WantedScores = new Dictionary<string, Dictionary<string, long>>();
        private readonly Dictionary<string, Dictionary<string, long>> m_WeekBattleScores = new Dictionary<string, Dictionary<string, long>>();
        private readonly Dictionary<string, Order> m_Orders = new Dictionary<string, Order>();
        private long m_NextUdid = FirstUdid;

        private class Player
        {
            public string Udid;
            public string Name = string.Empty;
            public int IconIndex;
            public int Progress;
            public int TotalStar;
            public int IsUseSocialHead;
            public string SocialHeadUrl = string.Empty;
            public string SocialUserId = string.Empty;
            public DateTime ActiveTime;
            public readonly List<string> Friends = new List<string>();
            public readonly List<JsonObject> Messages = new List<JsonObject>();
            // Messages received so far from each friend (shown as the friend's FriendAct).
            public readonly Dictionary<string, int> MessagesFrom = new Dictionary<string, int>();
            public readonly List<string> UsedCodes = new List<string>();
        }

        private class SavedData
        {
            public string DeviceId = string.Empty;
            public int Progress;
            public readonly Dictionary<string, string> Contents = new Dictionary<string, string>();
        }

        private class Order
        {
            public string ProductName = string.Empty;
            public bool Paid;
            public bool Used;
        }

        public GameState()
        {
            // Start flow
            m_Commands["fetchudid"] = FetchUdid;
            m_Commands["fetchservertime"] = FetchServerTime;
            m_Commands["fetchuserinfo"] = FetchUserInfo;
            m_Commands["trysyncuserdata"] = TrySyncUserData;
            m_Commands["fetchuserdata"] = FetchUserData;
            m_Commands["uploadalluserdata"] = UploadAllUserData;
            m_Commands["uploaduserdata"] = UploadUserData;
            m_Commands["fetchsocialprogress"] = FetchSocialProgress;
            m_Commands["welrozo_register"] = AcceptAndDrop;
            m_Commands["welrozo_login"] = AcceptAndDrop;
            m_Commands["welrozo_purchase"] = AcceptAndDrop;
            // Player and friends
            m_Commands["changename"] = ChangeName;
            m_Commands["changeportrait"] = ChangePortrait;
            m_Commands["addfriend"] = AddFriend;
            m_Commands["delfriend"] = DelFriend;
            m_Commands["fetchrecommendfriend"] = FetchRecommendFriend;
            m_Commands["fetchfriendinfo"] = FetchFriendInfo;
            m_Commands["sendfriendsmessage"] = SendFriendsMessage;
            m_Commands["delfriendsmessage"] = DelFriendsMessage;
            m_Commands["updatesocialdata"] = UpdateSocialData;
            m_Commands["fetchsocialfrienddata"] = FetchSocialFriendsData;
            // Scores and ranks
            m_Commands["updatescore"] = UpdateScore;
            m_Commands["updatelostscore"] = UpdateLostScore;
            m_Commands["fetchrank"] = FetchRank;
            m_Commands["fetchfriendsscore"] = FetchFriendsScore;
            m_Commands["updatewantedscore"] = UpdateWantedScore;
            m_Commands["fetchwantedrank"] = FetchWantedRank;
            m_Commands["fetchfriendswantedscore"] = FetchFriendsWantedScore;
            m_Commands["updateweekbattlescore"] = UpdateWeekBattleScore;
            m_Commands["fetchweekbattlerank"] = FetchWeekBattleRank;
            m_Commands["fetchfriendsweekbattlescore"] = FetchFriendsWeekBattleScore;
            // Notices, codes, logins
            m_Commands["fetchnotice"] = FetchNotice;
            m_Commands["fetchcouponcode"] = FetchCouponCode;
            m_Commands["deletecouponcode"] = RefuseAlways;
            m_Commands["checkcdkey"] = RefuseAlways;
            m_Commands["checklk"] = RefuseAlways;
            m_Commands["checkwxtoken"] = RefuseAlways;
            // Payments
            m_Commands["uploadiap"] = UploadIap;
            m_Commands["checkorderid"] = CheckOrderId;
            m_Commands["useorder"] = UseOrder;
            m_Commands["checkiapreceipt"] = CheckReceipt;
            m_Commands["checkgpreceipt"] = CheckReceipt;
            m_Commands["msdkcheckorder"] = MsdkCheckOrder;
            m_Commands["msdkuseorder"] = MsdkUseOrder;
            m_Commands["swiftpasspre"] = RefuseAlways;
        }

        // The answer to one command; an unknown id is refused.
        public JsonObject Handle(string cmdId, JsonObject request)
        {
            Func<JsonObject, JsonObject> command;
            if (!m_Commands.TryGetValue(cmdId, out command))
            {
                return Refuse();
            }
            return command(request);
        }

        public void SetOrderPaid(string orderId, string productName)
        {
            if (string.IsNullOrEmpty(orderId))
            {
                return;
            }
            Order order = GetOrAddOrder(orderId);
            order.Paid = true;
            if (!string.IsNullOrEmpty(productName))
            {
                order.ProductName = productName;
            }
        }

        #region Start flow

        // A new player: a new UDID, remembering the name, portrait and progress sent with it.
        private JsonObject FetchUdid(JsonObject request)
        {
            string udid = m_NextUdid.ToString(CultureInfo.InvariantCulture);
            m_NextUdid++;
            Player player = new Player();
            player.Udid = udid;
            player.Name = Text(request, "Name") ?? string.Empty;
            player.IconIndex = Int(request, "IconIndex");
            player.Progress = Int(request, "Progress");
            player.TotalStar = Int(request, "TotalStar");
            player.ActiveTime = DateTime.UtcNow;
            m_Players[udid] = player;
            JsonObject reply = Ok();
            reply["UDID"] = udid;
            return reply;
        }

        // Now, in Unix seconds (UTC) as text, which TimeManager.SetServerTime parses.
        private JsonObject FetchServerTime(JsonObject request)
        {
            JsonObject reply = Ok();
            reply["TimeStamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture);
            return reply;
        }

        // The player's name, portrait, friends and the messages friends sent; no bonus, no level reset.
        private JsonObject FetchUserInfo(JsonObject request)
        {
            Player player = Find(Text(request, "UDID"));
            if (player == null)
            {
                return Refuse();
            }
            player.ActiveTime = DateTime.UtcNow;
            JsonObject reply = Ok();
            reply["UDID"] = player.Udid;
            reply["Name"] = player.Name;
            reply["IconIndex"] = player.IconIndex;
            reply["Friends"] = FriendInfos(player);
            JsonArray messages = new JsonArray();
            foreach (JsonObject message in player.Messages)
            {
                messages.Add(message.DeepClone());
            }
            reply["FriendsMessage"] = messages;
            reply["Bonus"] = new JsonArray();
            reply["ResetLevel"] = 0;
            return reply;
        }

        // RespondCode (UserDataManager.HandleHttpCB): 1 = nothing saved for this SocialUserID; 2 = saved with the same
        // progress; 3 = saved from this same device with more progress than it now has (download it at once);
        // 0 = saved with another progress (the player chooses, shown ServerProgress/Coin/Cash).
        private JsonObject TrySyncUserData(JsonObject request)
        {
            string socialUserId = Text(request, "SocialUserID");
            if (string.IsNullOrEmpty(socialUserId))
            {
                return Refuse();
            }
            int progress = Int(request, "Progress");
            SavedData saved = FindSave(socialUserId);
            JsonObject reply = Ok();
            if (saved == null)
            {
                reply["RespondCode"] = 1;
                return reply;
            }
            if (saved.Progress == progress)
            {
                reply["RespondCode"] = 2;
            }
            else if (saved.DeviceId == (Text(request, "DeviceID") ?? string.Empty) && progress < saved.Progress)
            {
                reply["RespondCode"] = 3;
            }
            else
            {
                reply["RespondCode"] = 0;
            }
            AddSavedSummary(reply, saved);
            return reply;
        }

        // RespondCode: 2 = nothing saved for this SocialUserID; 1 (Force = 1) = the saved parts, each a string
        // ("" when never uploaded); 0 (Force = 0) = there is a save, the player chooses.
        private JsonObject FetchUserData(JsonObject request)
        {
            string socialUserId = Text(request, "SocialUserID");
            if (string.IsNullOrEmpty(socialUserId))
            {
                return Refuse();
            }
            SavedData saved = FindSave(socialUserId);
            JsonObject reply = Ok();
            reply["DeviceID"] = Text(request, "DeviceID");
            reply["Force"] = Int(request, "Force");
            if (saved == null)
            {
                reply["RespondCode"] = 2;
                return reply;
            }
            if (Int(request, "Force") == 1)
            {
                reply["RespondCode"] = 1;
                foreach (string type in DataTypes)
                {
                    string content;
                    saved.Contents.TryGetValue(type, out content);
                    reply[ContentKey(type)] = content ?? string.Empty;
                }
            }
            else
            {
                reply["RespondCode"] = 0;
            }
            AddSavedSummary(reply, saved);
            return reply;
        }

        // Keeps every part sent, the progress and the device for this SocialUserID.
        private JsonObject UploadAllUserData(JsonObject request)
        {
            string socialUserId = Text(request, "SocialUserID");
            if (string.IsNullOrEmpty(socialUserId))
            {
                return Refuse();
            }
            SavedData saved = GetOrAddSave(socialUserId);
            saved.DeviceId = Text(request, "DeviceID") ?? string.Empty;
            saved.Progress = Int(request, "Progress");
            foreach (string type in DataTypes)
            {
                saved.Contents[type] = Text(request, ContentKey(type)) ?? string.Empty;
            }
            JsonObject reply = Ok();
            reply["ShowResult"] = Int(request, "ShowResult");
            return reply;
        }

        // One part (DataType = a UserDataType name). Kept when forced, when nothing is saved yet, or when its progress
        // is not below the saved one: RespondCode 1; else RespondCode 0 and nothing changes. ServerProgress = saved.
        private JsonObject UploadUserData(JsonObject request)
        {
            string socialUserId = Text(request, "SocialUserID");
            string type = Text(request, "DataType");
            if (string.IsNullOrEmpty(socialUserId) || Array.IndexOf(DataTypes, type) < 0)
            {
                return Refuse();
            }
            int progress = Int(request, "Progress");
            SavedData saved = FindSave(socialUserId);
            JsonObject reply = Ok();
            if (saved != null && Int(request, "Force") != 1 && progress < saved.Progress)
            {
                reply["RespondCode"] = 0;
                reply["ServerProgress"] = saved.Progress;
                return reply;
            }
            saved = GetOrAddSave(socialUserId);
            saved.DeviceId = Text(request, "DeviceID") ?? saved.DeviceId;
            saved.Progress = progress;
            saved.Contents[type] = Text(request, "Content") ?? string.Empty;
            reply["RespondCode"] = 1;
            reply["ServerProgress"] = saved.Progress;
            return reply;
        }

        // The progress, coin and cash saved for this SocialUserID (0 when nothing is saved).
        private JsonObject FetchSocialProgress(JsonObject request)
        {
            string socialUserId = Text(request, "SocialUserID");
            if (string.IsNullOrEmpty(socialUserId))
            {
                return Refuse();
            }
            JsonObject reply = Ok();
            SavedData saved = FindSave(socialUserId);
            if (saved == null)
            {
                reply["ServerProgress"] = 0;
                reply["ServerCoin"] = 0;
                reply["ServerCash"] = 0;
            }
            else
            {
                AddSavedSummary(reply, saved);
            }
            return reply;
        }

        // Analytics: accepted and dropped.
        private JsonObject AcceptAndDrop(JsonObject request)
        {
            return Ok();
        }

        #endregion

        #region Player and friends

        private JsonObject ChangeName(JsonObject request)
        {
            string name = Text(request, "NewName");
            Player player = GetOrAddPlayer(Text(request, "UDID"));
            if (player == null || string.IsNullOrEmpty(name))
            {
                return Refuse();
            }
            player.Name = name;
            return Ok();
        }

        private JsonObject ChangePortrait(JsonObject request)
        {
            Player player = GetOrAddPlayer(Text(request, "UDID"));
            if (player == null)
            {
                return Refuse();
            }
            player.IconIndex = Int(request, "IconIndex");
            player.IsUseSocialHead = Int(request, "IsUseSocialHead");
            player.SocialHeadUrl = Text(request, "SocialHeadUrl") ?? string.Empty;
            return Ok();
        }

        // Makes both players friends and answers the friend's info; "UDID": "" when they already were friends.
        private JsonObject AddFriend(JsonObject request)
        {
            Player player = Find(Text(request, "UDID"));
            Player friend = Find(Text(request, "FriendUDID"));
            if (player == null || friend == null || player == friend)
            {
                return Refuse();
            }
            JsonObject reply = Ok();
            if (player.Friends.Contains(friend.Udid))
            {
                reply["UDID"] = string.Empty;
                return reply;
            }
            if (player.Friends.Count >= MaxFriends || friend.Friends.Count >= MaxFriends)
            {
                return Refuse();
            }
            MakeFriends(player, friend);
            reply["UDID"] = friend.Udid;
            reply["Name"] = friend.Name;
            reply["IconIndex"] = friend.IconIndex;
            reply["Progress"] = friend.Progress;
            reply["TotalStar"] = friend.TotalStar;
            reply["ActiveTime"] = ActiveDay(friend);
            return reply;
        }

        private JsonObject DelFriend(JsonObject request)
        {
            Player player = Find(Text(request, "UDID"));
            if (player == null)
            {
                return Refuse();
            }
            foreach (string udid in TextList(request, "FriendId"))
            {
                player.Friends.Remove(udid);
                Player friend = Find(udid);
                if (friend != null)
                {
                    friend.Friends.Remove(player.Udid);
                }
            }
            return Ok();
        }

        // Up to 10 other players who are not friends yet, those with the nearest progress first.
        private JsonObject FetchRecommendFriend(JsonObject request)
        {
            string udid = Text(request, "UDID");
            Player player = Find(udid);
            int progress = player == null ? 0 : player.Progress;
            IEnumerable<Player> others = m_Players.Values
                .Where(p => p.Udid != udid && (player == null || !player.Friends.Contains(p.Udid)))
                .OrderBy(p => Math.Abs(p.Progress - progress))
                .ThenBy(p => p.Udid, StringComparer.Ordinal)
                .Take(RecommendSize);
            JsonArray friends = new JsonArray();
            foreach (Player other in others)
            {
                friends.Add(FriendInfo(other, player));
            }
            JsonObject reply = Ok();
            reply["Friends"] = friends;
            return reply;
        }

        private JsonObject FetchFriendInfo(JsonObject request)
        {
            Player player = Find(Text(request, "UDID"));
            if (player == null)
            {
                return Refuse();
            }
            JsonObject reply = Ok();
            reply["UDID"] = player.Udid;
            reply["Name"] = player.Name;
            reply["IconIndex"] = player.IconIndex;
            reply["Progress"] = player.Progress;
            reply["TotalStar"] = player.TotalStar;
            reply["ActiveTime"] = ActiveDay(player);
            return reply;
        }

        // Leaves the message with each known player of SendFriends; they get it in their next fetchuserinfo.
        private JsonObject SendFriendsMessage(JsonObject request)
        {
            Player sender = GetOrAddPlayer(Text(request, "UDID"));
            string noticeType = Text(request, "NoticeType");
            if (sender == null || string.IsNullOrEmpty(noticeType))
            {
                return Refuse();
            }
            sender.Name = Text(request, "Name") ?? sender.Name;
            sender.IconIndex = Int(request, "IconIndex", sender.IconIndex);
            sender.Progress = Int(request, "Progress", sender.Progress);
            sender.ActiveTime = DateTime.UtcNow;
            foreach (string udid in TextList(request, "SendFriends"))
            {
                Player target = Find(udid);
                if (target == null || target == sender)
                {
                    continue;
                }
                JsonObject message = new JsonObject();
                message["FromUDID"] = sender.Udid;
                message["FromName"] = sender.Name;
                message["FromIconIndex"] = sender.IconIndex;
                message["FromProgress"] = sender.Progress;
                message["NoticeType"] = noticeType;
                message["NoticeArg"] = Int(request, "NoticeArg");
                target.Messages.Add(message);
                int count;
                target.MessagesFrom.TryGetValue(sender.Udid, out count);
                target.MessagesFrom[sender.Udid] = count + 1;
            }
            return Ok();
        }

        private JsonObject DelFriendsMessage(JsonObject request)
        {
            Player player = Find(Text(request, "UDID"));
            if (player == null)
            {
                return Refuse();
            }
            player.Messages.Clear();
            return Ok();
        }

        // Links a social account (SocialUserID, e.g. "Facebook_123") to the player.
        private JsonObject UpdateSocialData(JsonObject request)
        {
            Player player = Find(Text(request, "UDID"));
            string socialUserId = Text(request, "SocialUserID");
            if (player == null || string.IsNullOrEmpty(socialUserId))
            {
                return Refuse();
            }
            player.SocialUserId = socialUserId;
            return Ok();
        }

        // The players linked to the social ids sent become friends; answers all the player's friends.
        private JsonObject FetchSocialFriendsData(JsonObject request)
        {
            Player player = Find(Text(request, "UDID"));
            if (player == null)
            {
                return Refuse();
            }
            HashSet<string> socialIds = new HashSet<string>(TextList(request, "FriendsSocialID"), StringComparer.Ordinal);
            foreach (Player other in m_Players.Values.ToList())
            {
                if (other == player || string.IsNullOrEmpty(other.SocialUserId) || player.Friends.Contains(other.Udid))
                {
                    continue;
                }
                int underscore = other.SocialUserId.IndexOf('_');
                string bareId = underscore >= 0 ? other.SocialUserId.Substring(underscore + 1) : other.SocialUserId;
                if ((socialIds.Contains(other.SocialUserId) || socialIds.Contains(bareId))
                    && player.Friends.Count < MaxFriends && other.Friends.Count < MaxFriends)
                {
                    MakeFriends(player, other);
                }
            }
            JsonObject reply = Ok();
            reply["FriendsData"] = FriendInfos(player);
            return reply;
        }

        #endregion

        #region Scores and ranks

        // Keeps the player's best score of the level, and the progress and stars sent with it.
        private JsonObject UpdateScore(JsonObject request)
        {
            Player player = GetOrAddPlayer(Text(request, "UDID"));
            string levelId = Text(request, "LevelId");
            long score;
            if (player == null || string.IsNullOrEmpty(levelId) || !TryScore(Text(request, "Score"), out score))
            {
                return Refuse();
            }
            UpdateProgress(player, request);
            KeepBest(m_LevelScores, levelId, player.Udid, score);
            return Ok();
        }

        // Several levels at once (LevelId[i] with Score[i]).
        private JsonObject UpdateLostScore(JsonObject request)
        {
            Player player = GetOrAddPlayer(Text(request, "UDID"));
            List<string> levels = TextList(request, "LevelId");
            List<string> texts = TextList(request, "Score");
            if (player == null || levels.Count != texts.Count)
            {
                return Refuse();
            }
            List<long> scores = new List<long>();
            foreach (string text in texts)
            {
                long score;
                if (!TryScore(text, out score))
                {
                    return Refuse();
                }
                scores.Add(score);
            }
            UpdateProgress(player, request);
            for (int i = 0; i < levels.Count; i++)
            {
                KeepBest(m_LevelScores, levels[i], player.Udid, scores[i]);
            }
            return Ok();
        }

        // The 50 best scores of the level, best first.
        private JsonObject FetchRank(JsonObject request)
        {
            string levelId = Text(request, "LevelId");
            if (string.IsNullOrEmpty(levelId))
            {
                return Refuse();
            }
            JsonObject reply = Ok();
            reply["LevelId"] = levelId;
            reply["Scores"] = Rank(m_LevelScores, levelId);
            return reply;
        }

        // The scores of the level of the players listed in Friends who have one, best first.
        private JsonObject FetchFriendsScore(JsonObject request)
        {
            string levelId = Text(request, "LevelId");
            if (string.IsNullOrEmpty(levelId))
            {
                return Refuse();
            }
            JsonObject reply = Ok();
            reply["LevelId"] = levelId;
            reply["Scores"] = FriendScores(m_LevelScores, levelId, TextList(request, "Friends"));
            return reply;
        }

        private JsonObject UpdateWantedScore(JsonObject request)
        {
            Player player = GetOrAddPlayer(Text(request, "UDID"));
            long score;
            if (player == null || !TryScore(Text(request, "Score"), out score))
            {
                return Refuse();
            }
            KeepBest(m_WantedScores, Int(request, "Index").ToString(CultureInfo.InvariantCulture), player.Udid, score);
            return Ok();
        }

        private JsonObject FetchWantedRank(JsonObject request)
        {
            int index = Int(request, "Index");
            JsonObject reply = Ok();
            reply["Scores"] = Rank(m_WantedScores, index.ToString(CultureInfo.InvariantCulture));
            reply["Index"] = index;
            return reply;
        }

        private JsonObject FetchFriendsWantedScore(JsonObject request)
        {
            int index = Int(request, "Index");
            JsonObject reply = Ok();
            reply["Scores"] = FriendScores(m_WantedScores, index.ToString(CultureInfo.InvariantCulture), TextList(request, "Friends"));
            reply["Index"] = index;
            return reply;
        }

        private JsonObject UpdateWeekBattleScore(JsonObject request)
        {
            Player player = GetOrAddPlayer(Text(request, "UDID"));
            string weekId = Text(request, "WBID");
            long score;
            if (player == null || string.IsNullOrEmpty(weekId) || !TryScore(Text(request, "Score"), out score))
            {
                return Refuse();
            }
            KeepBest(m_WeekBattleScores, weekId, player.Udid, score);
            return Ok();
        }

        private JsonObject FetchWeekBattleRank(JsonObject request)
        {
            string weekId = Text(request, "WBID");
            if (string.IsNullOrEmpty(weekId))
            {
                return Refuse();
            }
            JsonObject reply = Ok();
            reply["WBID"] = weekId;
            reply["Scores"] = Rank(m_WeekBattleScores, weekId);
            return reply;
        }

        private JsonObject FetchFriendsWeekBattleScore(JsonObject request)
        {
            string weekId = Text(request, "WBID");
            if (string.IsNullOrEmpty(weekId))
            {
                return Refuse();
            }
            JsonObject reply = Ok();
            reply["WBID"] = weekId;
            reply["Scores"] = FriendScores(m_WeekBattleScores, weekId, TextList(request, "Friends"));
            return reply;
        }

        #endregion

        #region Notices, codes, logins

        // There are no notices.
        private JsonObject FetchNotice(JsonObject request)
        {
            JsonObject reply = Ok();
            reply["Data"] = new JsonArray();
            return reply;
        }

        // A gift code of the game's CodeReward table (Id,Code,Reward; the row's Id is its group): IsValid 1 with its
        // reward the first time this player sends it, 2 after that; 0 for a code not in the table (no private code
        // was ever handed out here).
        private JsonObject FetchCouponCode(JsonObject request)
        {
            Player player = Find(Text(request, "UDID"));
            string code = Text(request, "CouponId") ?? string.Empty;
            if (player == null)
            {
                return Refuse();
            }
            JsonObject reply = Ok();
            reply["CouponId"] = code;
            reply["IsValid"] = 0;
            foreach (string row in new BuildinCodeRewardData().CodeRewardData.Split('^').Skip(1))
            {
                string[] columns = row.Split(',');
                if (columns[1].ToUpperInvariant() != code)
                {
                    continue;
                }
                reply["IsValid"] = player.UsedCodes.Contains(code) ? 2 : 1;
                reply["Type"] = "public";
                reply["GroupId"] = int.Parse(columns[0], CultureInfo.InvariantCulture);
                reply["Name"] = columns[1];
                JsonArray reward = new JsonArray();
                foreach (string item in columns[2].Split('|'))
                {
                    string[] parts = item.Split('"');
                    reward.Add(new JsonObject { ["ItemId"] = int.Parse(parts[0], CultureInfo.InvariantCulture), ["Count"] = int.Parse(parts[1], CultureInfo.InvariantCulture) });
                }
                reply["Reward"] = reward;
                player.UsedCodes.Add(code);
            }
            return reply;
        }

        // Private coupon codes, CDKEYs, login tokens and prepay tokens: nothing here can grant or verify them.
        private JsonObject RefuseAlways(JsonObject request)
        {
            return Refuse();
        }

        #endregion

        #region Payments

        // Remembers which product an order is for; the client's own IsVerified does not make it paid.
        private JsonObject UploadIap(JsonObject request)
        {
            string orderId = Text(request, "OrderId");
            if (string.IsNullOrEmpty(orderId))
            {
                return Refuse();
            }
            string product = Text(request, "ProductId");
            if (!string.IsNullOrEmpty(product))
            {
                GetOrAddOrder(orderId).ProductName = product;
            }
            return Ok();
        }

        // Paid and unused: RespondCode 1 with its ProductName; paid and used: RespondCode 2; otherwise refused.
        private JsonObject CheckOrderId(JsonObject request)
        {
            string orderId = Text(request, "OrderId") ?? string.Empty;
            Order order = FindOrder(orderId);
            if (order == null || !order.Paid)
            {
                return Refuse();
            }
            JsonObject reply = Ok();
            reply["OrderId"] = orderId;
            reply["RespondCode"] = order.Used ? 2 : 1;
            reply["ProductName"] = order.ProductName;
            return reply;
        }

        private JsonObject UseOrder(JsonObject request)
        {
            Order order = FindOrder(Text(request, "OrderId"));
            if (order == null || !order.Paid)
            {
                return Refuse();
            }
            order.Used = true;
            return Ok();
        }

        // A receipt (its ReceiptData / purchase token) set paid: Result 1 the first time, then 0 (already used).
        private JsonObject CheckReceipt(JsonObject request)
        {
            string receipt = Text(request, "ReceiptData");
            Order order = FindOrder(receipt);
            if (order == null || !order.Paid)
            {
                return Refuse();
            }
            JsonObject reply = Ok();
            reply["ItemId"] = Text(request, "ItemId");
            reply["ReceiptData"] = receipt;
            reply["Result"] = order.Used ? 0 : 1;
            order.Used = true;
            return reply;
        }

        // The paid orders not used yet (OrderId[i] bought ProductName[i]); refused when there are none.
        private JsonObject MsdkCheckOrder(JsonObject request)
        {
            JsonArray orderIds = new JsonArray();
            JsonArray products = new JsonArray();
            foreach (KeyValuePair<string, Order> pair in m_Orders.OrderBy(p => p.Key, StringComparer.Ordinal))
            {
                if (pair.Value.Paid && !pair.Value.Used)
                {
                    orderIds.Add(pair.Key);
                    products.Add(pair.Value.ProductName);
                }
            }
            if (orderIds.Count == 0)
            {
                return Refuse();
            }
            JsonObject reply = Ok();
            reply["OrderId"] = orderIds;
            reply["ProductName"] = products;
            return reply;
        }

        // Marks the listed paid orders used; refused if any of them is not paid.
        private JsonObject MsdkUseOrder(JsonObject request)
        {
            List<Order> orders = new List<Order>();
            foreach (string orderId in TextList(request, "OrderId"))
            {
                Order order = FindOrder(orderId);
                if (order == null || !order.Paid)
                {
                    return Refuse();
                }
                orders.Add(order);
            }
            foreach (Order order in orders)
            {
                order.Used = true;
            }
            return Ok();
        }

        #endregion

        #region Helpers

        private static JsonObject Ok()
        {
            JsonObject reply = new JsonObject();
            reply["code"] = Success;
            return reply;
        }

        private static JsonObject Refuse()
        {
            JsonObject reply = new JsonObject();
            reply["code"] = Refused;
            return reply;
        }

        // The key of a part in UploadAllUserDataCmd and FetchUserDataCmd: "LevelData" -> "LevelContent",
        // "NoticeBoxData" -> "NoticeContent".
        private static string ContentKey(string dataType)
        {
            if (dataType == "NoticeBoxData")
            {
                return "NoticeContent";
            }
            return dataType.Substring(0, dataType.Length - "Data".Length) + "Content";
        }

        private Player Find(string udid)
        {
            Player player;
            if (string.IsNullOrEmpty(udid) || !m_Players.TryGetValue(udid, out player))
            {
                return null;
            }
            return player;
        }

        // A player the game names by a UDID this server did not give (e.g. a server restarted since) is added,
        // known from then on by what its commands send.
        private Player GetOrAddPlayer(string udid)
        {
            if (string.IsNullOrEmpty(udid))
            {
                return null;
            }
            Player player = Find(udid);
            if (player == null)
            {
                player = new Player();
                player.Udid = udid;
                player.ActiveTime = DateTime.UtcNow;
                m_Players[udid] = player;
            }
            return player;
        }

        private static void MakeFriends(Player a, Player b)
        {
            if (!a.Friends.Contains(b.Udid))
            {
                a.Friends.Add(b.Udid);
            }
            if (!b.Friends.Contains(a.Udid))
            {
                b.Friends.Add(a.Udid);
            }
        }

        private static void UpdateProgress(Player player, JsonObject request)
        {
            player.Progress = Int(request, "Progress", player.Progress);
            player.TotalStar = Int(request, "TotalStar", player.TotalStar);
            player.ActiveTime = DateTime.UtcNow;
        }

        // The day in the game's clock, which TimeManager.SetServerTime sets 8 hours ahead of UTC.
        private static string ActiveDay(Player player)
        {
            return player.ActiveTime.AddHours(8).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        private JsonArray FriendInfos(Player player)
        {
            JsonArray friends = new JsonArray();
            foreach (string udid in player.Friends)
            {
                Player friend = Find(udid);
                if (friend != null)
                {
                    friends.Add(FriendInfo(friend, player));
                }
            }
            return friends;
        }

        // A FriendInfo as the game reads it; FriendAct = the messages this friend sent to the viewer.
        private static JsonObject FriendInfo(Player friend, Player viewer)
        {
            int act = 0;
            if (viewer != null)
            {
                viewer.MessagesFrom.TryGetValue(friend.Udid, out act);
            }
            JsonObject info = new JsonObject();
            info["UDID"] = friend.Udid;
            info["Name"] = friend.Name;
            info["IconIndex"] = friend.IconIndex;
            info["Progress"] = friend.Progress;
            info["TotalStar"] = friend.TotalStar;
            info["ActiveTime"] = ActiveDay(friend);
            info["CurrentSocialID"] = friend.SocialUserId;
            info["FriendAct"] = act;
            info["IsUseSocialHead"] = friend.IsUseSocialHead;
            info["SocialHeadUrl"] = friend.SocialHeadUrl;
            return info;
        }

        private SavedData FindSave(string socialUserId)
        {
            SavedData saved;
            m_Saves.TryGetValue(socialUserId, out saved);
            return saved;
        }

        private SavedData GetOrAddSave(string socialUserId)
        {
            SavedData saved = FindSave(socialUserId);
            if (saved == null)
            {
                saved = new SavedData();
                m_Saves[socialUserId] = saved;
            }
            return saved;
        }

        // ServerProgress, and the coin and cash of the saved CurrencyData ({"coin": n, "cash": n, ...}).
        private static void AddSavedSummary(JsonObject reply, SavedData saved)
        {
            int coin = 0;
            int cash = 0;
            string currency;
            if (saved.Contents.TryGetValue("CurrencyData", out currency) && !string.IsNullOrWhiteSpace(currency))
            {
                try
                {
                    JsonObject json = JsonNode.Parse(currency) as JsonObject;
                    if (json != null)
                    {
                        coin = Int(json, "coin");
                        cash = Int(json, "cash");
                    }
                }
                catch (JsonException)
                {
                    coin = 0;
                    cash = 0;
                }
            }
            reply["ServerProgress"] = saved.Progress;
            reply["ServerCoin"] = coin;
            reply["ServerCash"] = cash;
        }

        private Order FindOrder(string orderId)
        {
            Order order;
            if (string.IsNullOrEmpty(orderId) || !m_Orders.TryGetValue(orderId, out order))
            {
                return null;
            }
            return order;
        }

        private Order GetOrAddOrder(string orderId)
        {
            Order order = FindOrder(orderId);
            if (order == null)
            {
                order = new Order();
                m_Orders[orderId] = order;
            }
            return order;
        }

        private static bool TryScore(string text, out long score)
        {
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out score) && score >= 0;
        }

        private static void KeepBest(Dictionary<string, Dictionary<string, long>> table, string key, string udid, long score)
        {
            Dictionary<string, long> scores;
            if (!table.TryGetValue(key, out scores))
            {
                scores = new Dictionary<string, long>();
                table[key] = scores;
            }
            long old;
            if (!scores.TryGetValue(udid, out old) || score > old)
            {
                scores[udid] = score;
            }
        }

        private static IEnumerable<KeyValuePair<string, long>> Sorted(Dictionary<string, Dictionary<string, long>> table, string key)
        {
            Dictionary<string, long> scores;
            if (!table.TryGetValue(key, out scores))
            {
                return Enumerable.Empty<KeyValuePair<string, long>>();
            }
            return scores.OrderByDescending(p => p.Value).ThenBy(p => p.Key, StringComparer.Ordinal);
        }

        // UserScore items (UDID, Name, IconIndex, Score as text), best first.
        private JsonArray Rank(Dictionary<string, Dictionary<string, long>> table, string key)
        {
            JsonArray array = new JsonArray();
            foreach (KeyValuePair<string, long> pair in Sorted(table, key).Take(RankSize))
            {
                Player player = Find(pair.Key);
                JsonObject item = new JsonObject();
                item["UDID"] = pair.Key;
                item["Name"] = player == null ? string.Empty : player.Name;
                item["IconIndex"] = player == null ? 0 : player.IconIndex;
                item["Score"] = pair.Value.ToString(CultureInfo.InvariantCulture);
                array.Add(item);
            }
            return array;
        }

        // FriendScore items (UDID, Score as text) of the listed players who have a score, best first.
        private static JsonArray FriendScores(Dictionary<string, Dictionary<string, long>> table, string key, List<string> udids)
        {
            HashSet<string> wanted = new HashSet<string>(udids, StringComparer.Ordinal);
            JsonArray array = new JsonArray();
            foreach (KeyValuePair<string, long> pair in Sorted(table, key))
            {
                if (wanted.Contains(pair.Key))
                {
                    JsonObject item = new JsonObject();
                    item["UDID"] = pair.Key;
                    item["Score"] = pair.Value.ToString(CultureInfo.InvariantCulture);
                    array.Add(item);
                }
            }
            return array;
        }

        // A key's value as text, read as the game's ArchiveI does: strings, numbers and booleans; absent/null -> null.
        private static string Text(JsonObject json, string key)
        {
            JsonNode node;
            if (!json.TryGetPropertyValue(key, out node) || node == null)
            {
                return null;
            }
            JsonValue value = node as JsonValue;
            if (value == null)
            {
                return node.ToJsonString();
            }
            switch (value.GetValueKind())
            {
                case JsonValueKind.String:
                    return value.GetValue<string>();
                case JsonValueKind.True:
                    return "true";
                case JsonValueKind.False:
                    return "false";
                default:
                    return value.ToJsonString();
            }
        }

        // A key's value as a number (a JSON number or numeric string), or fallback when absent or not a number.
        private static int Int(JsonObject json, string key, int fallback = 0)
        {
            string text = Text(json, key);
            if (text == null)
            {
                return fallback;
            }
            long integral;
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out integral))
            {
                return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, integral));
            }
            double real;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
            {
                return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, real));
            }
            return fallback;
        }

        // A key's array as texts (empty when absent or not an array).
        private static List<string> TextList(JsonObject json, string key)
        {
            List<string> list = new List<string>();
            JsonNode node;
            if (!json.TryGetPropertyValue(key, out node))
            {
                return list;
            }
            JsonArray array = node as JsonArray;
            if (array == null)
            {
                return list;
            }
            JsonObject holder = new JsonObject();
            foreach (JsonNode item in array)
            {
                holder["v"] = item == null ? null : item.DeepClone();
                string text = Text(holder, "v");
                if (text != null)
                {
                    list.Add(text);
                }
            }
            return list;
        }

        #endregion
    }
}
