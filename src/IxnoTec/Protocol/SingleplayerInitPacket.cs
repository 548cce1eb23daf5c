/*
 * Sets up a single-player match with CategoriesList, InitCategories, CategorySide and AIBoosters.
 * Every collection is sent as a JsonHelper string and only CategorySide is a raw int.
 * CategoriesList is turned into an array for writing and rebuilt as a new List on reading, so it
 * must be non-null before ToBinaryWriter runs.
 */
using IxnoTec.Lib.Util;
using Barebones.Networking;
using System.Collections.Generic;

namespace IxnoTec.Protocol
{
    public class SingleplayerInitPacket : SerializablePacket
    {
        public List<Category> CategoriesList;
        public int[] InitCategories;
        public int CategorySide;
        public int[] AIBoosters;

        public SingleplayerInitPacket()
        {
        }

        public override void ToBinaryWriter(EndianBinaryWriter writer)
        {
            writer.Write(JsonHelper.ArrayToJson<Category>(CategoriesList.ToArray()));
            writer.Write(JsonHelper.ArrayToJson<int>(InitCategories));
            writer.Write(CategorySide);
            writer.Write(JsonHelper.ArrayToJson<int>(AIBoosters));
        }

        public override void FromBinaryReader(EndianBinaryReader reader)
        {
            CategoriesList = new List<Category>(JsonHelper.GetJsonArray<Category>(reader.ReadString()));
            InitCategories = JsonHelper.GetJsonArray<int>(reader.ReadString());
            CategorySide = reader.ReadInt32();
            AIBoosters = JsonHelper.GetJsonArray<int>(reader.ReadString());
        }
    }
}
