/*
 * Stand-in for the networking part of the Barebones master-server framework (Barebones.Networking),
 * written from the calls in src/. A client socket reaches the in-process master stand-in
 * (stubs/MasterServer) on the port it was given; every message crosses as bytes, packets through their
 * own ToBinaryWriter/FromBinaryReader, and every answer comes back on a later frame (UnityEngine.Engine.Post).
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Barebones.MasterServer;
using UnityEngine;

namespace Barebones.Networking
{
    public enum ConnectionStatus { None, Connecting, Connected, Disconnected }

    public enum ResponseStatus { Success, Failed, NotConnected }

    public delegate void ResponseCallback(ResponseStatus status, IncomingMessage response);

    public interface IClientSocket
    {
        ConnectionStatus Status { get; }
        bool IsConnected { get; }
        bool IsConnecting { get; }
        event Action Connected;
        event Action Disconnected;
        event Action<ConnectionStatus> StatusChanged;
        void Connect(string ip, int port);
        void Disconnect();
        void SendMessage(short opCode, ResponseCallback responseCallback = null);
        void SendMessage(short opCode, string data, ResponseCallback responseCallback = null);
        void SendMessage(short opCode, int data, ResponseCallback responseCallback = null);
        void SendMessage(short opCode, SerializablePacket packet, ResponseCallback responseCallback = null);
    }

    /// <summary>
    /// The client end of a connection to the master server that runs in this process.
    /// </summary>
    public class ClientSocket : IClientSocket
    {
        private int port;

        public ConnectionStatus Status { get; private set; }
        public bool IsConnected { get { return Status == ConnectionStatus.Connected && QuizMaster.On(port) != null; } }
        public bool IsConnecting { get { return Status == ConnectionStatus.Connecting; } }
        public event Action Connected;
        public event Action Disconnected;
        public event Action<ConnectionStatus> StatusChanged;

        public void Connect(string ip, int port)
        {
            if (IsConnected || IsConnecting)
                return;
            this.port = port;
            SetStatus(ConnectionStatus.Connecting);
            Engine.Post(() =>
            {
                if (Status != ConnectionStatus.Connecting)
                    return;
                if (QuizMaster.On(port) == null)
                {
                    SetStatus(ConnectionStatus.Disconnected);
                    return;
                }
                SetStatus(ConnectionStatus.Connected);
                if (Connected != null) Connected();
            });
        }

        public void Disconnect()
        {
            var master = QuizMaster.On(port);
            if (master != null) master.Drop(this);
            var wasConnected = Status == ConnectionStatus.Connected;
            SetStatus(ConnectionStatus.Disconnected);
            if (wasConnected && Disconnected != null) Disconnected();
        }

        private void SetStatus(ConnectionStatus status)
        {
            if (Status == status)
                return;
            Status = status;
            if (StatusChanged != null) StatusChanged(status);
        }

        public void SendMessage(short opCode, ResponseCallback responseCallback = null)
        {
            Send(opCode, new byte[0], responseCallback);
        }

        public void SendMessage(short opCode, string data, ResponseCallback responseCallback = null)
        {
            Send(opCode, Encoding.UTF8.GetBytes(data), responseCallback);
        }

        public void SendMessage(short opCode, int data, ResponseCallback responseCallback = null)
        {
            Send(opCode, IncomingMessage.IntBytes(data), responseCallback);
        }

        public void SendMessage(short opCode, SerializablePacket packet, ResponseCallback responseCallback = null)
        {
            Send(opCode, packet.ToBytes(), responseCallback);
        }

        private void Send(short opCode, byte[] data, ResponseCallback responseCallback)
        {
            Engine.Post(() =>
            {
                var master = IsConnected ? QuizMaster.On(port) : null;
                byte[] answer = null;
                var status = master == null ? ResponseStatus.NotConnected : master.Handle(this, opCode, data, out answer);
                if (responseCallback != null) responseCallback(status, new IncomingMessage(answer));
            });
        }
    }

    /// <summary>
    /// A message's bytes as they arrived, read as the receiver expects them.
    /// </summary>
    public class IncomingMessage
    {
        public readonly byte[] Data;

        public IncomingMessage(byte[] data)
        {
            Data = data ?? new byte[0];
        }

        public string AsString(string defaultValue = null)
        {
            return Data.Length == 0 ? defaultValue : Encoding.UTF8.GetString(Data);
        }

        public int AsInt()
        {
            return BinaryPrimitives.ReadInt32BigEndian(Data);
        }

        public T Deserialize<T>(T packet) where T : SerializablePacket
        {
            packet.FromBinaryReader(new EndianBinaryReader(new MemoryStream(Data)));
            return packet;
        }

        public static byte[] IntBytes(int value)
        {
            var bytes = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(bytes, value);
            return bytes;
        }
    }

    public abstract class SerializablePacket
    {
        public abstract void ToBinaryWriter(EndianBinaryWriter writer);

        public abstract void FromBinaryReader(EndianBinaryReader reader);

        public byte[] ToBytes()
        {
            var stream = new MemoryStream();
            ToBinaryWriter(new EndianBinaryWriter(stream));
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Writes values big-endian; a string is its UTF-8 byte count then the bytes.
    /// </summary>
    public class EndianBinaryWriter
    {
        private readonly Stream stream;

        public EndianBinaryWriter(Stream stream)
        {
            this.stream = stream;
        }

        public void Write(byte value) { stream.WriteByte(value); }

        public void Write(bool value) { stream.WriteByte(value ? (byte)1 : (byte)0); }

        public void Write(int value) { stream.Write(IncomingMessage.IntBytes(value)); }

        public void Write(long value)
        {
            var bytes = new byte[8];
            BinaryPrimitives.WriteInt64BigEndian(bytes, value);
            stream.Write(bytes);
        }

        public void Write(string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            Write(bytes.Length);
            stream.Write(bytes);
        }

        public void Write(Dictionary<string, string> dictionary)
        {
            Write(dictionary == null ? 0 : dictionary.Count);
            if (dictionary == null)
                return;
            foreach (var pair in dictionary)
            {
                Write(pair.Key);
                Write(pair.Value);
            }
        }
    }

    public class EndianBinaryReader
    {
        private readonly Stream stream;

        public EndianBinaryReader(Stream stream)
        {
            this.stream = stream;
        }

        private byte[] Read(int count)
        {
            var bytes = new byte[count];
            stream.ReadExactly(bytes);
            return bytes;
        }

        public byte ReadByte() { return Read(1)[0]; }

        public bool ReadBoolean() { return ReadByte() != 0; }

        public int ReadInt32() { return BinaryPrimitives.ReadInt32BigEndian(Read(4)); }

        public long ReadInt64() { return BinaryPrimitives.ReadInt64BigEndian(Read(8)); }

        public string ReadString() { return Encoding.UTF8.GetString(Read(ReadInt32())); }

        public Dictionary<string, string> ReadDictionary()
        {
            var count = ReadInt32();
            var dictionary = new Dictionary<string, string>();
            for (int i = 0; i < count; i++)
                dictionary.Add(ReadString(), ReadString());
            return dictionary;
        }
    }
}
