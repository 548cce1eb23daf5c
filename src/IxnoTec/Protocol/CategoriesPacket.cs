/*
 * Packet carrying the category list. The whole list goes over the wire as one JSON array string
 * produced by JsonHelper, and the reader rebuilds it from that string.
 */
using Barebones.Networking;
using IxnoTec.Lib.Util;
using System;
using System.Collections.Generic;
using System.Text;

namespace IxnoTec.Protocol
{
    public class CategoriesPacket : SerializablePacket
    {
        public List<Category> Categories;

        public CategoriesPacket()
        {
            // The list starts empty, so ToBinaryWriter and ToString also work on a packet that
            // nothing has filled.
            Categories = new List<Category>();
        }

        public override void FromBinaryReader(EndianBinaryReader reader)
        {
            // Replaces the list with a new one built from the parsed array instead of appending to
            // the current entries.
            Categories = new List<Category>(JsonHelper.GetJsonArray<Category>(reader.ReadString()));
        }

        public override void ToBinaryWriter(EndianBinaryWriter writer)
        {
            // The list is copied to an array because the JSON helper serializes arrays.
            writer.Write(JsonHelper.ArrayToJson<Category>(Categories.ToArray()));
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("{\n\tCategories=[");

            List<string> objectParams = new List<string>(Categories.Count * 2);

            for (int i = 0; i < Categories.Count; i++)
            {
                // Each category goes on its own tab-indented line, and the lines are joined with
                // commas.
                objectParams.Add("\n\t" + Categories[i].ToString());
            }

            sb.Append(string.Join(",", objectParams.ToArray()));
            sb.Append("]\n}\n");

            return sb.ToString();
        }
    }

    [Serializable]
    public class Category
    {
        public int Id;
        public string Name;

        /// <summary>
        /// A pair of a numeric id and a display name.
        /// </summary>
        public Category(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("{Id=");
            sb.Append(Id.ToString());
            sb.Append(",Name=");
            sb.Append(Name);
            sb.Append("}");
            return sb.ToString();
        }
    }
}
