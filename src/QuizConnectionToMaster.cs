/*
 * Keeps one persistent component that owns the client's connection to the master server, choosing
 * its address and calling connect on a fixed period until the socket reports connected. Awake
 * keeps a single instance alive across scene loads. Start picks the server IP, subscribes to the
 * socket's events and optionally starts the retry loop. The disconnect handler clears IsConnected
 * and, when AutoReconnect is set, starts the same loop again.
 */
using System.Collections;
using Barebones.Logging;
using Barebones.MasterServer;
using Barebones.Networking;
using UnityEngine;

public class QuizConnectionToMaster : MonoBehaviour
{
    public static QuizConnectionToMaster Instance;
    public string RemoteIP;

    public BmLogger Logger = Msf.Create.Logger(typeof(Component).Name);
    private string LocalIP = "127.0.0.1";
    private string ServerIP;

    [Header("Connection")]
    public bool ConnectToLocalHost;
    public bool ConnectOnStart;
    public int ServerPort = 5000;
    public bool AutoReconnect;

    public float ConnectionPeriod = 2f;

    public bool IsConnected = false;

    IClientSocket connection;

    private void Awake()
    {
        // A second copy destroys its own game object, so Instance keeps pointing at the first one.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Instance = this;

        Logger.LogLevel = LogLevel.Info;
        IsConnected = false;
    }

    private void Start()
    {
        connection = GetConnection();

        connection.Connected += OnConnected;
        connection.Disconnected += OnDisconnected;

        // Set server IP
        if (Msf.Args.IsProvided(Msf.Args.Names.MasterIp))
        {
            // A master IP given in the command-line arguments overrides both inspector choices.
            ServerIP = Msf.Args.MasterIp;
        }
        else
        {
            ServerIP = ConnectToLocalHost ? LocalIP : RemoteIP;
        }

        if (ConnectOnStart)
            StartCoroutine(StartConnection());
    }

    /// <summary>
    /// This coroutine launches endless loop to
    /// connect to server
    /// </summary>
    private IEnumerator StartConnection()
    {
        yield return new WaitForSeconds(0.2f);
        while (true)
        {
            // Waits one frame before each check, so the loop ends as soon as the socket reports
            // connected.
            yield return null;

            if (connection.IsConnected)
                break;

            if (connection.IsConnecting)
            {
                Logger.Debug("Trying to connect to server at: " + ServerIP + ":" + ServerPort);
            }
            else
            {
                Logger.Debug("Connecting to server at: " + ServerIP + ":" + ServerPort);
            }

            // Connect is called again every ConnectionPeriod seconds (2 by default), even while an
            // earlier attempt is still in progress.
            connection.Connect(ServerIP, ServerPort);
            yield return new WaitForSeconds(ConnectionPeriod);
        }
    }

    private void OnConnected()
    {
        Logger.Info("Connected to: " + ServerIP + ":" + ServerPort);
        IsConnected = true;
    }

    private void OnDisconnected()
    {
        Logger.Info("Disconnected from current server.");
        IsConnected = false;
        // The loop is not restarted while the socket is already connecting.
        if (AutoReconnect)
            if (!connection.IsConnecting)
                StartCoroutine(StartConnection());
    }

    /// <summary>
    /// Virtual so a subclass can supply a different socket; the default is the shared
    /// Msf.Connection.
    /// </summary>
    public virtual IClientSocket GetConnection()
    {
        return Msf.Connection;
    }

    private void OnApplicationQuit()
    {
        connection = GetConnection();
        if (connection != null)
        {
            connection.Disconnect();
        }
    }
}
