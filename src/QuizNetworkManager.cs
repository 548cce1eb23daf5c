/*
 * Spawns a player object for each account that joins the master-server game room. Once the room is
 * full, it starts the match: it pairs the two players, waits a second, marks the room private and
 * switches the server to the game scene, which QuizGameServerController is waiting for. A player
 * leaving aborts the running game through the controller instance. The remaining methods
 * disconnect every player or tear down the network objects.
 */
using Barebones.MasterServer;
using IxnoTec.Server.Modules;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class QuizNetworkManager : NetworkManager {

    #region Instance
    public static QuizNetworkManager Instance;
    public static QuizPlayerController LocalPlayer;
    private QuizPlayerController[] players;
    #endregion Instance

    public UnetGameRoom GameRoom;

    #region MSF

    private void Awake()
    {
        Instance = this;
        // Without a GameRoom the room events stay unsubscribed, so no players are ever spawned.
        if (!GameRoom)
        {
            Debug.LogError("Game Room property is not set on NetworkManager");
            return;
        }
        GameRoom.PlayerJoined += OnPlayerJoined;
        GameRoom.PlayerLeft += OnPlayerLeft;
    }

    private void OnPlayerJoined(UnetMsfPlayer UnetPlayer)
    {
        int count = GameRoom.GetPlayers().Count;
        GameObject playerObj = Instantiate(playerPrefab);
        // PlayerId comes from the room's account data; the game controller later uses it to key
        // results and readiness.
        playerObj.GetComponent<QuizPlayerController>().PlayerId = UnetPlayer.AccountInfo.UserId;
        QuizGameServerController.GameStatus = string.Format("Player joined. {0} players in room.", count);
        // The room's current player count is used as the player controller id.
        NetworkServer.AddPlayerForConnection(UnetPlayer.Connection, playerObj, (short)count);
        if (GameRoom.GetPlayers().Count == GameRoom.MaxPlayers)
        {
            StartCoroutine(InitGame());
        }
        return;
    }

    private void OnPlayerLeft(UnetMsfPlayer UnetPlayer)
    {
        QuizGameServerController.Instance.StartCoroutine(QuizGameServerController.Instance.AbortGame("OnPlayerLeft was called in QuizNetworkManager.cs."));
    }

    private IEnumerator InitGame()
    {
        if (GameRoom.GetPlayers().Count < GameRoom.MaxPlayers)
        {
            yield break;
        }
        QuizGameServerController.GameStatus = "InitGame started";

        players = FindObjectsOfType<QuizPlayerController>();

        // Each player stores the other as its opponent. This makes each client cancel its
        // singleplayer fallback and send its profile.
        players[0].SendPlayerData(players[1]);
        players[1].SendPlayerData(players[0]);

        // The room is checked again after a second. If someone left in the meantime, clients
        // restart their fallback countdown instead of loading the game scene.
        yield return new WaitForSeconds(1f);

        if (GameRoom.GetPlayers().Count == GameRoom.MaxPlayers)
        {
            QuizGameServerController.GameStatus = "Loading scene";
            Msf.Client.UserModule.SetGamePrivate(GameRoom.RoomId, error =>
            {
                if (error != null)
                {
                    Debug.LogError("[InitGame] Error, while trying to set room private: " + error);
                    return;
                }
                // Runs only on success; this scene change is what triggers the game controller's
                // setup.
                ServerChangeScene(SceneLoader.GameSceneName);
            });
            
        }
        else
        {
            QuizGameServerController.GameStatus = "InitGame failed, aborting";
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i])
                {
                    players[i].ServerMessage(new string[] { "Restart AI Countdown" });
                }
            }
        }
    }

    public override void OnServerDisconnect(NetworkConnection connection)
    {
        base.OnServerDisconnect(connection);
        // Forwards the disconnect to the room as well as handling it in the base class.
        GameRoom.ClientDisconnected(connection);
    }
    #endregion MSF

    #region Close

    public void DisconnectAllPlayers()
    {
        foreach (QuizPlayerController player in FindObjectsOfType<QuizPlayerController>())
        {
            player.connectionToClient.Disconnect();
        }
    }

    public static void DestroyNetworkObjects(bool destroyController = false)
    {
        // RoomConnector is destroyed only when the caller asks, as both client exit paths do.
        if (destroyController && RoomConnector.Instance)
        {
            Destroy(RoomConnector.Instance.gameObject);
        }
        if (QuizGameServerController.Instance)
        {
            Destroy(QuizGameServerController.Instance.gameObject);
        }
        foreach (QuizPlayerController player in FindObjectsOfType<QuizPlayerController>())
        {
            Destroy(player.gameObject);
        }
        if (Instance)
        {
            Destroy(Instance.gameObject);
        }
    }

    private void OnDestroy()
    {
        GameRoom.PlayerJoined -= OnPlayerJoined;
        GameRoom.PlayerLeft -= OnPlayerLeft;
    }
    #endregion Close
}
