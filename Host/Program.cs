// The start (Host/): does the engine's part for the game's scripts - registers the scene builders, runs the
// master-server stand-in, loads the asked scene, runs frames and takes typed commands from standard input.
//   dotnet run --project Host -- [SCENE] [--google ID] [--vk ID] [--prefs FILE] [--users FILE] [--seed N] [--server]
using System;
using System.Globalization;
using Barebones.MasterServer;
using NLog;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public const string MasterSceneName = "Master Scene";
        public const int MasterPort = 5000;

        public static int Main(string[] args)
        {
            string scene = SceneLoader.LoginSceneName;
            bool server = false;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--google": GooglePlayGames.PlayGamesPlatform.AccountId = args[++i]; break;
                    case "--vk": com.playGenesis.VkUnityPlugin.VkApi.AccountId = args[++i]; break;
                    case "--prefs": Engine.PlayerPrefsPath = args[++i]; break;
                    case "--users": QuizMaster.UsersFile = args[++i]; break;
                    case "--seed": UnityEngine.Random.InitState(int.Parse(args[++i], CultureInfo.InvariantCulture)); break;
                    case "--server": server = true; break;
                    default:
                        if (args[i].StartsWith("-"))
                        {
                            Console.Error.WriteLine("unknown setting " + args[i]);
                            return 2;
                        }
                        scene = args[i];
                        break;
                }
            }

            // The game's NLog loggers (the game server's room log) write to standard output too.
            LogManager.Setup().LoadConfiguration(c => c.ForLogger().FilterMinLevel(LogLevel.Debug).WriteToConsole());
            RegisterScenes();
            Start(scene, server);
            var commands = new Commands(Console.Out);
            string line;
            while (!commands.Finished && (line = Console.ReadLine()) != null)
                commands.Execute(line);
            return 0;
        }

        // Every scene the game loads, under the names SceneLoader uses.
        public static void RegisterScenes()
        {
            Engine.RegisterScene(SceneLoader.LoginSceneName, LoginScene.Build);
            Engine.RegisterScene(SceneLoader.LobbySceneName, LobbyScene.Build);
            Engine.RegisterScene(SceneLoader.GameSceneName, GameScene.Build);
            Engine.RegisterScene(SceneLoader.BaikohSceneName, BaikohScene.Build);
            Engine.RegisterScene(SceneLoader.LobbySubsceneName, LobbySubscene.Build);
            Engine.RegisterScene(MasterSceneName, MasterScenes.Build);
        }

        // Runs the master stand-in (unless the master-start screen is asked for, where the typist starts it) and loads
        // the scene; as a game server the room scene is started the way a spawner starts it.
        public static void Start(string scene, bool server)
        {
            if (scene != MasterSceneName)
                StartMaster();
            if (server)
                scene = SceneLoader.LobbySubsceneName;
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
            Engine.Frame(Commands.FrameStep);
            if (server)
                QuizNetworkManager.Instance.StartServer();
        }

        public static void StartMaster()
        {
            var master = new GameObject("Master Server");
            UnityEngine.Object.DontDestroyOnLoad(master);
            master.AddComponent<MasterServerBehaviour>().StartServer(MasterPort);
        }
    }
}
