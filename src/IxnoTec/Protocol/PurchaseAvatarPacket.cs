/*
 * Carries a user id and an avatar id as two 32-bit integers. They are read back in the same order
 * they are written, UserId first.
 */
using Barebones.Networking;

namespace IxnoTec.Protocol
{
    public class PurchaseAvatarPacket : SerializablePacket
    {
        public int UserId;
        public int AvatarId;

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
