/*
 * Holds one scene-wide connector that subclasses implement. Awake registers the newest instance
 * and OnDestroy clears the registration, so destroying any connector leaves Instance null even if
 * another one registered later. The static Connect stores the access packet and hands it to that
 * instance's ConnectToGame.
 */
using Barebones.Logging;
using UnityEngine;

namespace Barebones.MasterServer
{
    /// <summary>
    /// This class is responsible for connecting to created room,
    /// after a player has received room creation packet
    /// </summary>
    public abstract class RoomConnector : MonoBehaviour
    {
        /// <summary>
        /// The packet is static so subclasses can read the last packet passed to Connect after the
        /// call.
        /// </summary>
        protected static RoomAccessPacket AccessData;
        public static RoomConnector Instance;

        /// <summary>
        /// Called when we should connect to the game,
        /// access packet was received from the server
        /// </summary>
        /// <param name="access"></param>
        public abstract void ConnectToGame(RoomAccessPacket access);

        public delegate void RoomConnectHandler(bool isSuccessful);

        protected virtual void Awake()
        {
            Instance = this;
        }

        protected virtual void OnDestroy()
        {
            Instance = null;
        }

        /// <summary>
        /// Connect to a room with access data provided
        /// </summary>
        /// <param name="packet"></param>
        public static void Connect(RoomAccessPacket packet)
        {
            // With no connector registered, only an error is logged and AccessData keeps its
            // previous value.
            if (Instance == null)
            {
                Logs.Error("Failed to connect to game server. No Game Connector was found in the scene");
                return;
            }

            AccessData = packet;
            Instance.ConnectToGame(packet);
        }
    }
}
