// Stand-in for Unity's UNET (UnityEngine.Networking): the NetworkManager starts the in-process server and its own
// client; the address is not dialled - a client reaches the server of this process that listens on the port.
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;

        public GameObject playerPrefab;
        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public int maxConnections = 4;
        public NetworkClient client;

        // Listens on networkPort and starts the networked objects of the loaded scenes on the server side.
        public bool StartServer()
        {
            singleton = this;
            NetworkServer.Listen(networkPort);
            foreach (NetworkBehaviour behaviour in FindObjectsOfType<NetworkBehaviour>())
            {
                if (behaviour.isServer) continue;
                behaviour.isServer = true;
                behaviour.OnStartServer();
            }
            return true;
        }

        public NetworkClient StartClient()
        {
            singleton = this;
            client = new NetworkClient();
            client.Connect(networkAddress, networkPort);
            return client;
        }

        public void StopClient()
        {
            if (client != null) client.Disconnect();
            client = null;
        }

        public bool IsClientConnected()
        {
            return client != null && client.isConnected;
        }

        // The clients are in this process, so the scene they follow the server into is the same one.
        public virtual void ServerChangeScene(string newSceneName)
        {
            SceneManager.LoadScene(newSceneName);
        }

        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            NetworkServer.DestroyPlayersForConnection(conn);
        }
    }
}
