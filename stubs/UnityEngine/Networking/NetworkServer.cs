// Stand-in for Unity's UNET (UnityEngine.Networking): the server, clients and connections of one process.
// A message sent on a connection reaches the handler registered for its type on the next frame (Engine.Post);
// a disconnect reaches NetworkManager.OnServerDisconnect the same way.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public abstract class MessageBase
    {
    }

    public class NetworkMessage
    {
        public NetworkConnection conn;
        internal MessageBase message;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            // Unlike UNET, which reads a fresh TMsg out of the message bytes, this hands back the
            // very object the sender passed to Send, so a change made by either side shows on the
            // other, and a message of another type throws InvalidCastException.
            return (TMsg)message;
        }
    }

    public class NetworkConnection
    {
        public int connectionId;
        internal NetworkConnection peer;
        internal bool onServer;
        internal bool dropped;
        internal readonly List<GameObject> players = new List<GameObject>();

        public bool isConnected { get; internal set; }

        // Only the server takes messages here (nothing registers client handlers).
        public virtual bool Send(short msgType, MessageBase msg)
        {
            if (!isConnected) return false;
            NetworkConnection to = peer;
            Engine.Post(() =>
            {
                NetworkMessageDelegate handler;
                if (to.isConnected && to.onServer && NetworkServer.handlers.TryGetValue(msgType, out handler))
                    handler(new NetworkMessage { conn = to, message = msg });
            });
            return true;
        }

        public void Disconnect()
        {
            dropped = true;
            if (!isConnected) return;
            NetworkConnection serverSide = onServer ? this : peer;
            isConnected = false;
            peer.isConnected = false;
            Engine.Post(() => NetworkServer.Disconnected(serverSide));
        }
    }

    public class NetworkClient
    {
        public NetworkConnection connection { get; private set; }

        public bool isConnected { get { return connection != null && connection.isConnected; } }

        // Connected on a following frame when a server of this process listens on serverPort; else it stays unconnected.
        public void Connect(string serverIp, int serverPort)
        {
            NetworkConnection conn = connection = new NetworkConnection();
            Engine.Post(() => NetworkServer.Accept(conn, serverPort));
        }

        public void Disconnect()
        {
            if (connection != null) connection.Disconnect();
        }
    }

    public static class NetworkServer
    {
        internal static readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        private static readonly List<NetworkConnection> connections = new List<NetworkConnection>();
        private static int listenPort;
        private static int lastConnectionId;

        public static bool active { get; private set; }

        internal static bool Listen(int serverPort)
        {
            connections.Clear();
            listenPort = serverPort;
            active = true;
            return true;
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            // Any msgType is taken here, and a second handler for a type replaces the first; UNET
            // refuses the types up to MsgType.InternalHighest, which it keeps for its own
            // messages.
            handlers[msgType] = handler;
        }

        // Makes player the player object of conn on the server side, and the local player when conn is the
        // connection of the NetworkManager's own client.
        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            if (conn == null || player == null) return false;
            conn.players.Add(player);
            NetworkManager manager = NetworkManager.singleton;
            bool local = conn.peer != null && manager && manager.client != null && manager.client.connection == conn.peer;
            foreach (NetworkBehaviour behaviour in player.GetComponents<NetworkBehaviour>())
            {
                behaviour.isServer = true;
                behaviour.connectionToClient = conn;
                behaviour.OnStartServer();
                if (!local) continue;
                behaviour.isLocalPlayer = true;
                behaviour.connectionToServer = conn.peer;
                behaviour.OnStartLocalPlayer();
            }
            return true;
        }

        public static void DestroyPlayersForConnection(NetworkConnection conn)
        {
            foreach (GameObject player in conn.players)
                if (player) Object.Destroy(player);
            conn.players.Clear();
        }

        internal static void Accept(NetworkConnection clientSide, int port)
        {
            if (!active || port != listenPort || clientSide.dropped) return;
            var serverSide = new NetworkConnection { connectionId = ++lastConnectionId, peer = clientSide, onServer = true, isConnected = true };
            clientSide.connectionId = serverSide.connectionId;
            clientSide.peer = serverSide;
            clientSide.isConnected = true;
            connections.Add(serverSide);
        }

        internal static void Disconnected(NetworkConnection serverSide)
        {
            if (!connections.Remove(serverSide)) return;
            if (NetworkManager.singleton) NetworkManager.singleton.OnServerDisconnect(serverSide);
        }
    }
}
