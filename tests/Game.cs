// Test helper: starts a scene the way the start (Host/) does and drives it with the start's typed commands.
using System.IO;
using System.Linq;
using System.Reflection;
using Barebones.MasterServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class Game
    {
        public readonly StringWriter Log = new StringWriter();
        private readonly StringWriter output = new StringWriter();
        private readonly Host.Commands commands;

        public Game(string scene = "Login Scene", string google = null, string vk = null, int seed = 1, string prefs = null, bool server = false, string users = null)
        {
            Reset(seed);
            Engine.PlayerPrefsPath = prefs;
            QuizMaster.UsersFile = users;
            Engine.Log = Log;
            GooglePlayGames.PlayGamesPlatform.AccountId = google;
            com.playGenesis.VkUnityPlugin.VkApi.AccountId = vk;
            Host.Program.RegisterScenes();
            if (scene != null)
                Host.Program.Start(scene, server);
            commands = new Host.Commands(output);
        }

        public static QuizMaster Master => MasterServerBehaviour.Master;

        // A fresh engine, logged out and disconnected, Random seeded.
        public static void Reset(int seed = 1)
        {
            if (Msf.Client.Auth.IsLoggedIn)
                Msf.Client.Auth.LogOut();
            Msf.Connection.Disconnect();
            Engine.Reset();
            Random.InitState(seed);
            UnityEngine.Purchasing.StandInStore.PaymentApprover = null;
            UnityEngine.Analytics.Analytics.SentEvents.Clear();
            // The store is set up, the cat says welcome and the VK plug-in is made once a process: each test starts as a fresh process.
            foreach (var name in new[] { "_storeController", "_storeExtensionProvider" })
                typeof(IxnoTec.Client.Purchase.Purchuser).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(LobbyCatManager).GetField("welcomeSaid", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            typeof(com.playGenesis.VkUnityPlugin.VkApi).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        // Runs the typed commands; returns what they printed. A command the screen cannot take fails the test.
        public string Do(params string[] lines)
        {
            output.GetStringBuilder().Clear();
            foreach (var line in lines)
            {
                int start = output.GetStringBuilder().Length;
                commands.Execute(line);
                var sb = output.GetStringBuilder();
                Assert.False(sb.ToString(start, sb.Length - start).StartsWith("! "), line + ": " + output);
            }
            return output.ToString();
        }

        public string Look(string under = "") => Do("look " + under);

        // Signs in with the Google stand-in from the login scene and waits for the lobby.
        public static Game InLobby(string account = "g1", int seed = 1, string prefs = null, string users = null)
        {
            var game = new Game(google: account, seed: seed, prefs: prefs, users: users);
            game.Do("click Google Login", "wait 3");
            Assert.Equal("Lobby Scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            return game;
        }

        // A player who named himself and skipped the lobby tutorial (with its reward).
        public static Game Veteran(string account = "g1", int seed = 1, string prefs = null, string users = null)
        {
            var game = InLobby(account, seed, prefs, users);
            game.Do("type Nickname Енот", "click Nickname OK", "wait 5", "click Skip Tutorial", "wait 2");
            Assert.True(GamePrefs.LobbyTutorialEnded);
            return game;
        }

        // Back to the lobby, as from a finished duel or Baikoh.
        public void ReloadLobby()
        {
            SceneLoader.LoadLobbyScene();
            Do("wait 2");
        }

        public static QuizMaster.User User(string account = "g1") =>
            Master.Users.Values.Single(u => u.PlatformId == account);
    }
}
