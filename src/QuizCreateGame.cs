/*
 * Finds or creates a two-player room through the master server's matchmaker and spawners,
 * switching to single-player when an access, spawn or finalization request fails. RequestRooms
 * starts the opponent search and fetches the room list. The first room with a free slot gets an
 * access request; otherwise a spawn is requested and its controller is tracked through status
 * changes. When the spawn reaches Finalized, the completion data supplies a room id, which is then
 * used to request access. The tracked spawn request is the shared state that AbortRequest cancels
 * and that StartSingleplayer clears before loading the game scene.
 */
using System;
using System.Collections.Generic;
using Barebones.MasterServer;
using Barebones.Networking;
using UnityEngine;

public class QuizCreateGame : MonoBehaviour
{
    /// <summary>
    /// Set by each Awake without a duplicate check, so the most recent instance wins.
    /// </summary>
    public static QuizCreateGame Instance;

    /// <summary>
    /// Read from Msf.Connection once, when the component is created.
    /// </summary>
    IClientSocket connection = Msf.Connection;
    private SpawnRequestController request;

    private void Awake()
    {
        Instance = this;
    } 

    public void RequestRooms()
    {
        if (!connection.IsConnected)
        {
            Logs.Error("Tried to request rooms, but no connection was set");
            return;
        }
        // The opponent search starts before the room list is requested; only a Killed spawn stops
        // it again.
        OpponentSearchManager.Instance.StartOpponentSearch();
        FindGamesRequest();
    }

    private void FindGamesRequest()
    {
        var loadingPromise = Msf.Events.FireWithPromise(Msf.EventNames.ShowLoading, "Retrieving Rooms list...");
        Msf.Client.Matchmaker.FindGames(games =>
        {
            loadingPromise.Finish();
            FindGame(games);
        });
    }

    private void FindGame(IEnumerable<GameInfoPacket> data)
    {
        List<GameInfoPacket> games = new List<GameInfoPacket>(data);

        bool isThereAnyGame = false;
        for (int i = 0; i < games.Count; i++)
        {
            // Takes the first room below its player limit; for example, 1 of 2 qualifies and 2 of
            // 2 is skipped. The break makes sure only one access request is sent.
            if (games[i].OnlinePlayers < games[i].MaxPlayers)
            {
                isThereAnyGame = true;
                Debug.Log("Found game with data:\n" + games[i].ToString());
                Msf.Client.Rooms.GetAccess(games[i].Id, OnPassReceived);

                break;
            }
        }

        if (!isThereAnyGame)
        {
            Debug.Log("Creating new room");
            CreateGameRequest();
        }
    }

    /// <summary>
    /// A null packet means access was refused or failed, which triggers the single-player fallback;
    /// on success this method only logs.
    /// </summary>
    private void OnPassReceived(RoomAccessPacket packet, string errorMessage)
    {
        if(packet == null)
        {
            Logs.Error("FindGame null access recieved, error: " + errorMessage);
            StartSingleplayer();
            return;
        }
        Debug.LogWarningFormat("FindGame RoomAccessPacket recieved, scene: {0} room: {1}", packet.SceneName, packet.RoomId);
    }

    private void CreateGameRequest()
    {
        // Asks a spawner for a lobby-subscene room capped at 2 players.
        var spawnOptions = new Dictionary<string, string>
        {
            { MsfDictKeys.MaxPlayers, "2" },
            { MsfDictKeys.SceneName, SceneLoader.LobbySubsceneName }
        };

        Msf.Client.Spawners.RequestSpawn(spawnOptions, string.Empty, (requestController, errorMsg) =>
        {
            // A null controller means the spawn could not start, so the game falls back to
            // single-player.
            if (requestController == null)
            {
                Logs.Error("Failed to create a game: " + errorMsg);
                StartSingleplayer();
                return;
            }

            TrackRequest(requestController);
        });
    }

    private void TrackRequest(SpawnRequestController controller)
    {
        // The previous request is unsubscribed first, so a replaced controller no longer reaches
        // OnStatusChange.
        if (request != null)
            request.StatusChanged -= OnStatusChange;

        if (controller == null)
            return;

        controller.StatusChanged += OnStatusChange;

        request = controller;
    }

    private void OnStatusChange(SpawnStatus status)
    {
        // Logs the tracked request's status as a number out of Finalized's value, reading the
        // field rather than the argument.
        Debug.Log(
          string.Format("Progress: {0}/{1} ({2})", (int)request.Status, (int)SpawnStatus.Finalized, request.Status)
          );

        // If aborted
        if (status < 0)
        {
            Debug.Log("Game creation aborted");
            // Of the negative (aborted) statuses, only Killed also stops the opponent search; the
            // others just log and return.
            if(status == SpawnStatus.Killed)
            {
                OpponentSearchManager.Instance.StopOpponentSearch();
            }
            return;
        }

        if (status == SpawnStatus.Finalized)
        {
            // Finished
            request.GetFinalizationData((data, error) =>
            {
                if (data == null)
                {
                    Logs.Error("Failed to retrieve completion data: " + error);
                    StartSingleplayer();
                    return;
                }

                OnFinalizationDataRetrieved(data);
            });
        }
    }

    private void OnFinalizationDataRetrieved(Dictionary<string, string> data)
    {
        // Make sure we received room id
        if (!data.ContainsKey(MsfDictKeys.RoomId))
            throw new Exception("Game server finalized, but didn't include room id");

        // int.Parse throws if the room id in the data is not numeric.
        var roomId = int.Parse(data[MsfDictKeys.RoomId]);

        // Get room access parameters
        Msf.Client.Rooms.GetAccess(roomId, (packet, error) =>
        {
            if (packet == null)
            {
                Logs.Error("Failed to get access to room: " + error);
                StartSingleplayer();
                return;
            }
            Debug.LogWarningFormat("CreateGame RoomAccessPacket recieved, scene: {0} room: {1}",packet.SceneName,packet.RoomId);
        });
    }
    #region Singleplayer as a fail-safe

    public void AbortRequest()
    {
        // Does nothing when nothing is tracked or once the request has reached Finalized or a
        // later status; otherwise it aborts the request, detaches the handler and clears the
        // field.
        if (request == null || request.Status >= SpawnStatus.Finalized)
            return;

        request.Abort();
        request.StatusChanged -= OnStatusChange;
        request = null;
    }

    public void StartSingleplayer()
    {
        // The pending spawn is cancelled first, so a later status change cannot drive matchmaking
        // after single-player has begun.
        AbortRequest();
        QuizNetworkManager.DestroyNetworkObjects(true);

        // Multiplayer is switched off before the game scene loads.
        MatchDataScript.IsMultiplayer = false;
        SceneLoader.LoadGameScene();
    }

#endregion
}
