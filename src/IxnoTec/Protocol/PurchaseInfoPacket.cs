/*
 * Reports a completed purchase: the buyer, the purchased item id, the store and transaction id as
 * strings, the counts of raccoons and gloves bought, and two flags for a gold glove and a gold
 * cube. Fields go out as one int, three strings, two ints and two booleans, and FromBinaryReader
 * reads them back in exactly that sequence. Adding a field means inserting it at the same position
 * in both methods, since the stream carries no field names.
 */
using IxnoTec.Lib.Util;
using Barebones.Networking;

namespace IxnoTec.Protocol
{
    public class PurchaseInfoPacket: SerializablePacket
    {
        public int UserId;
        public string PurchasedItemId;
        public string Store;
        public string TransactionId;
        public int BuyedRaccoons;
        public int BuyedGloves;
        public bool IsGoldGloveBuyed;
        public bool IsGoldCubeBuyed;

        public PurchaseInfoPacket()
        {
        }

        public override void FromBinaryReader(EndianBinaryReader reader)
        {
            UserId = reader.ReadInt32();
            PurchasedItemId = reader.ReadString();
            Store = reader.ReadString();
            TransactionId = reader.ReadString();
            BuyedRaccoons = reader.ReadInt32();
            BuyedGloves = reader.ReadInt32();
            IsGoldGloveBuyed = reader.ReadBoolean();
            IsGoldCubeBuyed = reader.ReadBoolean();
        }

        public override void ToBinaryWriter(EndianBinaryWriter writer)
        {
            writer.Write(UserId);
            writer.Write(PurchasedItemId);
            writer.Write(Store);
            writer.Write(TransactionId);
            writer.Write(BuyedRaccoons);
            writer.Write(BuyedGloves);
            writer.Write(IsGoldGloveBuyed);
            writer.Write(IsGoldCubeBuyed);
        }

        public override string ToString()
        {
            // Renders every field as Name=value pairs inside braces, separated by commas; booleans
            // print as True or False, and a null string appends nothing after its name.
            System.Text.StringBuilder objectBuilder = new System.Text.StringBuilder("{UserId=");
            objectBuilder.Append(UserId.ToString());
            objectBuilder.Append(",PurchasedItemId=");
            objectBuilder.Append(PurchasedItemId);
            objectBuilder.Append(",Store=");
            objectBuilder.Append(Store);
            objectBuilder.Append(",TransactionId=");
            objectBuilder.Append(TransactionId);
            objectBuilder.Append(",BuyedRaccoons=");
            objectBuilder.Append(BuyedRaccoons.ToString());
            objectBuilder.Append(",BuyedGloves=");
            objectBuilder.Append(BuyedGloves.ToString());
            objectBuilder.Append(",IsGoldGloveBuyed=");
            objectBuilder.Append(IsGoldGloveBuyed.ToString());
            objectBuilder.Append(",IsGoldCubeBuyed=");
            objectBuilder.Append(IsGoldCubeBuyed.ToString());
            objectBuilder.Append("}");
            return objectBuilder.ToString();
        }
    }
}
