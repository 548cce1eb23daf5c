/*
 * Loads a game room's scene, connects the scene's QuizNetworkManager client to the room's address
 * and sends the access token once connected. One coroutine, held in a static field, drives the
 * whole connection. A timeout or a later disconnect destroys this object and returns to login, and
 * StopConnection lets other code end that coroutine and the client.
 */
using System.Collections;
using Barebones.Logging;
using Barebones.MasterServer;
using UnityEngine;
using UnityEngine.Networking.NetworkSystem;
using UnityEngine.SceneManagement;

public class QuizRoomConnector : RoomConnector
{
    public LogLevel LogLevel = LogLevel.Warn;
    public BmLogger Logger = Msf.Create.Logger(typeof (UnetRoomConnector).Name);
    private const float connectionTimeout = 5f;
    private static Coroutine WaitConnectionCoroutine;

    /// <summary>
    /// Keeps one connector across scene loads: a second copy destroys itself and returns before
    /// base.Awake, so it never runs the base setup.
    /// </summary>
    protected override void Awake() {
        if (Instance) {
            Destroy( gameObject );
            return;
        }

        DontDestroyOnLoad( gameObject );

        base.Awake();

        Logger.LogLevel = LogLevel;
    }

    public override void ConnectToGame( RoomAccessPacket access ) {
        SceneLoader.LoadScene( access.SceneName );
        // Stopping any earlier wait loop means only one coroutine ever sends a token or reacts to
        // a disconnect.
        if (WaitConnectionCoroutine != null)
            StopCoroutine( WaitConnectionCoroutine );

        WaitConnectionCoroutine = StartCoroutine( this.WaitForConnection( access ) );
    }

    public IEnumerator WaitForConnection( RoomAccessPacket access ) {

        // Polls each frame until the manager instance exists; nothing below runs before then.
        while (!QuizNetworkManager.Instance) {
            yield return null;
        }

        var network = QuizNetworkManager.Instance;
        network.maxConnections = 999;

        Logger.Debug( "Trying to connect to server at address: " + access.RoomIp + ":" + access.RoomPort );

        if (!network.IsClientConnected()) {
            network.networkAddress = access.RoomIp;
            network.networkPort = access.RoomPort;

            network.StartClient();
        }

        Logger.Debug( "Connecting to game server... " + network.networkAddress + ":" + network.networkPort );

        // Give it 5 seconds to connect, if it fails, drop the connection
        var timeUntilTimeout = connectionTimeout;

        // Frame time is subtracted from the 5-second budget; at 60 fps that is about 300 frames
        // before it goes negative and the connector gives up.
        while (!network.IsClientConnected()) {
            yield return null;

            timeUntilTimeout -= Time.deltaTime;

            if (timeUntilTimeout >= 0) continue;

            Logger.Warn( "Client failed to connect to game server: " + access );

            Disconnect();

            yield break;
        }

        Logger.Info( "Connected to game server, about to send access" );

        // The token is sent once, as a string under UnetGameRoom.AccessMsgType.
        network.client.connection.Send( UnetGameRoom.AccessMsgType, new StringMessage( access.Token ) );

        // Wait while we are connected
        while (network.IsClientConnected()) {
            yield return null;
        }

        // We reach here if we are not connected anymore
        Disconnect();
    }

    /// <summary>
    /// Static, so it goes through Instance to stop the coroutine; the client is stopped only if the
    /// manager exists and is connected.
    /// </summary>
    public static void StopConnection() {
        if (WaitConnectionCoroutine != null)
            Instance.StopCoroutine( WaitConnectionCoroutine );

        if (QuizNetworkManager.Instance && QuizNetworkManager.Instance.IsClientConnected())
            QuizNetworkManager.Instance.StopClient();
    }

    /// <summary>
    /// Destroying this object also ends its coroutines.
    /// </summary>
    private void Disconnect() {
        Destroy( gameObject );
        SceneLoader.LoadLoginScene();
    }
}
