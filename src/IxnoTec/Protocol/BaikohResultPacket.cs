/*
 * Packet carrying a user id and an earned amount as two 32-bit integers. FromBinaryReader reads
 * the fields in the same order ToBinaryWriter writes them, UserId first.
 */
using Barebones.Networking;
using System.Linq;
using System.Text;

namespace IxnoTec.Protocol
{
    public class BaikohResultPacket : SerializablePacket
    {
        public int UserId;
        public int BaikohEarned;

        /// <summary>
        /// Reordering either field in only one of the two methods would swap the values on the
        /// receiving side.
        /// </summary>
        public override void FromBinaryReader(EndianBinaryReader reader)
        {
            UserId = reader.ReadInt32();
            BaikohEarned = reader.ReadInt32();
        }

        public override void ToBinaryWriter(EndianBinaryWriter writer)
        {
            writer.Write(UserId);
            writer.Write(BaikohEarned);
        }

        /// <summary>
        /// Builds a multi-line text form with one tab-indented line per field, used only for
        /// display.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("{");
            sb.Append("\n\tUserId=");
            sb.Append(UserId);
            sb.Append("\n\tBaikohEarned=");
            sb.Append(BaikohEarned);
            sb.Append("]}\n");
            return sb.ToString();
        }
    }
}
