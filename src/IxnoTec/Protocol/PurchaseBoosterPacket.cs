/*
 * Requests a booster purchase for one user, sent as two 32-bit ints in the order user id, booster
 * id, which the reader mirrors exactly.
 */
using IxnoTec.Lib.Util;
using Barebones.Networking;
using System.Text;

namespace IxnoTec.Protocol
{
    public class PurchaseBoosterPacket: SerializablePacket
    {
        public int UserId;
        public int BoosterId;

        public PurchaseBoosterPacket()
        {
        }

        public override void FromBinaryReader(EndianBinaryReader reader)
        {
            UserId = reader.ReadInt32();
            BoosterId = reader.ReadInt32();
        }

        public override void ToBinaryWriter(EndianBinaryWriter writer)
        {
            writer.Write(UserId);
            writer.Write(BoosterId);
        }

        public override string ToString()
        {
            // Builds a one-line log form; for example UserId 7 and BoosterId 3 give
            // {UserId=7,BoosterId=3}.
            StringBuilder objectBuilder = new StringBuilder("{UserId=");
            objectBuilder.Append(UserId.ToString());
            objectBuilder.Append(",BoosterId=");
            objectBuilder.Append(BoosterId);            
            objectBuilder.Append("}");
            return objectBuilder.ToString();
        }
    }
}
