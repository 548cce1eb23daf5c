/*
 * Stand-in for the game's master server, run in the same process (MasterServerBehaviour.StartServer starts it,
 * MasterServerBehaviour.Master reaches its state). It answers the framework's requests (login, rooms, spawn) and
 * every QuizMasterMessageCodes request from in-memory state seeded from the files in MasterData/ beside the
 * game assembly and from the client's avatar store (Resources/AvatarsStore.json), so ids and prices agree. With a
 * users file (UsersFile, the start's --users) the users are loaded from it and written back when they change.
 * Requests and answers arrive and leave as bytes; random choices go through UnityEngine.Random.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Barebones.Networking;
using IxnoTec.Lib.Util;
using IxnoTec.Protocol;
using IxnoTec.Server.Modules;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Barebones.MasterServer
{
    public class QuizMaster
    {
        public static QuizMaster Running { get; private set; }

        /// <summary>
        /// The JSON file the users are kept in between starts; null keeps them in memory.
        /// </summary>
        public static string UsersFile;

        public static QuizMaster On(int port)
        {
            return Running != null && Running.Port == port ? Running : null;
        }

        /// <summary>
        /// Starts a master with fresh state on that port; one that ran before stops.
        /// </summary>
        public static QuizMaster Start(int port)
        {
            Running = new QuizMaster(port);
            return Running;
        }

        public class Settings
        {
            public int StartGloves, StartRaccoons, StartAvatar, AdGloves;
            public long BaikohPeriod, DailyRewardPeriod, GoldGlovePeriod;
            public string AdminKey;
        }

        public class Booster
        {
            public int Id;
            public string Name;
            public int Price;
        }

        public class Question
        {
            public int Id, CategoryId;
            public string Text;
            /// <summary>Answer ids and texts; the first answer is the right one.</summary>
            public int[] AnswerIds;
            public string[] Answers;
        }

        public class User
        {
            public LoginType Platform;
            public string PlatformId;
            public UserPacket Profile;
            public UserStatisticsPacket Statistics;
            /// <summary>Counts by booster id - 1: 9 action boosters, then 12 category boosters.</summary>
            public int[] Boosters;
            public List<int> Avatars;
        }

        public class Room
        {
            public RoomOptionsPacket Options;
            public bool IsPrivate;
            public readonly HashSet<int> Players = new HashSet<int>();
            public readonly Dictionary<string, AccountInfoPacket> Tokens = new Dictionary<string, AccountInfoPacket>();
        }

        public class Game
        {
            public GameResultPacket Result;
        }

        private class Peer
        {
            public int PeerId;
            public int UserId;
            public bool IsLoggedIn;
        }

        public readonly int Port;
        public readonly Settings Setup;
        public readonly List<Category> Categories;
        public readonly List<Booster> Boosters;
        public readonly List<Question> Questions;
        public readonly Dictionary<int, int> AvatarPrices = new Dictionary<int, int>();
        public string News;

        public readonly Dictionary<int, User> Users;
        public readonly Dictionary<int, Game> Games = new Dictionary<int, Game>();
        public readonly Dictionary<int, Room> Rooms = new Dictionary<int, Room>();
        public readonly List<ProposedQuestionPacket> ProposedQuestions = new List<ProposedQuestionPacket>();
        public readonly List<PurchaseInfoPacket> Purchases = new List<PurchaseInfoPacket>();
        private readonly Dictionary<ClientSocket, Peer> peers = new Dictionary<ClientSocket, Peer>();
        private int lastPeerId;
        private string savedUsers;

        private QuizMaster(int port)
        {
            Port = port;
            var folder = Path.Combine(AppContext.BaseDirectory, "MasterData");
            var seed = JObject.Parse(File.ReadAllText(Path.Combine(folder, "Master.json")));
            Setup = seed["Settings"].ToObject<Settings>();
            Categories = seed["Categories"].ToObject<string[]>().Select((name, i) => new Category(i + 1, name)).ToList();
            Boosters = seed["Boosters"].ToObject<List<Booster>>();
            Questions = JsonConvert.DeserializeObject<List<Question>>(File.ReadAllText(Path.Combine(folder, "Questions.json")));
            News = File.ReadAllText(Path.Combine(folder, "News.txt")).Trim();
            Users = File.Exists(UsersFile)
                ? JsonConvert.DeserializeObject<Dictionary<int, User>>(savedUsers = File.ReadAllText(UsersFile))
                : new Dictionary<int, User>();

            var avatars = Resources.Load<AvatarsStore>("AvatarsStore");
            AvatarPrices[1] = avatars.LevRomanovAvatar.Price;
            AvatarPrices[2] = avatars.DefaultAvatar.Price;
            for (int i = 0; i < avatars.PurchasableAvatars.Count; i++)
                AvatarPrices[i + 3] = avatars.PurchasableAvatars[i].Price;
        }

        public int OnlineCount { get { return peers.Values.Count(peer => peer.IsLoggedIn); } }

        public int InGameCount { get { return Rooms.Values.Sum(room => room.Players.Count); } }

        public User FindUser(LoginType platform, string platformId)
        {
            return Users.Values.FirstOrDefault(user => user.Platform == platform && user.PlatformId == platformId);
        }

        /// <summary>
        /// Forgets a connection that closed.
        /// </summary>
        public void Drop(ClientSocket socket)
        {
            peers.Remove(socket);
        }

        public ResponseStatus Handle(ClientSocket socket, short opCode, byte[] data, out byte[] answer)
        {
            var status = Answer(socket, opCode, data, out answer);
            if (UsersFile != null)
            {
                var users = JsonConvert.SerializeObject(Users, Formatting.Indented);
                if (users != savedUsers)
                    File.WriteAllText(UsersFile, savedUsers = users);
            }
            return status;
        }

        private ResponseStatus Answer(ClientSocket socket, short opCode, byte[] data, out byte[] answer)
        {
            Peer peer;
            if (!peers.TryGetValue(socket, out peer))
                peers[socket] = peer = new Peer { PeerId = ++lastPeerId };

            switch (opCode)
            {
                case (short)MsfOpCodes.LogInAsGuest:
                    peer.IsLoggedIn = true;
                    return Ok(out answer, new AccountInfoPacket { PeerId = peer.PeerId }.ToBytes());
                case (short)MsfOpCodes.LogInWithPlatform:
                    return LogIn(peer, Text(data).Split(' '), out answer);
                case (short)MsfOpCodes.LogOut:
                case (short)QuizMasterMessageCodes.UserLogOut:
                    peer.IsLoggedIn = false;
                    return Ok(out answer);
                case (short)MsfOpCodes.FindGames:
                    return FindGames(out answer);
                case (short)MsfOpCodes.GetRoomAccess:
                    return GetRoomAccess(peer, Int(data), out answer);
                case (short)MsfOpCodes.RequestSpawn:
                    // Every spawn request fails here, whatever region it names, because this
                    // master has no way for a spawner to register; the Barebones master server
                    // instead passes the request to a spawner registered for that region and
                    // refuses only when there is none.
                    return Fail(out answer, "No spawner is registered for region '" + Read(data, new SpawnRequestPacket()).Region + "'");
                case (short)MsfOpCodes.RegisterRoom:
                    Rooms[Rooms.Count + 1] = new Room { Options = Read(data, new RoomOptionsPacket()) };
                    return Ok(out answer, IncomingMessage.IntBytes(Rooms.Count));
                case (short)MsfOpCodes.ValidateRoomAccess:
                    return ValidateRoomAccess(Read(data, new RoomAccessPacket()), out answer);
                case (short)MsfOpCodes.PlayerLeftRoom:
                {
                    var ids = Text(data).Split(' ');
                    Room room;
                    if (Rooms.TryGetValue(int.Parse(ids[0]), out room))
                        room.Players.Remove(int.Parse(ids[1]));
                    return Ok(out answer);
                }
                case (short)QuizMasterMessageCodes.GameMakePrivate:
                {
                    Room room;
                    if (!Rooms.TryGetValue(Int(data), out room))
                        return Fail(out answer, "Room not found");
                    room.IsPrivate = true;
                    return Ok(out answer);
                }
                case (short)QuizMasterMessageCodes.UserGetCount:
                    if (Text(data) != Setup.AdminKey)
                        return Fail(out answer, "Wrong key");
                    return Ok(out answer, JsonHelper.ArrayToJson(new[] { OnlineCount, InGameCount }));
                case (short)QuizMasterMessageCodes.UserGetCategories:
                    return Ok(out answer, new CategoriesPacket { Categories = Categories }.ToBytes());
                case (short)QuizMasterMessageCodes.UserGetQuestion:
                    return AskQuestion(Int(data), out answer);
                case (short)QuizMasterMessageCodes.UserRequestSingleplayerQuestion:
                {
                    var index = Int(data);
                    if (index < 0 || index >= Categories.Count)
                        return Fail(out answer, "Category not found");
                    return AskQuestion(Categories[index].Id, out answer);
                }
                case (short)QuizMasterMessageCodes.UserSingleplayerInit:
                    return Ok(out answer, new SingleplayerInitPacket
                    {
                        CategoriesList = Categories,
                        InitCategories = RandomCategoryIndexes(3),
                        CategorySide = Random.Range(0, 2) * 2,
                        AIBoosters = RandomCategoryIndexes(3)
                    }.ToBytes());
                case (short)QuizMasterMessageCodes.UserGetGame:
                    Games[Games.Count + 1] = new Game();
                    return Ok(out answer, IncomingMessage.IntBytes(Games.Count));
                case (short)QuizMasterMessageCodes.UserSendGame:
                {
                    var result = Read(data, new GameResultPacket(0));
                    Game game;
                    if (!Games.TryGetValue(result.GameId, out game))
                        return Fail(out answer, "Game not found");
                    game.Result = result;
                    return Ok(out answer);
                }
                case (short)QuizMasterMessageCodes.UserGetNews:
                    return Ok(out answer, News);
                case (short)QuizMasterMessageCodes.UserGetDetails:
                {
                    var load = Text(data).Split(' ');
                    var user = FindUser((LoginType)Enum.Parse(typeof(LoginType), load[0]), load[1]);
                    if (user == null)
                        return Fail(out answer, "User not found");
                    return Ok(out answer, user.Profile.ToBytes());
                }
            }
            return HandleUserRequest(opCode, data, out answer);
        }

        /// <summary>
        /// The requests about one user, who is named by the id the request carries.
        /// </summary>
        private ResponseStatus HandleUserRequest(short opCode, byte[] data, out byte[] answer)
        {
            User user;
            switch (opCode)
            {
                case (short)QuizMasterMessageCodes.UserGetStatistics:
                    if (!Users.TryGetValue(Int(data), out user)) break;
                    return Ok(out answer, user.Statistics.ToBytes());
                case (short)QuizMasterMessageCodes.UserGetInventory:
                    if (!Users.TryGetValue(Int(data), out user)) break;
                    return Ok(out answer, Inventory(user).ToBytes());
                case (short)QuizMasterMessageCodes.UserGetAvatars:
                    if (!Users.TryGetValue(Int(data), out user)) break;
                    return Ok(out answer, JsonHelper.ArrayToJson(user.Avatars.ToArray()));
                case (short)QuizMasterMessageCodes.UserSendUser:
                {
                    var profile = Read(data, new UserPacket());
                    if (!Users.TryGetValue(profile.UserId, out user)) break;
                    user.Profile = profile;
                    return Ok(out answer);
                }
                case (short)QuizMasterMessageCodes.UserSendUserStatistics:
                {
                    var statistics = Read(data, new UserStatisticsPacket());
                    if (!Users.TryGetValue(statistics.UserId, out user)) break;
                    // The master counts suggested questions itself (UserSendQuestion); the client's copy does not.
                    statistics.SuggestedQuestionsCount = user.Statistics.SuggestedQuestionsCount;
                    user.Statistics = statistics;
                    return Ok(out answer);
                }
                case (short)QuizMasterMessageCodes.UserSendUserInventory:
                {
                    var inventory = Read(data, new UserInventoryPacket());
                    if (!Users.TryGetValue(inventory.UserId, out user)) break;
                    foreach (var booster in inventory.Boosters)
                        user.Boosters[booster.BoosterId - 1] = booster.Count;
                    return Ok(out answer);
                }
                case (short)QuizMasterMessageCodes.UserSendQuestion:
                {
                    var question = Read(data, new ProposedQuestionPacket());
                    if (!Users.TryGetValue(question.UserId, out user)) break;
                    ProposedQuestions.Add(question);
                    user.Statistics.SuggestedQuestionsCount++;
                    return Ok(out answer);
                }
                case (short)QuizMasterMessageCodes.UserSavePurchase:
                {
                    var purchase = Read(data, new PurchaseInfoPacket());
                    if (!Users.TryGetValue(purchase.UserId, out user)) break;
                    Purchases.Add(purchase);
                    user.Profile.Raccoons += purchase.BuyedRaccoons;
                    user.Profile.Gloves += purchase.BuyedGloves;
                    if (purchase.IsGoldGloveBuyed)
                        user.Profile.GlovesTimer = (Math.Max(Now, Timer(user.Profile.GlovesTimer)) + Setup.GoldGlovePeriod).ToString();
                    if (purchase.IsGoldCubeBuyed)
                        user.Profile.BaikohTimer = string.Empty;
                    return Ok(out answer, user.Profile.ToBytes());
                }
                case (short)QuizMasterMessageCodes.UserPurchaseBooster:
                {
                    var purchase = Read(data, new PurchaseBoosterPacket());
                    if (!Users.TryGetValue(purchase.UserId, out user)) break;
                    var booster = Boosters.FirstOrDefault(b => b.Id == purchase.BoosterId);
                    if (booster == null)
                        return Fail(out answer, "Booster not found");
                    if (user.Profile.Raccoons < EventPrice(booster.Price))
                        return Fail(out answer, "Not enough raccoons");
                    user.Profile.Raccoons -= EventPrice(booster.Price);
                    user.Boosters[booster.Id - 1]++;
                    return Ok(out answer);
                }
                case (short)QuizMasterMessageCodes.UserPurchaseAvatar:
                {
                    var purchase = Read(data, new PurchaseAvatarPacket());
                    if (!Users.TryGetValue(purchase.UserId, out user)) break;
                    int price;
                    if (!AvatarPrices.TryGetValue(purchase.AvatarId, out price))
                        return Fail(out answer, "Avatar not found");
                    if (user.Avatars.Contains(purchase.AvatarId))
                        return Fail(out answer, "Avatar already purchased");
                    if (user.Profile.Raccoons < EventPrice(price))
                        return Fail(out answer, "Not enough raccoons");
                    user.Profile.Raccoons -= EventPrice(price);
                    user.Avatars.Add(purchase.AvatarId);
                    return Ok(out answer);
                }
                case (short)QuizMasterMessageCodes.UserEquipAvatar:
                {
                    var equip = Read(data, new EquipAvatarPacket());
                    if (!Users.TryGetValue(equip.UserId, out user)) break;
                    if (!user.Avatars.Contains(equip.AvatarId))
                        return Fail(out answer, "Avatar not purchased");
                    user.Profile.AvatarId = equip.AvatarId;
                    return Ok(out answer, user.Profile.ToBytes());
                }
                case (short)QuizMasterMessageCodes.UserWatchedAd:
                    if (!Users.TryGetValue(Int(data), out user)) break;
                    user.Profile.Gloves += Setup.AdGloves;
                    return Ok(out answer, IncomingMessage.IntBytes(user.Profile.Gloves));
                case (short)QuizMasterMessageCodes.UserBaikohResult:
                {
                    var result = Read(data, new BaikohResultPacket());
                    if (!Users.TryGetValue(result.UserId, out user)) break;
                    user.Profile.Raccoons += result.BaikohEarned;
                    user.Statistics.BaikohPlayed++;
                    user.Statistics.BaikohEarned += result.BaikohEarned;
                    return Ok(out answer);
                }
                case (short)QuizMasterMessageCodes.UserBaikohTimer:
                    if (!Users.TryGetValue(Int(data), out user)) break;
                    if (Now - Timer(user.Profile.BaikohTimer) < Setup.BaikohPeriod)
                        return Fail(out answer, "Baikoh is not ready yet");
                    user.Profile.BaikohTimer = Now.ToString();
                    return Ok(out answer);
                case (short)QuizMasterMessageCodes.UserGetDailyReward:
                {
                    if (!Users.TryGetValue(Int(data), out user)) break;
                    if (Now - Timer(user.Profile.DailyBonusTimer) < Setup.DailyRewardPeriod)
                        return Fail(out answer, "The daily reward was already given");
                    var reward = new UserDailyRewardPacket { Timer = Now };
                    // Two gifts; the same booster twice goes as one entry of 2 (the client credits a lone entry twice)
                    for (int count = 2; count > 0; count--)
                    {
                        var boosterId = Random.Range(1, 10);
                        user.Boosters[boosterId - 1]++;
                        var same = reward.Boosters.Find(b => b.BoosterId == boosterId);
                        if (same != null)
                            same.Count++;
                        else
                            reward.Boosters.Add(new UserDailyRewardPacket.Booster { BoosterId = boosterId, Count = 1 });
                    }
                    user.Profile.DailyBonusTimer = reward.Timer.ToString();
                    return Ok(out answer, reward.ToBytes());
                }
                default:
                    return Fail(out answer, "Unknown operation " + opCode);
            }
            return Fail(out answer, "User not found");
        }

        private ResponseStatus LogIn(Peer peer, string[] load, out byte[] answer)
        {
            LoginType platform;
            if (load.Length < 2 || !Enum.TryParse(load[0], out platform) || string.IsNullOrEmpty(load[1]))
                return Fail(out answer, "Wrong login data");
            var user = FindUser(platform, load[1]);
            if (user == null)
            {
                var id = Users.Count + 1;
                user = new User
                {
                    Platform = platform,
                    PlatformId = load[1],
                    Profile = new UserPacket { UserId = id, Gloves = Setup.StartGloves, Raccoons = Setup.StartRaccoons, AvatarId = Setup.StartAvatar, Username = string.Empty },
                    Statistics = new UserStatisticsPacket
                    {
                        UserId = id,
                        CategoryAnswersDone = Categories.Select((c, i) => i.ToString()).ToDictionary(key => key, key => "0"),
                        CategoryAnswersCorrect = Categories.Select((c, i) => i.ToString()).ToDictionary(key => key, key => "0")
                    },
                    Boosters = new int[Boosters.Count],
                    Avatars = new List<int> { Setup.StartAvatar }
                };
                Users[id] = user;
            }
            peer.IsLoggedIn = true;
            peer.UserId = user.Profile.UserId;
            return Ok(out answer, user.Profile.ToBytes());
        }

        private ResponseStatus FindGames(out byte[] answer)
        {
            var stream = new MemoryStream();
            var writer = new EndianBinaryWriter(stream);
            var open = Rooms.Where(room => !room.Value.IsPrivate).ToList();
            writer.Write(open.Count);
            foreach (var room in open)
                new GameInfoPacket { Id = room.Key, OnlinePlayers = room.Value.Players.Count, MaxPlayers = room.Value.Options.MaxPlayers }.ToBinaryWriter(writer);
            return Ok(out answer, stream.ToArray());
        }

        private ResponseStatus GetRoomAccess(Peer peer, int roomId, out byte[] answer)
        {
            Room room;
            if (!Rooms.TryGetValue(roomId, out room) || room.IsPrivate)
                return Fail(out answer, "Room not found");
            if (room.Players.Count + room.Tokens.Count >= room.Options.MaxPlayers)
                return Fail(out answer, "Room is full");
            var token = Guid.NewGuid().ToString("N");
            room.Tokens[token] = new AccountInfoPacket { PeerId = peer.PeerId, UserId = peer.UserId };
            return Ok(out answer, new RoomAccessPacket
            {
                RoomId = roomId,
                Token = token,
                RoomIp = room.Options.RoomIp,
                RoomPort = room.Options.RoomPort,
                SceneName = room.Options.SceneName
            }.ToBytes());
        }

        private ResponseStatus ValidateRoomAccess(RoomAccessPacket access, out byte[] answer)
        {
            Room room;
            AccountInfoPacket account;
            if (!Rooms.TryGetValue(access.RoomId, out room) || !room.Tokens.TryGetValue(access.Token, out account))
                return Fail(out answer, "Invalid access token");
            room.Tokens.Remove(access.Token);
            room.Players.Add(account.PeerId);
            return Ok(out answer, account.ToBytes());
        }

        /// <summary>
        /// A random question of the category, its answers in random order, and a random next category.
        /// </summary>
        private ResponseStatus AskQuestion(int categoryId, out byte[] answer)
        {
            var questions = Questions.Where(q => q.CategoryId == categoryId).ToList();
            if (questions.Count == 0)
                return Fail(out answer, "No questions in category " + categoryId);
            var question = questions[Random.Range(0, questions.Count)];
            var order = Enumerable.Range(0, question.Answers.Length).ToList();
            for (int i = order.Count - 1; i > 0; i--)
            {
                var j = Random.Range(0, i + 1);
                var swap = order[i];
                order[i] = order[j];
                order[j] = swap;
            }
            return Ok(out answer, new QuestionPacket
            {
                CategoryId = categoryId,
                QuestionId = question.Id,
                Question = question.Text,
                CorrectIdx = order.IndexOf(0),
                AnswerIds = order.Select(i => question.AnswerIds[i]).ToArray(),
                Answers = order.Select(i => question.Answers[i]).ToArray(),
                NextCategoryIdx = Random.Range(0, Categories.Count)
            }.ToBytes());
        }

        private int[] RandomCategoryIndexes(int count)
        {
            var left = Enumerable.Range(0, Categories.Count).ToList();
            var picked = new int[count];
            for (int i = 0; i < count; i++)
            {
                var j = Random.Range(0, left.Count);
                picked[i] = left[j];
                left.RemoveAt(j);
            }
            return picked;
        }

        private UserInventoryPacket Inventory(User user)
        {
            var inventory = new UserInventoryPacket { UserId = user.Profile.UserId, PlatformId = user.PlatformId };
            foreach (var booster in Boosters)
                inventory.Boosters.Add(new UserInventoryPacket.Booster { BoosterId = booster.Id, Count = user.Boosters[booster.Id - 1], Name = booster.Name, Price = booster.Price });
            return inventory;
        }

        private static long Now { get { return Utils.GetCurrentTimestamp(); } }

        // While a timed event runs (the client's TemporaryEventManager) the shop sells at half price; so does the master.
        private static int EventPrice(int price)
        {
            return TemporaryEventManager.Instance.GetCurrentEvent() != null ? price / 2 : price;
        }

        /// <summary>
        /// A timer kept as a timestamp string; empty is long past.
        /// </summary>
        private static long Timer(string value)
        {
            return string.IsNullOrEmpty(value) ? 0 : long.Parse(value);
        }

        private static string Text(byte[] data)
        {
            return Encoding.UTF8.GetString(data);
        }

        private static int Int(byte[] data)
        {
            return new IncomingMessage(data).AsInt();
        }

        private static T Read<T>(byte[] data, T packet) where T : SerializablePacket
        {
            return new IncomingMessage(data).Deserialize(packet);
        }

        private static ResponseStatus Ok(out byte[] answer, byte[] data = null)
        {
            answer = data;
            return ResponseStatus.Success;
        }

        private static ResponseStatus Ok(out byte[] answer, string text)
        {
            answer = Encoding.UTF8.GetBytes(text);
            return ResponseStatus.Success;
        }

        private static ResponseStatus Fail(out byte[] answer, string error)
        {
            answer = Encoding.UTF8.GetBytes(error);
            return ResponseStatus.Failed;
        }
    }
}
