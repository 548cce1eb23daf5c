/*
 * Watches a game server's room and quits the application when the room is no longer worth keeping.
 * Start subscribes to the room's join and leave events and starts five coroutines, each checking
 * one condition: registration, first arrival, emptiness, master connection and total lifetime.
 * Events and periodic reports append to a history list, which Death writes out in full with the
 * cause just before stopping the coroutines and quitting.
 */
using NLog;
using System.Collections;
using System.Collections.Generic;
using Barebones.MasterServer;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuizRoomTerminator : MonoBehaviour {

    public static QuizRoomTerminator Instance;
    private NLog.Logger Logger;
    /// <summary>
    /// Collected in memory and logged only by Death, so the log shows the whole room story at once.
    /// </summary>
    private List<string> history;
    private UnetGameRoom room;
    /// <summary>
    /// Seconds since Start, recomputed from timer, which holds Time.time at Start.
    /// </summary>
    private int lifetime;
    private int playersJoined;
    private int playersLeft;
    private float timer;

    private const int registrationTimeout = 30; // Секунд.
    private const int firstPlayerTimeout = 45; // Секунд.
    private const int roomCheckPeriod = 60; // Секунд.
    private const int connectionCheckDelay = 10; // Секунд.
    private const int connectionCheckPeriod = 10; // Секунд.
    /// <summary>
    /// 900 seconds; maxLifetime is 1800.
    /// </summary>
    private const int debugLogPeriod = 15 * roomCheckPeriod; // Секунд.
    private const int maxLifetime = 30 * roomCheckPeriod; // Секунд.

    private void Start () {
        Instance = this;
        Logger = NLog.LogManager.GetLogger(GetType().Name);
        history = new List<string>();
        room = QuizNetworkManager.Instance.GameRoom;
        timer = Time.time;
        room.PlayerLeft += OnPlayerLeft;
        room.PlayerJoined += OnPlayerJoined;

        StartCoroutine(StartRegistrationTimeout());

        StartCoroutine(StartFirstPlayerTimeout());

        StartCoroutine(StartRoomEmptyCheck());

        StartCoroutine(StartWaitingForConnectionLost());

        StartCoroutine(PeriodicLogMessage());
    }

    private void OnPlayerJoined(UnetMsfPlayer obj) {
        
        playersJoined++;
        history.Add(string.Format("Player joined. Peer: {0}. {1} players in room.", obj.AccountInfo.PeerId, room.GetPlayers().Count));
    }

    private void OnPlayerLeft(UnetMsfPlayer obj) {
        
        playersLeft++;
        history.Add(string.Format("Player left. Peer: {0}. {1} players in room.", obj.AccountInfo.PeerId, room.GetPlayers().Count));

        // The last player leaving ends the room at once, without waiting for the next interval
        // check.
        if (room.GetPlayers().Count == 0) {
            Death("last player left."); 
        }
    }

    private IEnumerator StartRegistrationTimeout() {
        yield return new WaitForSeconds(registrationTimeout);

        if (!room.IsRoomRegistered) {
            Death("registration failed.");
        }
    }

    private IEnumerator StartFirstPlayerTimeout() {
        yield return new WaitForSeconds(firstPlayerTimeout);

        if (playersJoined == 0) {
            Death("first player didn't show up.");  
        }
    }

    private IEnumerator StartRoomEmptyCheck() {
        while (true) {
            // Runs every 60 seconds from Start, so the first check comes at 60 seconds, after the
            // 45-second first-player timeout.
            yield return new WaitForSeconds(roomCheckPeriod);

            if (room.GetPlayers().Count == 0) {
                Death("room is empty at the moment of an interval check.");
            }
        }
    }

    private IEnumerator StartWaitingForConnectionLost() {
        // The first check happens 20 seconds after Start: the 10-second delay plus one 10-second
        // period, then every 10 seconds.
        yield return new WaitForSeconds(connectionCheckDelay);

        while (true) {
            yield return new WaitForSeconds(connectionCheckPeriod);

            if (!Msf.Connection.IsConnected) {
                 Death("no connection to master.");
            }
        }
    }

    private IEnumerator PeriodicLogMessage() {
        while (true) {
            yield return new WaitForSeconds(debugLogPeriod);
            // Dividing by roomCheckPeriod (60) gives whole minutes; 1805 seconds reports 30
            // minutes.
            lifetime = (int)(Time.time - timer);
            history.Add(string.Format("GameServer stuck in {0}. Lifetime is {1} minutes.", SceneManager.GetActiveScene().name, lifetime / roomCheckPeriod));
            history.Add(string.Format("{0} players joined room. {1} players left room. Currently {2} players in room. Current game status: {3}.", 
            playersJoined, playersLeft, room.GetPlayers().Count, QuizGameServerController.GameStatus));

            // Checked only on these 15-minute ticks, so the 30-minute limit is met at the second
            // tick, around 1800 seconds.
            if (lifetime >= maxLifetime) {
                Death("too huge lifetime.");
            }
        }
    }

    public void Death(string cause) {
        var roomId = room.RoomId;
        lifetime = (int) (Time.time - timer);
        Logger.Debug("Room ID: {0}. Room termination log.", roomId);
        for (int i = 0; i < history.Count; i++) {
            Logger.Debug("Room ID: {0}. {1}", roomId, history[i]);
        }
        Logger.Debug("Room ID: {0}. Terminating GameServer. Reason: {1}", roomId, cause);
        // Minutes and remaining seconds: a lifetime of 125 seconds prints 2 min 5 sec.
        Logger.Debug("Room ID: {0}. Dying in {1}. Lifetime is {2} min {3} sec.", roomId, SceneManager.GetActiveScene().name, lifetime / roomCheckPeriod, lifetime % roomCheckPeriod);
        StopAllCoroutines();
        Application.Quit();
    }
}
