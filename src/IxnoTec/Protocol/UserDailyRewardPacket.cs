/*
 * Sends the daily reward state: a 64-bit Timer followed by the boosters granted, each an id with a
 * count. The list crosses the wire as one JsonHelper string. Reading replaces Boosters with a
 * fresh list built from the parsed array, so a list object obtained from this packet earlier is
 * left unchanged.
 */
using System;
using IxnoTec.Lib.Util;
using Barebones.Networking;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace IxnoTec.Protocol
{
    public class UserDailyRewardPacket : SerializablePacket
    {
        public long Timer;
        public List<Booster> Boosters;

        public UserDailyRewardPacket()
        {
            // Starting with an empty list lets ToBinaryWriter and ToString run on a new packet
            // without a null check.
            Boosters = new List<Booster>();
        }

        public override void FromBinaryReader(EndianBinaryReader reader)
        {
            Timer = reader.ReadInt64();
            Boosters = new List<Booster>(JsonHelper.GetJsonArray<Booster>(reader.ReadString()));
        }

        public override void ToBinaryWriter(EndianBinaryWriter writer)
        {
            writer.Write(Timer);
            writer.Write(JsonHelper.ArrayToJson<Booster>(Boosters.ToArray()));
        }

        public override string ToString()
        {
            StringBuilder objectBuilder = new StringBuilder("\n{\n\tTimer=");
            objectBuilder.Append(Timer);

            objectBuilder.Append("\n\tBoosters=[");
            // Each booster's text is collected first so string.Join places commas only between
            // entries; an empty list prints Boosters=[ followed directly by the closing lines.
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
        /// Only an id and a count here; marked Serializable so attribute-driven serializers such as
        /// Unity's JsonUtility pick up its public fields.
        /// </summary>
        [System.Serializable]
        public class Booster
        {
            public int BoosterId;
            public int Count;

            public Booster()
            {
            }

            public override string ToString()
            {
                StringBuilder objectBuilder = new StringBuilder("\n\t\t{BoosterId=");
                objectBuilder.Append(BoosterId);
                objectBuilder.Append(",Count=");
                objectBuilder.Append(Count);
                objectBuilder.Append("}");
                return objectBuilder.ToString();
            }
        }
    }
}
