// The multiplayer duel's game server and client, the room's lifecycle, the master-start and
// client-connect screens, the admin counts panel and the object pool.
using System.Linq;
using System.Reflection;
using Barebones.MasterServer;
using NLog;
using IxnoTec.Lib.Util;
using IxnoTec.Protocol;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test drives the client and servers through a Game harness that runs frames on commands
    /// such as "wait" and "click", then reads the screens back with Look. Waits give asynchronous
    /// callbacks, connections and scene loads time to finish before the asserts read their results.
    /// </summary>
    public class ServerJobTests
    {
        /// <summary>
        /// This is read again on each use, so every assert sees the scene that is active at that
        /// moment, after the preceding waits.
        /// </summary>
        private static string Scene => SceneManager.GetActiveScene().name;

        /// <summary>
        /// A null argument plays a full match. "game" and "question" make one of the master's
        /// requests fail, so the server must abort.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("game")]
        [InlineData("question")]
        public void GameServerRunsTheRoundsAndSendsTheResultToTheMaster(string failedRequest)
        {
            var game = new Game("Lobby Subscene", server: true);
            // The room registers with the master asynchronously, so it is only checked after this
            // wait.
            game.Do("wait 1");
            var room = QuizNetworkManager.Instance.GameRoom;
            Assert.True(room.IsRoomRegistered);

            // Two players known to the master, each with a client that connects and hands over its room access.
            var ids = new int[2];
            for (int i = 0; i < 2; i++)
            {
                // Each callback writes through its own copy of the index. If it captured i and ran
                // after the loop, both callbacks would write ids[2] and overflow the two-element
                // array.
                int k = i;
                Msf.Client.Auth.LogInWithPlatform(LoginType.Google, "p" + i, (user, error) => ids[k] = user.UserId);
                RoomAccessPacket access = null;
                // access stays null until the callback runs, so it is used only after the
                // following wait.
                Msf.Client.Rooms.GetAccess(room.RoomId, (a, error) => access = a);
                game.Do("wait 0.3");
                var client = new NetworkClient();
                client.Connect(access.RoomIp, access.RoomPort);
                game.Do("wait 0.3");
                // The token from the master is what lets the room accept this connection as a
                // player.
                client.connection.Send(UnetGameRoom.AccessMsgType, new StringMessage(access.Token));
                game.Do("wait 0.3");
            }
            // The order of this array decides which controller is players[0]. The later asserts
            // look up results by the ids of room access, not by this order.
            var players = Object.FindObjectsOfType<QuizPlayerController>();
            Assert.Equal(2, players.Length);
            Assert.Equal(2, room.GetPlayers().Count);

            // What each client's RpcSendPlayerData answers (the second with the first's id: the server keeps the ids
            // of their room access), then the ready checks until the rounds are done.
            for (int i = 0; i < 2; i++)
                players[i].SendData("Player Data", "P" + i, "Кот", ids[0].ToString(), "0,-1,-1,0,-1,-1");
            // Both players' data makes the room switch to the game scene and turn private, and
            // that switch takes part of this wait.
            game.Do("wait 1.5");
            Assert.Equal("Game Scene", Scene);
            Assert.True(Game.Master.Rooms[room.RoomId].IsPrivate);

            // This sends Ready from both players every half second. Tick(2) runs for t = 0, 0.5, 1
            // and 1.5, so it makes four rounds of messages and two seconds of waiting, while
            // Tick(1) makes two.
            void Tick(float seconds)
            {
                for (float t = 0; t < seconds; t += 0.5f)
                {
                    foreach (var p in players) p.ClientMessage("Ready");
                    game.Do("wait 0.5");
                }
            }
            // A master that cannot give the game id (it is gone) or a question aborts the match.
            if (failedRequest == "game")
                typeof(QuizMaster).GetProperty("Running").SetValue(null, null);
            // With no questions left, the round's question request has nothing to return.
            if (failedRequest == "question")
                Game.Master.Questions.Clear();
            // The game id is requested during these ticks, so the "game" case already aborts here.
            Tick(2);
            if (failedRequest == "question")
            {
                // The question is only asked after both players call back, so the "question" case
                // needs this extra step before it aborts.
                foreach (var p in players) p.ClientMessage("Callback");
                Tick(1);
            }
            if (failedRequest != null)
            {
                Assert.Equal("Game aborted", QuizGameServerController.GameStatus);
                return;
            }
            Assert.Equal("Game started", QuizGameServerController.GameStatus);
            // The booster is reported before the first round and does not change the five rounds
            // asserted below.
            players[1].SendData("Booster Used", "3", "7");
            // In every round both players call back, then player 0 finishes with "0" and player 1
            // with "-1". The asserts below check the recorded answers: the winner's first answer
            // is among its question's answers, and none of the loser's answers equals the first
            // answer id.
            for (int round = 1; round <= 5; round++)
            {
                foreach (var p in players) p.ClientMessage("Callback");
                Tick(1);
                players[0].ClientMessage("Finish Round", "0");
                players[1].ClientMessage("Finish Round", "-1");
                Tick(1);
            }
            // The second argument of the winner's message shows up as its coins, 45, in the
            // result.
            players[0].ClientMessage("Finish Game", "0", "45");
            players[1].ClientMessage("Finish Game", "1", "10");
            Tick(1);

            // Single fails unless the master holds exactly one game, so a second game from this
            // match would also fail the test.
            var result = Game.Master.Games.Values.Single().Result;
            Assert.NotNull(result);
            var winner = result.UsersGames[ids[0]];
            Assert.Equal((GameResultPacket.UserGameResult.Win, 45, 5), (winner.Result, winner.Coins, winner.Rounds.Count));
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, winner.Rounds.Select(r => r.RoundNumber));
            var asked = Game.Master.Questions.Single(q => q.Id == winner.Rounds[0].QuestionId);
            Assert.Contains(winner.Rounds[0].AnswerId, asked.AnswerIds);
            var loser = result.UsersGames[ids[1]];
            Assert.Equal(GameResultPacket.UserGameResult.Lose, loser.Result);
            Assert.All(loser.Rounds, r => Assert.NotEqual(Game.Master.Questions.Single(q => q.Id == r.QuestionId).AnswerIds[0], r.AnswerId));
        }

        [Fact]
        public void ClientJoinsARoomAndItsLocalPlayerFollowsTheServer()
        {
            // A plain NetworkManager stands in as the room's server. DontDestroyOnLoad keeps it
            // alive through the scene loads that the clicks cause. Room 99 points the master's
            // listing at its port.
            var game = Game.Veteran();
            var server = new GameObject("Room Server").AddComponent<NetworkManager>();
            Object.DontDestroyOnLoad(server.gameObject);
            server.StartServer();
            Game.Master.Rooms[99] = new QuizMaster.Room { Options = new RoomOptionsPacket { MaxPlayers = 2, RoomIp = "127.0.0.1", RoomPort = server.networkPort, SceneName = "Lobby Subscene" } };

            game.Do("click Duel", "click Play");
            // This polls for at most 50 frames. The first operand guards the Instance, which can
            // still be null before the client's manager exists.
            for (int i = 0; i < 50 && !(QuizNetworkManager.Instance && QuizNetworkManager.Instance.IsClientConnected()); i++)
                Engine.Frame(Host.Commands.FrameStep);
            // The room's game server runs in its own process: here the test takes the client's access and adds its player.
            NetworkServer.RegisterHandler(UnetGameRoom.AccessMsgType,
                m => NetworkServer.AddPlayerForConnection(m.conn, Object.Instantiate(QuizNetworkManager.Instance.playerPrefab), 0));
            game.Do("wait 0.5");
            var local = QuizNetworkManager.LocalPlayer;
            // The harness log becomes the failure message, so a missing local player shows what
            // happened before.
            Assert.True(local && local.isLocalPlayer, game.Log.ToString());
            Assert.Contains("Search Status: Поиск противника", game.Look("Opponent Search"));

            // The server pairs the local player with an opponent, passes the opponent's data and starts the game.
            var other = Object.Instantiate(QuizNetworkManager.Instance.playerPrefab).GetComponent<QuizPlayerController>();
            // The two calls link the players both ways before the opponent's data arrives.
            local.SendPlayerData(other);
            other.SendPlayerData(local);
            other.SendData("Player Data", "Соперник", "Кот", "77", "-1,-1,-1,-1,-1,-1");
            Assert.Contains("Search Status: Противник найден", game.Look("Opponent Search"));
            Assert.True(MatchDataScript.IsMultiplayer);
            // The client follows the server's scene change, which swaps in the multiplayer game
            // manager.
            QuizNetworkManager.Instance.ServerChangeScene(SceneLoader.GameSceneName);
            game.Do("wait 1");
            Assert.IsType<ClientMultiplayerManager>(ClientGameManager.Instance);
            Assert.Contains("Player 2 Name: Соперник", game.Look());

            int callbacks = 0;
            // The counter's handler stores the latest count. InitCategories brings it to 1, and
            // the round's end brings it to 3.
            QuizGameServerController.Counter = new CallbackCounter(2);
            QuizGameServerController.Counter.OnChanged += c => callbacks = c;
            local.InitCategories(new[] { 0, 4, 7 }, 0);
            Assert.Equal(1, callbacks);
            // The four strings after the question text appear in order as Answer Text 1 to 4, so
            // the third, Толстой, is Answer Text 3.
            local.NewRound(new[] { "Кто написал «Войну и мир»?", "2", "Пушкин", "Гоголь", "Толстой", "Чехов" }, 5);
            game.Do("wait 5");
            Assert.Contains("Question Text: Кто написал «Войну и мир»?", game.Look());
            Assert.Contains("Answer Text 3: Толстой", game.Look());
            other.SendData("Emote", "2");
            Assert.Contains("Player 2 Emote: Emote 2", game.Look());

            // The room's game server records each player's own answer (its round sets these fields in its process).
            var recorder = new GameObject("Game Server").AddComponent<QuizGameServerController>();
            var result = new GameResultPacket(1);
            result.UsersGames[local.PlayerId] = new GameResultPacket.UserGame(local.PlayerId);
            typeof(QuizGameServerController).GetField("game", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(recorder, result);
            typeof(QuizGameServerController).GetField("currentQuestion", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(recorder, new QuestionPacket { AnswerIds = new[] { 10, 11, 12, 13 } });
            QuizGameServerController.Instance = recorder;
            // Answer 1 maps to the first of the question's ids {10, 11, 12, 13}, so the recorded
            // AnswerId is 10.
            game.Do("click Answer 1");
            other.SendData("Answer Given", "2", "0");
            Assert.Equal(10, result.UsersGames[local.PlayerId].Rounds.Single().AnswerId);
            local.ServerMessage(new[] { "Finish Round" });
            game.Do("wait 4");
            Assert.Equal(3, callbacks);
            Assert.Matches(@"Player 2 Points: [1-9]", game.Look());

            // The game could not start (the opponent left): the countdown to the duel against the AI starts again.
            local.ServerMessage(new[] { "Restart AI Countdown" });
            // After the countdown expires, the client falls back to the single-player manager.
            game.Do("wait 16");
            Assert.IsType<ClientSingleplayerManager>(ClientGameManager.Instance);
        }

        [Fact]
        public void EmptyRoomEndsTheGameServerWithItsLog()
        {
            // The memory target collects every message at Debug level or above, so the termination
            // reason can be searched afterwards.
            var log = new NLog.Targets.MemoryTarget();
            NLog.LogManager.Setup().LoadConfiguration(c => c.ForLogger().FilterMinLevel(NLog.LogLevel.Debug).WriteTo(log));
            var game = new Game("Lobby Subscene", server: true);
            // No player ever joins. After 40 seconds the server is still running, and by 46
            // seconds it has asked to quit.
            game.Do("wait 40");
            Assert.False(Engine.QuitRequested);
            game.Do("wait 6");
            Assert.True(Engine.QuitRequested);
            Assert.Contains(log.Logs, l => l.Contains("Terminating GameServer. Reason: first player didn't show up."));
        }

        [Fact]
        public void MasterStartAndClientConnectScreensWithTheGuestLogin()
        {
            // No scene is loaded here. The master is started and its scene loaded by hand instead.
            var game = new Game(null);
            Host.Program.StartMaster();
            SceneManager.LoadScene("Master Scene");
            game.Do("wait 0.1", "click Connect", "wait 2");
            Assert.Contains("Connection Status: Connected", game.Look("Client Connector"));
            Assert.DoesNotContain("[button] Connect", game.Look("Client Connector"));
            Assert.True(Msf.Client.Auth.IsLoggedIn);
            Assert.Contains("Online Count: 1", game.Look("Remote Control Panel"));
            Assert.Contains("In Game Count: 0", game.Look("Remote Control Panel"));

            // A screen left behind hears no later status change.
            var oldStatus = Object.FindObjectOfType<BasicsClientConnector>().StatusText;
            SceneManager.LoadScene("Master Scene");
            game.Do("wait 0.1");
            Msf.Connection.Disconnect();
            Assert.Equal("Connected", oldStatus.text);

            // Clearing Running through reflection removes the master, and the client's connection
            // drops within the next second.
            typeof(QuizMaster).GetProperty("Running").SetValue(null, null);
            game.Do("wait 1");
            Assert.False(Msf.Connection.IsConnected);
            game.Do("type Master Port 5000", "click Start Master", "wait 1");
            Assert.True(MasterServerBehaviour.IsMasterRunning);
            Assert.DoesNotContain("Start Master", game.Look());
        }

        /// <summary>
        /// Created and Removed count the pool's calls, and InUse is set by the pool.
        /// </summary>
        private class PoolItem : MonoBehaviour, IPoolItem
        {
            public bool InUse { get; set; }
            public int Created, Removed;
            public void OnCreate() { Created++; }
            public void OnRemove() { Removed++; }
        }

        [Fact]
        public void ObjectPoolReusesAReturnedItem()
        {
            // Reset runs before the pool is built so this test starts from a fresh state.
            Game.Reset();
            var pool = new GameObject("Pool").AddComponent<ObjectPoolManager>();
            var prefab = Engine.CreatePrefab("Item");
            prefab.AddComponent<PoolItem>();
            var first = (PoolItem)pool.Get(prefab);
            var second = (PoolItem)pool.Get(prefab);
            // The first item is still in use, so the second Get must create another.
            Assert.NotSame(first, second);
            pool.Push(prefab, first);
            // Push marks the item free and calls OnRemove once.
            Assert.Equal((false, 1), (first.InUse, first.Removed));
            Assert.Same(first, pool.Get(prefab));
            // The same instance comes back, and OnCreate has now run twice on it. The pool calls
            // it on every handout, not only when the item is first instantiated.
            Assert.Equal((true, 2), (first.InUse, first.Created));
        }
    }
}
