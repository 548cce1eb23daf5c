/*
 * Stand-in for the Barebones master-server framework's scene pieces (MasterServerBehaviour and the UNET game
 * room with its players and connector), written from the calls in src/. MasterServerBehaviour starts the
 * in-process master stand-in (stubs/MasterServer); a game room registers with it through Msf.Connection once
 * its network server runs, and admits a player whose access token the master confirms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Barebones.Networking;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;
using UnityEngine.SceneManagement;

namespace Barebones.MasterServer
{
    public class MasterServerBehaviour : MonoBehaviour
    {
        /// <summary>
        /// The running master's state (users, games, rooms), or null when none runs.
        /// </summary>
        public static QuizMaster Master { get { return QuizMaster.Running; } }

        public static bool IsMasterRunning { get { return QuizMaster.Running != null; } }

        public void StartServer(int port)
        {
            QuizMaster.Start(port);
        }
    }

    public class UnetMsfPlayer
    {
        public readonly NetworkConnection Connection;
        public readonly AccountInfoPacket AccountInfo;

        public UnetMsfPlayer(NetworkConnection connection, AccountInfoPacket accountInfo)
        {
            Connection = connection;
            AccountInfo = accountInfo;
        }
    }

    public abstract class UnetRoomConnector : RoomConnector
    {
        public static RoomAccessPacket RoomAccess;
    }

    public class UnetGameRoom : MonoBehaviour
    {
        public const short AccessMsgType = 1000;

        public int MaxPlayers = 2;
        public int RoomId { get; private set; }
        public bool IsRoomRegistered { get; private set; }
        public event Action<UnetMsfPlayer> PlayerJoined;
        public event Action<UnetMsfPlayer> PlayerLeft;

        private readonly Dictionary<int, UnetMsfPlayer> players = new Dictionary<int, UnetMsfPlayer>();

        public Dictionary<int, UnetMsfPlayer> GetPlayers()
        {
            return players;
        }

        private void Start()
        {
            NetworkServer.RegisterHandler(AccessMsgType, OnAccessReceived);
            StartCoroutine(RegisterRoom());
        }

        private IEnumerator RegisterRoom()
        {
            while (!NetworkServer.active || !Msf.Connection.IsConnected)
                yield return null;

            var network = FindObjectOfType<NetworkManager>();
            var options = new RoomOptionsPacket
            {
                MaxPlayers = MaxPlayers,
                RoomIp = network.networkAddress,
                RoomPort = network.networkPort,
                SceneName = SceneManager.GetActiveScene().name
            };
            Msf.Connection.SendMessage((short)MsfOpCodes.RegisterRoom, options, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Logs.Error("Failed to register the room: " + response.AsString("Unknown error"));
                    return;
                }
                RoomId = response.AsInt();
                IsRoomRegistered = true;
            });
        }

        private void OnAccessReceived(NetworkMessage message)
        {
            var connection = message.conn;
            var access = new RoomAccessPacket { RoomId = RoomId, Token = message.ReadMessage<StringMessage>().value };
            Msf.Connection.SendMessage((short)MsfOpCodes.ValidateRoomAccess, access, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Logs.Error("Room access refused: " + response.AsString("Unknown error"));
                    connection.Disconnect();
                    return;
                }
                var player = new UnetMsfPlayer(connection, response.Deserialize(new AccountInfoPacket()));
                players[connection.connectionId] = player;
                if (PlayerJoined != null) PlayerJoined(player);
            });
        }

        public void ClientDisconnected(NetworkConnection connection)
        {
            UnetMsfPlayer player;
            if (!players.TryGetValue(connection.connectionId, out player))
                return;
            players.Remove(connection.connectionId);
            Msf.Connection.SendMessage((short)MsfOpCodes.PlayerLeftRoom, RoomId + " " + player.AccountInfo.PeerId);
            if (PlayerLeft != null) PlayerLeft(player);
        }
    }

    public class RoomOptionsPacket : SerializablePacket
    {
        public int MaxPlayers;
        public string RoomIp;
        public int RoomPort;
        public string SceneName;

        public override void ToBinaryWriter(EndianBinaryWriter writer)
        {
            writer.Write(MaxPlayers);
            writer.Write(RoomIp);
            writer.Write(RoomPort);
            writer.Write(SceneName);
        }

        public override void FromBinaryReader(EndianBinaryReader reader)
        {
            MaxPlayers = reader.ReadInt32();
            RoomIp = reader.ReadString();
            RoomPort = reader.ReadInt32();
            SceneName = reader.ReadString();
        }
    }
}
