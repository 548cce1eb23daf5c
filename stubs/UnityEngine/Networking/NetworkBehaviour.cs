// Stand-in for Unity's UNET (UnityEngine.Networking): the server and its clients run in one process, so a
// networked object is the same object on both sides. [Command] and [ClientRpc] are markers only: such calls run
// directly on the object. NetworkServer.AddPlayerForConnection makes an object a player on the server side; it is
// also the local player when its connection belongs to the NetworkManager's own client.
using System;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer { get; internal set; }

        public bool isLocalPlayer { get; internal set; }

        public NetworkConnection connectionToClient { get; internal set; }

        public NetworkConnection connectionToServer { get; internal set; }

        public virtual void OnStartServer() { }

        public virtual void OnStartLocalPlayer() { }
    }
}
