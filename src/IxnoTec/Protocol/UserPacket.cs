/*
 * Carries the player's profile: ids, glove and raccoon counts, avatar, username and three timers
 * kept as strings. Fields are written and read as four ints then four strings, in the same order
 * on both sides.
 */
using IxnoTec.Lib.Util;
using Barebones.Networking;

namespace IxnoTec.Protocol
{
    public class UserPacket : SerializablePacket
    {
        public int UserId;
        public int Gloves;
        public int Raccoons;
        public int AvatarId;
        public string Username;
        public string BaikohTimer;
        public string GlovesTimer;
        public string DailyBonusTimer;

        public UserPacket()
        {
        }

        public override void FromBinaryReader(EndianBinaryReader reader)
        {
            UserId = reader.ReadInt32();
            Gloves = reader.ReadInt32();
            Raccoons = reader.ReadInt32();
            AvatarId = reader.ReadInt32();
            Username = reader.ReadString();
            BaikohTimer = reader.ReadString();
            GlovesTimer = reader.ReadString();
            DailyBonusTimer = reader.ReadString();
        }

        public override void ToBinaryWriter(EndianBinaryWriter writer)
        {
            writer.Write(UserId);
            writer.Write(Gloves);
            writer.Write(Raccoons);
            writer.Write(AvatarId);
            writer.Write(Username);
            // Each timer falls back to an empty string when null, so an unset timer is sent as an
            // empty string.
            writer.Write(BaikohTimer ?? string.Empty);
            writer.Write(GlovesTimer ?? string.Empty);
            writer.Write(DailyBonusTimer ?? string.Empty);
        }
    }
}
