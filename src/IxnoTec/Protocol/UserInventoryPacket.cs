/*
 * Carries a user's booster inventory: user id, PlatformId and a list of boosters with id, count,
 * name and price. Wire order is int, string, then the booster list as one JsonHelper string.
 * FromBinaryReader reads the same order and swaps in a new list. ToString prints a multi-line,
 * tab-indented form with each booster on its own line.
 */
using System;
using System.Text;
using IxnoTec.Lib.Util;
using Barebones.Networking;
using System.Collections.Generic;

namespace IxnoTec.Protocol
{
    public class UserInventoryPacket : SerializablePacket
    {
        public int UserId;
        public string PlatformId;
        public List<Booster> Boosters;

        /// <summary>
        /// Constructor All Values No Set
        /// </summary>
        public UserInventoryPacket()
        {
            // Defaults let a freshly built packet be written or logged: Boosters.ToArray and
            // Boosters.Count need a non-null list, and PlatformId starts empty rather than null.
            UserId = 0;
            PlatformId = string.Empty;
            Boosters = new List<Booster>();
        }

        public override void FromBinaryReader(EndianBinaryReader reader)
        {
            UserId = reader.ReadInt32();
            PlatformId = reader.ReadString();
            Boosters = new List<Booster>(JsonHelper.GetJsonArray<Booster>(reader.ReadString()));
        }

        public override void ToBinaryWriter(EndianBinaryWriter writer)
        {            
            writer.Write(UserId);
            writer.Write(PlatformId);
            writer.Write(JsonHelper.ArrayToJson<Booster>(Boosters.ToArray()));
        }

        public override string ToString()
        {
            StringBuilder objectBuilder = new StringBuilder("\n{\n\tUserId=");
            objectBuilder.Append(UserId);
            objectBuilder.Append(",\n\tPlatformId=");
            objectBuilder.Append(PlatformId);

            objectBuilder.Append(",\n\tBoosters=[");
            // Texts are collected into an array so string.Join adds commas only between boosters;
            // each booster's text begins with its own newline and two tabs.
            string[] boosters = new string[Boosters.Count];
            for (int i = 0; i < Boosters.Count; i++)
            {
                boosters[i] = Boosters[i].ToString();
            }
            objectBuilder.Append(string.Join(",", boosters));
            objectBuilder.Append("\n\t]\n}"); 
            return objectBuilder.ToString();
        }        

        /// <summary>
        /// Shares its name with the daily reward booster but is a separate nested type that adds
        /// name and price, so the two types cannot stand in for each other when parsing.
        /// </summary>
        [Serializable]
        public class Booster
        {
            public int BoosterId;
            public int Count;
            public string Name;
            public int Price;

            public Booster()
            {
            }

            public override string ToString()
            {
                StringBuilder objectBuilder = new StringBuilder("\n\t\t{BoosterId=");
                objectBuilder.Append(BoosterId);
                objectBuilder.Append(",Count=");
                objectBuilder.Append(Count);
                objectBuilder.Append(",Name=");
                objectBuilder.Append(Name);
                objectBuilder.Append(",Price=");
                objectBuilder.Append(Price);
                objectBuilder.Append("}");
                return objectBuilder.ToString();
            }
        }
    }
}
