// Part of the start (Host/): builds "Lobby Subscene" in code - the game room of a multiplayer duel: the network
// manager with its Barebones room, the player prefab and the game-server controller with the room terminator.
// A client loads it beside the lobby; a game server (the start's --server) loads it alone and starts the server.
using Barebones.MasterServer;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    public static class LobbySubscene
    {
        public static void Build()
        {
            // The game server's own connection to the master (a client keeps the one from the login scene).
            Add<QuizConnectionToMaster>(Obj("Connection To Master", null, false), c =>
            {
                c.ConnectToLocalHost = true;
                c.ConnectOnStart = true;
                c.AutoReconnect = true;
            });

            var network = Obj("Network Manager", null, false);
            var room = Add<UnetGameRoom>(network);
            Add<QuizNetworkManager>(network, n =>
            {
                n.GameRoom = room;
                var player = Engine.CreatePrefab("Player");
                player.AddComponent<QuizPlayerController>();
                n.playerPrefab = player;
            });

            var server = Obj("Game Server", null, false);
            Add<QuizGameServerController>(server);
            Add<QuizRoomTerminator>(server, t => t.enabled = false);
        }
    }
}
