/*
 * Asks to equip an avatar for a user as two 32-bit ints, user id then avatar id, written and read
 * in the same order; swapping either pair of lines would silently swap the two values.
 */
using IxnoTec.Lib.Util;
using Barebones.Networking;

namespace IxnoTec.Protocol
{
    public class EquipAvatarPacket : SerializablePacket
    {
        public int UserId;
        public int AvatarId;

        public EquipAvatarPacket()
        {
        }

        public override void FromBinaryReader(EndianBinaryReader reader)
        {
            UserId = reader.ReadInt32();
            AvatarId = reader.ReadInt32();
        }

        public override void ToBinaryWriter(EndianBinaryWriter writer)
        {
            writer.Write(UserId);
            writer.Write(AvatarId);
        }
    }
}
